/*
 * Metadata for a saved preset. Its saved ID replaces name, type and group as the basis of equality
 * and hashing, and its display name can be overridden.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public sealed class AttachablePresetMetadata : AttachableMetadata
    {
        public readonly string SavedID;

        private string _displayName = null;

        public AttachablePresetMetadata(string name, string type, string groupName, string imageFile, string savedId, int? cardinality = null) : base(name, type, groupName, imageFile, cardinality)
        {
            SavedID = savedId;
        }

        public override string DisplayName
        {
            get
            {
                // Until a name is set, the base Name shows; setting null brings the base Name
                // back.
                return _displayName ?? base.DisplayName;
            }
            set
            {
                _displayName = value;
            }
        }

        public override bool Equals(object obj)
        {
            AttachablePresetMetadata att = obj as AttachablePresetMetadata;
            return (att != null &&
                att.SavedID.Equals(this.SavedID));
        }

        public override int GetHashCode()
        {
            return SavedID.GetHashCode();
        }
    }
}
