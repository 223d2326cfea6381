/*
 * Immutable description of one DMX interface: vendor and model identity, serial number, ports and
 * flags, plus a settable icon, RDM flag and, for generic interfaces, an instance number.
 * Construction validates the identifiers and the port list and precomputes the input and output
 * port numbers. The interface ID joins vendor ID, serial number and, when set on a generic
 * interface, the instance number with '#'. Static helpers split such IDs back into their parts.
 * Equality uses that ID together with the port list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace DMXLIB
{
    [Serializable]
    public sealed class DMXInterfaceMetadata
    {
        public static readonly char InterfaceIDDelimiter ='#';
        public readonly string VendorID;
        public readonly string ModelID;
        public readonly string Vendor;
        public readonly string Model;
        public readonly string Description;
        public readonly string SerialNr;
        public readonly ReadOnlyCollection<DMXPortMetadata> PortMetadata;
        public readonly ReadOnlyCollection<int> OutputPorts;
        public readonly ReadOnlyCollection<int> InputPorts;
        public readonly bool OpenConfiguration;
        public readonly bool GenericInterface;
        [NonSerialized]
        public readonly object Handle;
        public string Icon;
        public bool HasRDM { get; set; }
        /// <summary>
        /// Backing store for GenericInstanceNumber.
        /// </summary>
        private readonly WriteOnce<int?> _genericInstanceNr = new WriteOnce<int?>("GenericIntanceNr",false);
        
        public DMXInterfaceMetadata(string vendorId, string modelId, string serialNr, string vendor, string model, string description,
    ReadOnlyCollection<DMXPortMetadata> portMetadata, bool openConfiguration)
            : this(vendorId, modelId, serialNr, vendor, model, description, portMetadata, openConfiguration, null)
        {

        }

        public DMXInterfaceMetadata(string vendorId, string modelId, string serialNr, string vendor, string model, string description,
    ReadOnlyCollection<DMXPortMetadata> portMetadata, bool openConfiguration, object handle)
            : this(vendorId, modelId, serialNr, vendor, model, description, portMetadata, openConfiguration, false, handle)
        {
        }

        public DMXInterfaceMetadata(string vendorId, string modelId, string serialNr, string vendor, string model, string description,
    ReadOnlyCollection<DMXPortMetadata> portMetadata, bool openConfiguration, bool genericInterface)
            : this(vendorId, modelId, serialNr, vendor, model, description, portMetadata, openConfiguration, genericInterface, null)
        {
        }
        
        /// <summary>
        /// Vendor ID, model ID and serial number must be non-empty, and the port list must be
        /// non-null with unique port numbers; vendor, model and description are not checked.
        /// </summary>
        public DMXInterfaceMetadata(string vendorId, string modelId, string serialNr, string vendor, string model, string description,
            ReadOnlyCollection<DMXPortMetadata> portMetadata, bool openConfiguration, bool genericInterface, object handle)
        {
            if (string.IsNullOrEmpty(vendorId))
            {
                throw new ArgumentException("venorId");
            }

            if (string.IsNullOrEmpty(modelId))
            {
                throw new ArgumentException("modelId");
            }

            if (string.IsNullOrEmpty(serialNr))
            {
                throw new ArgumentException("serialNr");
            }

            if (portMetadata == null)
            {
                throw new ArgumentNullException("portMetadata");
            }

            // Counts each port number's occurrences: ports 1, 2, 1 give a count of 2 for port 1,
            // so the constructor throws.
            if (portMetadata.Select(c => c.Port).Any(c => portMetadata.Count(d => c == d.Port) > 1))
            {
                throw new ArgumentException("Contains ports with the same id", "portMetadata");
            }

            VendorID = vendorId;
            ModelID = modelId;
            Vendor = vendor;
            Model = model;
            Description = description;
            SerialNr = serialNr;
            PortMetadata = portMetadata;
            // A simplex or duplex port appears in both OutputPorts and InputPorts.
            OutputPorts = PortMetadata.Where(c => c.IsOutput).Select(c => c.Port).ToList().AsReadOnly();
            InputPorts = PortMetadata.Where(c => c.IsInput).Select(c => c.Port).ToList().AsReadOnly();
            OpenConfiguration = openConfiguration;
            GenericInterface = genericInterface;
            Handle = handle;
        }

        /// <summary>
        /// Vendor ID "V" and serial "S" give "V#S"; a generic interface with instance number 2
        /// gives "V#S#2", and a generic one with no number falls back to "V#S".
        /// </summary>
        public string InterfaceID
        {
            get {
                if (GenericInterface )
                {
                    if (GenericInstanceNumber != null)
                    {
                        return CreateID(VendorID, SerialNr, GenericInstanceNumber.Value);
                    }
                }

                return CreateID(VendorID, SerialNr);
            }
        }

        /// <summary>
        /// Port lists must match element by element in the same order, using
        /// DMXPortMetadata.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is DMXInterfaceMetadata)
            {
                var r = (DMXInterfaceMetadata)obj;
                return r.InterfaceID.Equals(InterfaceID) && r.PortMetadata.SequenceEqual(PortMetadata);
            }

            return false;
        }

        /// <summary>
        /// Leaves out the instance number, so all instances of one generic device share a hash code
        /// while still comparing unequal when their numbers differ.
        /// </summary>
        public override int GetHashCode()
        {
            return CreateID(VendorID, SerialNr).GetHashCode();
        }
        public override string ToString()
        {
            return "DMXIM: ID " + InterfaceID;
        }

        /// <summary>
        /// For example "Vendor Model (V#S#2)".
        /// </summary>
        public string ToDisplayString()
        {
            return Vendor + " " + Model + " (" + InterfaceID + ")";
        }

        /// <summary>
        /// A copy with its own (unset) instance number, unless keepInstanceNumber.
        /// </summary>
        public DMXInterfaceMetadata Clone(bool keepInstanceNumber)
        {
            // The port list and Handle are shared with the copy, not duplicated.
            var ret = new DMXInterfaceMetadata(VendorID, ModelID, SerialNr, Vendor, Model, Description, PortMetadata,
                OpenConfiguration, GenericInterface, Handle);
            ret.Icon = Icon;
            ret.HasRDM = HasRDM;
            if (keepInstanceNumber && GenericInstanceNumber != null)
            {
                ret.GenericInstanceNumber = GenericInstanceNumber;
            }
            return ret;
        }

        /// <summary>
        /// Only generic interfaces accept a value, and negative numbers are rejected, so -1 throws.
        /// </summary>
        public int? GenericInstanceNumber
        {
            get { 
                return _genericInstanceNr.Value;
            }
            set
            { 
                if (!GenericInterface)
                {
                    throw new InvalidOperationException("Can't set GenericInstanceNumber if interface is not a generic interface");
                }
                // For null, value < 0 is false under nullable comparison, so null passes this
                // check.
                if (value < 0 && value != null)
                {
                    throw new ArgumentOutOfRangeException("GenericInstanceNumber");

                }
                _genericInstanceNr.Value = value;
            }
        }

        public static string CreateID(string vendorId,string serialNr)
        {
            return vendorId + InterfaceIDDelimiter + serialNr;
        }

        public static string CreateID(string vendorId, string serialNr, int instanceNumber)
        {
            return CreateID(vendorId, serialNr) + InterfaceIDDelimiter + instanceNumber;
        }

        /// <summary>
        /// Splitting "V#S#2" gives V, S and 2; an ID without a delimiter makes this helper and the
        /// serial helper return null.
        /// </summary>
        public static string VendorIDFromInterfaceID(string interfaceId)
        {
            string[] split = interfaceId.Split(InterfaceIDDelimiter);
            if (split.Length > 1)
            {
                return split[0];
            }

            return null;
        }

        public static string SerialNrFromInterfaceID(string interfaceId)
        {
            string[] split = interfaceId.Split(InterfaceIDDelimiter);
            if (split.Length > 1)
            {
                return split[1];
            }

            return null;
        }

        /// <summary>
        /// Accepts only IDs with exactly three parts, so "V#S" yields null.
        /// </summary>
        public static string InstanceNumberFromInterfaceID(string interfaceId)
        {
            string[] split = interfaceId.Split(InterfaceIDDelimiter);
            if (split.Length == 3)
            {
                return split[2];
            }

            return null;
        }
    }
}
