/*
 * Describes an attachable by name, type and group, and checks them when it is built. Identity
 * rests on name, type and group alone, so image file, cardinality, Disabled and animation support
 * never affect equality or hashing. DisplayName is read-only here and returns Name, but subclasses
 * may override it.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public class AttachableMetadata
    {
        public readonly string Name;
        public readonly string Type;
        public readonly string GroupName;
        private bool _supportsAnimation = false;

        public readonly string ImageFile;

        public readonly int? Cardinality;

        public AttachableMetadata(string name, string type, string groupName, string imageFile = null, int? cardinality = null)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException(nameof(name));
            if (string.IsNullOrWhiteSpace(type))
                throw new ArgumentNullException(nameof(type));
            if (string.IsNullOrWhiteSpace(groupName))
                throw new ArgumentNullException(nameof(groupName));
            // Effect-type metadata must carry a cardinality; for any other type it may stay null.
            if (AttachableConstants.EFFECT_TYPE_NAME.Equals(type) && !cardinality.HasValue)
                throw new ArgumentNullException(nameof(cardinality));
            Name = name;
            Type = type;
            GroupName = groupName;
            Disabled = false;
            Cardinality = cardinality;
            ImageFile = imageFile;
        }

        public virtual string DisplayName
        {
            get
            {
                return Name;
            }
            set
            {
                // Setting is rejected at this level; a derived class that overrides DisplayName
                // can accept it.
                throw new NotSupportedException();
            }
        }

        public bool SupportsAnimation
        {
            get
            {
                // Reports false while Disabled whatever was stored, so clearing Disabled brings
                // back the stored value.
                return _supportsAnimation && !Disabled;
            }
            set
            {
                _supportsAnimation = value;
            }
        }

        public bool Disabled { get; set; }

        public override bool Equals(object obj)
        {
            AttachableMetadata att = obj as AttachableMetadata;
            return (att != null &&
                Equals(att.Name, this.Name) &&
                Equals(att.Type, this.Type) &&
                Equals(att.GroupName, this.GroupName));
        }

        public override int GetHashCode()
        {
            // The constructor rejects blank strings, so none of the three fields is null here.
            return this.Name.GetHashCode() + 17 * this.Type.GetHashCode() + 23 * this.GroupName.GetHashCode();
        }

        public override string ToString()
        {
            return "AM: " + Name;
        }
    }
}
