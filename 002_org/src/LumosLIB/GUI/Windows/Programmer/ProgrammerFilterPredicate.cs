/*
 * Describes which devices, groups and properties a programmer filter admits within one session,
 * and can break that filter into narrower ones, one per destination source it covers. The
 * constructor fills three ID sets that only the membership queries and the split read.
 * DestinationSources is assigned separately and is read when the split is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Tools;

namespace LumosLIB.GUI.Windows.Programmer
{
    [Serializable]
    public sealed class ProgrammerFilterPredicate
    {
        public readonly string SessionName;
        /// <summary>
        /// These use the default string comparer, so ID matches are case-sensitive and duplicate
        /// IDs collapse into one.
        /// </summary>
        readonly HashSet<string> includedDeviceIDs = new HashSet<string>();
        readonly HashSet<string> includedGroupIDs = new HashSet<string>();
        readonly HashSet<string> includedPropertyIDs = new HashSet<string>();

        public ProgrammerFilterPredicate(string sessionName, IEnumerable<string> includedDevices, IEnumerable<string> includedGroups, IEnumerable<string> includedProperties)
        {
            SessionName = sessionName;

            // A null sequence leaves its set empty, so the matching membership query returns false
            // for every ID.
            if (includedDevices != null)
                includedDeviceIDs.AddRange(includedDevices);
            if (includedGroups != null)
                includedGroupIDs.AddRange(includedGroups);
            if (includedProperties != null)
                includedPropertyIDs.AddRange(includedProperties);
        }

        public org.symefen.lumos.Kernel.SceneList.PropertyValueSource[] DestinationSources { get; set; }

        public bool IsDeviceIncluded(string deviceID)
        {
            return includedDeviceIDs.Contains(deviceID);
        }

        public bool IsGroupIncluded(string groupID)
        {
            return includedGroupIDs.Contains(groupID);
        }

        public bool IsPropertyIncluded(string propertyID)
        {
            return includedPropertyIDs.Contains(propertyID);
        }

        /// <summary>
        /// This is an iterator, so its work happens only when the result is enumerated, and every
        /// enumeration redoes the split from the current DestinationSources.
        /// </summary>
        public IEnumerable<ProgrammerFilterPredicate> SplitByDestinationSources()
        {
            if (DestinationSources.Empty())
            {
                yield return this;
                yield break;
            }

            var copyOfDeviceIDs = includedDeviceIDs.ToHashSet();
            var copyOfGroupIDs = includedGroupIDs.ToHashSet();
            var copyOfPropertyIDs = includedPropertyIDs.ToHashSet();
            var copyOfDestinationSources = DestinationSources.ToList();

            // Walking backwards keeps RemoveAt(i) from shifting sources not yet visited. Example:
            // groups {G}, devices {D}, properties {P, Q}; source 0 names G with property P, and
            // source 1 names D with PropertyID and DevicePropertyID Q. Source 1 yields a D/Q
            // filter, then source 0 yields a G/P filter, and since no property is left no
            // remainder follows.
            for (int i = copyOfDestinationSources.Count - 1; i >= 0; i--)
            {
                var v = copyOfDestinationSources[i];
                var matched = false;
                // A source is skipped when PropertyID is null, even if only its device branch,
                // which checks DevicePropertyID, could match.
                if (v.PropertyID == null)
                    continue;

                if (v.GroupID == null && v.DeviceID == null)
                    continue;

                // The group branch runs first, so any IDs it removes are already gone when the
                // device branch checks the same source.
                if (v.GroupID != null)
                {
                    if (copyOfGroupIDs.Contains(v.GroupID) && copyOfPropertyIDs.Contains(v.PropertyID))
                    {
                        var f = new ProgrammerFilterPredicate(SessionName, null, v.GroupID.ToEnumerable(), v.PropertyID.ToEnumerable());
                        f.DestinationSources = new[] { v };
                        yield return f;

                        // Removing the claimed IDs stops a later source from claiming them again
                        // and keeps them out of the remainder.
                        copyOfGroupIDs.Remove(v.GroupID);
                        copyOfPropertyIDs.Remove(v.PropertyID);
                        matched = true;
                    }
                }

                if (v.DeviceID != null)
                {
                    if (copyOfDeviceIDs.Contains(v.DeviceID) && copyOfPropertyIDs.Contains(v.DevicePropertyID))
                    {
                        var f = new ProgrammerFilterPredicate(SessionName, v.DeviceID.ToEnumerable(), null, v.DevicePropertyID.ToEnumerable());
                        f.DestinationSources = new[] { v };
                        yield return f;

                        copyOfDeviceIDs.Remove(v.DeviceID);
                        copyOfPropertyIDs.Remove(v.DevicePropertyID);
                        matched = true;
                    }
                }

                // A matched source has its own filter now; unmatched ones are left for the remainder.
                if (matched)
                    copyOfDestinationSources.RemoveAt(i);
            }

            // A remainder needs at least one property plus at least one device or group; otherwise
            // it is not yielded.
            if (copyOfPropertyIDs.Empty() || (copyOfDeviceIDs.Empty() && copyOfGroupIDs.Empty()))
                yield break;

            var r = new ProgrammerFilterPredicate(SessionName, copyOfDeviceIDs, copyOfGroupIDs, copyOfPropertyIDs);
            // A single leftover source is handed to the remainder filter. Otherwise the remainder
            // gets null.
            r.DestinationSources = copyOfDestinationSources.Count == 1 ? copyOfDestinationSources.ToArray() : null;
            yield return r;
        }
    }
}
