/*
 * Identifies an input by an ID paired with a session name; both must be non-empty, and two values
 * are equal only when both strings match ordinally.
 */
using System;

// ReSharper disable CheckNamespace
namespace org.symefen.lumos.Kernel.Input
// ReSharper restore CheckNamespace
{
    [Serializable]
    public struct InputID : IEquatable<InputID>
    {
        public readonly string ID;

        public readonly string SessionName;

        public InputID(string id, string sessionName)
        {
            // Empty strings are rejected with ArgumentNullException as well, not
            // ArgumentException.
            if (String.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }
            if (String.IsNullOrEmpty(sessionName))
            {
                throw new ArgumentNullException("sessionName");
            }
            ID = id;
            SessionName = sessionName;
        }

        public override bool Equals(object obj)
        {
            return obj is InputID && Equals((InputID)obj);
        }

        public override int GetHashCode()
        {
            // In default(InputID) both fields are null, so this throws NullReferenceException,
            // while Equals still works through the static object.Equals.
            return ID.GetHashCode() ^ SessionName.GetHashCode();
        }

        public override string ToString()
        {
            // No separator precedes "SessionName:", so id "a" with session "s" gives "ID:
            // aSessionName: s".
            return "ID: " + ID + "SessionName: " + SessionName;
        }

        public bool Equals(InputID other)
        {
            return Equals(other.ID, ID) && Equals(other.SessionName, SessionName);
        }
    }

}
