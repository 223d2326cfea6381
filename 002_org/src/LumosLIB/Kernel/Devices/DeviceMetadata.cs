/*
 * Describes one device definition. Vendor, model, author, type, file, address count and comment
 * are fixed at construction, while version, sub-device flag, mode, source and library id are set
 * afterwards. Identity depends on XmlFile. When it is non-empty, equality and hashing use only the
 * file. Otherwise they use vendor, author, type, model and the settable Mode, so changing Mode
 * changes the hash code.
 */
using System.Text;
using LumosLIB.Tools.I18n;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Run;
using System;
using System.Linq;

namespace LumosLIB.Kernel.Devices
{
    [Serializable]
    public sealed class DeviceMetadata : IEquatable<DeviceMetadata>
    {
        public readonly string Vendor;
        public readonly string Model;
        public readonly string Author;
        public readonly string Type;
        public readonly string XmlFile;

        public readonly int DMXAddressCount;
        public readonly string Comment;

        /// <summary>
        /// The shorter constructors chain to the full one, defaulting the address count to 0 and
        /// the comment to null.
        /// </summary>
        public DeviceMetadata(string vendor, string modell, string author, string type, string xmlFile) : this(vendor, modell, author, type, xmlFile, 0)
        {

        }

        public DeviceMetadata(string vendor, string modell, string author, string type, string xmlFile, string comment) : this(vendor, modell, author, type, xmlFile, 0, comment)
        {
            
        }

        public DeviceMetadata(string vendor, string modell, string author, string type, string xmlFile, int dmxAddressCount) : this(vendor, modell, author, type, xmlFile, dmxAddressCount, null)
        {
            
        }

        public DeviceMetadata(string vendor, string model, string author, string type, string xmlFile, int dmxAddressCount, string comment)
        {
            this.Vendor = vendor;
            this.Model = model;
            this.Author = author;
            this.Type = type;
            this.XmlFile = xmlFile;

            this.DMXAddressCount = dmxAddressCount;
            this.Comment = comment;

            // DDFSource is the only settable property given a start value. The others keep their
            // type defaults.
            this.DDFSource = EDDFSource.UNKNOWN;
        }

        public LumosVersion? DDFVersion { get; set; }

        public bool SubDevice { get; set; }

        public string Mode { get; set; }

        public EDDFSource DDFSource { get; set; }

        public int? DDFLibID { get; set; }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.XmlFile))
                return "DM: " + this.XmlFile;
            else
                return "DM: " + Vendor + ", " + Model;
        }

        public override bool Equals(object obj)
        {
            if (obj is DeviceMetadata)
                return this.Equals((DeviceMetadata)obj);

            return false;
        }

        public bool Equals(DeviceMetadata m)
        {
            if (m == null)
                return false;

            // Either both instances have a file or neither does. One with a file never equals one
            // without, even if their vendor and model match.
            if (!(string.IsNullOrEmpty(this.XmlFile) == string.IsNullOrEmpty(m.XmlFile)))
                return false;

            if (!string.IsNullOrEmpty(this.XmlFile))
            {
                // An ordinal, case-sensitive string comparison, so "a.xml" and "A.xml" differ.
                return Object.Equals(this.XmlFile, m.XmlFile);
            }
            else
            {
                // DMXAddressCount, Comment, DDFVersion, SubDevice, DDFSource and DDFLibID are not
                // compared.
                return Object.Equals(this.Vendor, m.Vendor) &&
                    Object.Equals(this.Author, m.Author) &&
                       Object.Equals(this.Type, m.Type) &&
                    Object.Equals(this.Model, m.Model) &&
                       Object.Equals(this.Mode, m.Mode);
            }
        }

        public override int GetHashCode()
        {
            // Follows the same split as Equals, so instances that are equal by file also share a
            // hash code.
            if (!string.IsNullOrEmpty(this.XmlFile))
                return this.XmlFile.GetHashCode();
            else
                return LumosTools.CalculateHash(this.Vendor, this.Author, this.Type, this.Model, this.Mode);
        }


        /// <summary>
        /// Builds one "Label: value" line per non-empty field, in a fixed order. Each label passes
        /// through DummyT._ and then the translator. A null translator leaves the labels unchanged.
        /// </summary>
        public string ToDisplayString(Func<string, string> realTranslator)
        {
            if(realTranslator == null)
                realTranslator = c => c;

            var sb = new StringBuilder();

            if(!string.IsNullOrEmpty(this.Author))
                sb.Append(realTranslator(DummyT._("Author"))).Append(": ").AppendLine(this.Author);

            if(!string.IsNullOrEmpty(this.Vendor))
                sb.Append(realTranslator(DummyT._("Vendor"))).Append(": ").AppendLine(this.Vendor);

            if(!string.IsNullOrEmpty(this.Mode))
                sb.Append(realTranslator(DummyT._("Mode"))).Append(": ").AppendLine(this.Mode);

            // A case-sensitive comparison, so only the exact type "DMXDevice" adds the address
            // count line, even when the count is 0.
            if(this.Type.Equals("DMXDevice"))
                sb.Append(realTranslator(DummyT._("DMX Address Count"))).Append(": ").Append(this.DMXAddressCount).AppendLine();

            if(!string.IsNullOrEmpty(this.Comment))
                sb.Append(realTranslator(DummyT._("Comment"))).Append(": ").AppendLine(this.Comment);

            if(!string.IsNullOrEmpty(this.XmlFile))
                sb.Append(realTranslator(DummyT._("XML File"))).Append(": ").AppendLine(this.XmlFile);

            // The version line is added last and gets no trailing newline, unlike the other lines.
            if (this.DDFVersion.HasValue)
                sb.Append(realTranslator(DummyT._("Version"))).Append(": ").Append(this.DDFVersion.Value.ToShortString(true));

            return sb.ToString();
        }
    }
}
