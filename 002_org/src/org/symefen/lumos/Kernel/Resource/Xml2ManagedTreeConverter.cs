/*
 * Converts between ManagedTreeItem trees and an XML document whose ManagedTreeData root carries a
 * Version and holds one TreeItem. Writing walks the tree through the three GenerateData overloads,
 * emitting TreeItem elements for nodes and Attribute elements for values. Reading recurses through
 * the private GenerateManagedTree and GenerateManagedTreeAttribute. A Type attribute on each value
 * picks one of four encodings, so both directions must keep the same tags. The injected
 * IResourceManager supplies custom serializers and settles parse failures through handleConflict,
 * whose messages are gathered into the caller's error list.
 */
using org.symefen.lumos.Kernel.Resource.ConflictHandler;
using org.symefen.lumos.Kernel.Resource.Serializer;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using static LumosLIB.Tools.I18n.Translatable;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// <para>
    /// This class allows to convert a <see cref="ManagedTreeItem"/> recursively to XML
    /// and the other way round. So it can be used to deserialize and serialize the
    /// project tree structures that are used in LUMOS.
    /// </para>
    /// 
    /// <para>
    /// This converter supports certain c# primitives:
    /// <see cref="bool"/>, <see cref="string"/>, <see cref="char"/>, <see cref="byte"/>, 
    /// <see cref="sbyte"/>, <see cref="short"/>, <see cref="ushort"/>, <see cref="int"/>, 
    /// <see cref="uint"/>, <see cref="long"/>, <see cref="ulong"/> and <see cref="double"/>
    /// as well as Enumerations.
    /// </para>
    /// 
    /// <para>
    /// An <see cref="IResourceSerializer"/> can be used to serialize / deserialize custom
    /// <see cref="Type"/>'s to and from XML. The attribute "Type" must be set to 
    /// "IResourceSerializer" and "SerializerName" must be set to the name of the 
    /// serializer, the first Child must be an Item of the <see cref="ManagedTreeItem"/>
    /// that should be serialized.
    /// </para>
    /// 
    /// <para>
    /// This class also allows to use the <see cref="XmlSerializer"/> to serialize / 
    /// deserialize value-types. In this case Type must be "XmlSerializer", ValueType 
    /// must be set to the Assembly-Qualified-Name of the Type and one XML-Child that 
    /// was created by the <see cref="XmlSerializer"/>.
    /// </para>
    /// </summary>
    public sealed class Xml2ManagedTreeConverter {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(Xml2ManagedTreeConverter));

        /// <summary>
        /// Written into every generated root as Version. The reader parses whatever version it
        /// finds and only passes it on to conflict contexts; it never compares it with this value.
        /// </summary>
        private static readonly double PROJECT_TREE_VERSION = 1;
        /// <summary>
        /// Lazily yields the primitive types the Primitive branch can read back, including float,
        /// which the "float"/"single" case handles.
        /// </summary>
        public static IEnumerable<Type> DirectTypes {
            get {
                yield return typeof(bool);
                yield return typeof(string);
                yield return typeof(char);
                yield return typeof(byte);
                yield return typeof(sbyte);
                yield return typeof(short);
                yield return typeof(ushort);
                yield return typeof(int);
                yield return typeof(uint);
                yield return typeof(long);
                yield return typeof(ulong);
                yield return typeof(double);
                yield return typeof(float);
            }
        }

        private readonly IResourceManager ResourceManager;

        public Xml2ManagedTreeConverter(IResourceManager resourceManager) {
            if (resourceManager == null) throw new ArgumentNullException("resourceManager");

            this.ResourceManager = resourceManager;
        }

        /// <summary>
        /// Reads only as far as the first element: the result is true when that element is
        /// ManagedTreeData and its Version parses as a double. Null data gives false. Malformed XML
        /// is logged at debug level and rethrown, so the caller gets an XmlException rather than
        /// false.
        /// </summary>
        public bool IsManagedTree(byte[] data) {
            if (data != null) {
                try {
                    using (XmlTextReader xmlReader = new XmlTextReader(data.ToMS())) {
                        // A null resolver keeps the reader from fetching external DTDs or
                        // entities.
                        xmlReader.XmlResolver = null;
                        xmlReader.MoveToContent();
                        if (xmlReader.Name == "ManagedTreeData") {
                            string versionString = xmlReader.GetAttribute("Version");
                            return LumosTools.TryString2Double(versionString, out double dummy, null);
                        }
                    }
                } catch (XmlException e) {
                    log.Debug("XmlException when parsing Document: {0}", e.Message);
                    throw;
                }

            }
            return false;
        }

        /// <summary>
        /// Returns null when the root is not ManagedTreeData or has no Version, when the Version
        /// doesn't parse (an IOError is added), or when the root is empty. Otherwise the parsed
        /// version is passed down to every conflict context. The out parameter is the same list the
        /// recursion fills, so errors added later still reach the caller.
        /// </summary>
        public ManagedTreeItem GenerateManagedTree(byte[] data, ELoadFlags flags, out IEnumerable<IOError> _errors) {
            List<IOError> errors = new List<IOError>();
            _errors = errors;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(data.ToMS());

            XmlElement root = doc.DocumentElement;
            if (root != null && root.Name.Equals("ManagedTreeData") && root.Attributes["Version"] != null) {
                string versionString = root.Attributes["Version"].Value;
                if (!LumosTools.TryString2Double(versionString, out double version, null)) {
                    errors.Add(new IOError(EErrorType.ERROR, _("Unable to load Version Attribute"),
                                           ResourceManager.ManagerName));
                    return null;
                }
                // Only the first child node is converted, matching GenerateData, which writes
                // exactly one TreeItem under the root.
                if (root.ChildNodes.Count == 0)
                    return null;
                return GenerateManagedTree((XmlElement) root.ChildNodes[0], version, flags, errors);
            }
            // root element is always persisted but maybe empty.
            return null;
        }

        /// <summary>
        /// A TreeItem without a Name yields null, and its parent drops it. Text, comments and
        /// elements other than TreeItem or Attribute are skipped. Child items and attributes are
        /// added in document order.
        /// </summary>
        private ManagedTreeItem GenerateManagedTree(XmlElement node, double version, ELoadFlags flags, List<IOError> errors) {
            if (node.Attributes["Name"] == null) return null;

            ManagedTreeItem item = new ManagedTreeItem(node.Attributes["Name"].Value);

            foreach (XmlNode child in node.ChildNodes) {
                if (child.NodeType != XmlNodeType.Element) continue;

                switch (child.Name) {
                    case "TreeItem": // inner Node
                        ManagedTreeItem childItem = GenerateManagedTree((XmlElement) child, version, flags, errors);
                        if (childItem != null)
                            item.AddChild(childItem);
                        break;
                    case "Attribute": // leaf Node
                        Pair<string, object> parsedAtt = null;
                        try {
                            parsedAtt = GenerateManagedTreeAttribute((XmlElement) child, version, flags, errors);
                        } catch (Exception e) {
                            ConflictContext ctx = new ConflictContext(EConflictType.ATTRIBUTE) {
                                Version = version,
                                Element = (XmlElement) child,
                                Parent = item
                            };
                            if (!ResourceManager.handleConflict(ctx) || !(ctx.ReturnValue is Pair<string, object>)) {
                                if ((flags & ELoadFlags.SILENT) == ELoadFlags.SILENT)
                                    log.Debug("Error in Reading KeyValue Pair: {0}\n\n{1}", e, child.Name, new StackTrace(true));
                                else
                                    log.Error("Error in Reading KeyValue Pair: {0}\n\n{1}", e, child.Name, new StackTrace(true));
                            } else
                                parsedAtt = (Pair<string, object>) ctx.ReturnValue;
                            // Messages collected in the context are appended whether or not the
                            // handler recovered a value.
                            errors.AddRange(ctx);
                        }
                        // Null covers both an unrecovered failure and an attribute that lacked its
                        // required XML attributes.
                        if (parsedAtt != null)
                            item.setValue(parsedAtt.Left, parsedAtt.Right);
                        break;
                    default:
                        continue;
                }
            }
            return item;
        }

        /// <summary>
        /// Returns null (attribute skipped) when Name or Type is missing, or when a branch lacks
        /// what it needs. Throws ItemLoadException for an unknown Type tag, which the caller turns
        /// into an ATTRIBUTE conflict.
        /// </summary>
        private Pair<string, object> GenerateManagedTreeAttribute(XmlElement node, double version, ELoadFlags flags, List<IOError> errors) {
            if (node.Attributes["Name"] == null || node.Attributes["Type"] == null)
                return null;
            string name = node.Attributes["Name"].Value;
            string type = node.Attributes["Type"].Value;
            object value = null;

            if (type.Equals("Primitive")) {
                if (node.Attributes["Value"] == null || node.Attributes["ValueType"] == null)
                    return null;
                string stringValue = node.Attributes["Value"].Value;
                string valueType = node.Attributes["ValueType"].Value;

                // The writer stores Type.Name, so lowercasing maps it onto these cases. Example:
                // int 5 is written as ValueType "Int32" and Value "5", then read as "int32"
                // through Convert.ToInt32("5"). An unmatched ValueType leaves value null, and the
                // pair is still returned.
                switch (valueType.ToLowerInvariant()) {
                    case "string":
                        value = stringValue;
                        break;
                    case "double":
                        // double and float use the invariant culture here, just as the writer
                        // does, so a decimal point written as "." reads back the same on any
                        // machine.
                        value = Convert.ToDouble(stringValue, CultureInfo.InvariantCulture);
                        break;
                    case "float":
                    case "single":
                        value = Convert.ToSingle(stringValue, CultureInfo.InvariantCulture);
                        break;
                    case "bool":
                    case "boolean":
                        value = Convert.ToBoolean(stringValue);
                        break;
                    case "int":
                    case "int32":
                        value = Convert.ToInt32(stringValue);
                        break;
                    case "long":
                    case "int64":
                        value = Convert.ToInt64(stringValue);
                        break;
                    case "short":
                    case "int16":
                        value = Convert.ToInt16(stringValue);
                        break;
                    case "uint":
                    case "uint32":
                        value = Convert.ToUInt32(stringValue);
                        break;
                    case "ulong":
                    case "uint64":
                        value = Convert.ToUInt64(stringValue);
                        break;
                    case "ushort":
                    case "uint16":
                        value = Convert.ToUInt16(stringValue);
                        break;
                    case "char":
                        value = Convert.ToChar(stringValue);
                        break;
                    case "byte":
                        value = Convert.ToByte(stringValue);
                        break;
                    case "sbyte":
                        value = Convert.ToSByte(stringValue);
                        break;
                }

            } else if (type.Equals("Enum")) {
                if (node.Attributes["Value"] == null || node.Attributes["ValueType"] == null)
                    return null;
                string sval = node.Attributes["Value"].Value;
                string stype = node.Attributes["ValueType"].Value;
                
                // Type.GetType with throwOnError true turns an unknown type into an exception, and
                // Enum.Parse ignores case. Both failures go to an ENUMERATION conflict with the
                // raw value and type strings. If the manager declines, the rethrow lands in the
                // caller's ATTRIBUTE handling.
                try {
                    Type valueType = Type.GetType(stype, true);
                    value = Enum.Parse(valueType, sval, true);
                } catch {
                    ConflictContext ctx = new ConflictContext(EConflictType.ENUMERATION) {
                        Element = node,
                        Version = version,
                        ValueString =  sval,
                        TypeString = stype
                    };
                    if (ResourceManager.handleConflict(ctx)) {
                        value = ctx.ReturnValue;
                        errors.AddRange(ctx);
                    } else
                        throw;
                }

            } else if (type.Equals("IResourceSerializer")) {
                // XmlDocument drops insignificant whitespace by default, so the single serialized
                // element is the only child node. A serializer name the manager doesn't know makes
                // the attribute get skipped.
                if (node.Attributes["SerializerName"] == null || node.ChildNodes.Count != 1 ||
                    node.ChildNodes[0].NodeType != XmlNodeType.Element)
                    return null;

                string serializerName = node.Attributes["SerializerName"].Value;
                IResourceSerializer valueSerializer = ResourceManager.getDeserializer(serializerName);
                if (valueSerializer == null)
                    return null;

                // The child is a TreeItem written by GenerateData, so it is rebuilt as a plain
                // tree first and then handed to the named serializer.
                ManagedTreeItem subTree = GenerateManagedTree((XmlElement) node.ChildNodes[0], version, flags, errors);
                value = valueSerializer.deserialize(subTree, errors);

            } else if (type.Equals("XmlSerializer")) {
                if (node.Attributes["ValueType"] == null || node.ChildNodes.Count != 1 ||
                    node.ChildNodes[0].NodeType != XmlNodeType.Element)
                    return null;

                string classTypeString = node.Attributes["ValueType"].Value;
                // Unlike the Enum branch, an unresolved type comes back as null here. It is
                // rejected together with types that are neither [Serializable] nor
                // IXmlSerializable, the same test the writer uses.
                Type classType = Type.GetType(classTypeString);
                if (classType == null ||
                    !(classType.hasAttributeAttached<SerializableAttribute>() ||
                      classType.implementsInterface(typeof(IXmlSerializable))))
                    throw new Exceptions.ItemLoadException(_("Unable to Deserialize Value: {0}, Type: {1}", name, classTypeString));

                // XmlSerializer reads from a stream, so the child is deep-copied into a document
                // of its own and saved to memory, then the stream is rewound before deserializing.
                using (MemoryStream ms = new MemoryStream()) {
                    XmlDocument newDoc = new XmlDocument();
                    XmlElement docElem = (XmlElement) newDoc.ImportNode(node.ChildNodes[0], true); // deep clone
                    newDoc.AppendChild(docElem);
                    newDoc.Save(ms);
                    ms.Position = 0;

                    XmlSerializer ser = new XmlSerializer(classType);
                    value = ser.Deserialize(ms);
                }

            } else {
                throw new Exceptions.ItemLoadException(_("Unable to Deserialize Value: {0}, Type: {1}", name, type));
            }

            return Pair.Create(name, value);
        }

        /// <summary>
        /// Produces a ManagedTreeData root with Version and exactly one TreeItem, which is the
        /// shape GenerateManagedTree expects. The stream is rewound to 0 and belongs to the caller.
        /// </summary>
        public MemoryStream GenerateData(ManagedTreeItem item) {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ManagedTreeData");
            doc.AppendChild(root);

            root.Attributes.Append(doc.CreateAttribute("Version"));
            root.Attributes["Version"].Value = PROJECT_TREE_VERSION.ToString(CultureInfo.InvariantCulture);

            XmlElement element = GenerateData(item, doc);
            root.AppendChild(element);

            MemoryStream ms = new MemoryStream();
            doc.Save(ms);
            ms.Position = 0;
            return ms;
        }

        /// <summary>
        /// Attributes are written before children. The reader accepts both element kinds in any
        /// order.
        /// </summary>
        private XmlElement GenerateData(ManagedTreeItem item, XmlDocument dest) {
            XmlElement element = dest.CreateElement("TreeItem");
            element.Attributes.Append(dest.CreateAttribute("Name"));
            element.Attributes["Name"].Value = item.Name;

            foreach (Pair<string, object> kvP in item.Attributes) {
                XmlElement attribute = GenerateData(kvP.Left, kvP.Right, dest);
                element.AppendChild(attribute);
            }
            foreach (ManagedTreeItem child in item.Children) {
                XmlElement childElement = GenerateData(child, dest);
                element.AppendChild(childElement);
            }

            return element;
        }

        /// <summary>
        /// value must not be null, since GetType is called on it. Branch order decides the
        /// encoding: primitives and strings first, then enums, then a registered resource
        /// serializer, and only then XmlSerializer. A type that has a resource serializer and is
        /// also [Serializable] therefore uses the resource serializer.
        /// </summary>
        private XmlElement GenerateData(string name, object value, XmlDocument dest) {
            XmlElement element = dest.CreateElement("Attribute");
            element.Attributes.Append(dest.CreateAttribute("Name"));
            element.Attributes["Name"].Value = name;

            Type valueType = value.GetType();

            element.Attributes.Append(dest.CreateAttribute("Type"));
            // ValueType gets the short CLR name, such as "Int32", "Boolean" or "Single", which the
            // reader lowercases. Only double and float get an invariant-culture string, so "1.5"
            // stays "1.5" under any culture.
            if (valueType.IsPrimitive || valueType == typeof(string)) {
                element.Attributes["Type"].Value = "Primitive";
                element.Attributes.Append(dest.CreateAttribute("ValueType"));
                element.Attributes["ValueType"].Value = valueType.Name;
                element.Attributes.Append(dest.CreateAttribute("Value"));

                string sValue;
                if (value is double)
                    sValue = ((double) value).ToString(CultureInfo.InvariantCulture);
                else if (value is float)
                    sValue = ((float) value).ToString(CultureInfo.InvariantCulture);
                else
                    sValue = value.ToString();
                element.Attributes["Value"].Value = sValue;

            } else if (valueType.IsEnum) {
                element.Attributes["Type"].Value = "Enum";
                element.Attributes.Append(dest.CreateAttribute("ValueType"));
                element.Attributes["ValueType"].Value = valueType.AssemblyQualifiedName;
                element.Attributes.Append(dest.CreateAttribute("Value"));
                // Format "g" writes the member name, or comma-separated names for combined flags,
                // which Enum.Parse reads back. The assembly-qualified type name lets Type.GetType
                // find the enum in another assembly.
                element.Attributes["Value"].Value = Enum.Format(valueType, value, "g");

            } else if (ResourceManager.hasSerializer(valueType)) {
                element.Attributes["Type"].Value = "IResourceSerializer";
                IResourceSerializer serializer = ResourceManager.getSerializer(valueType);
                ManagedTreeItem serializedItem = serializer.serialize(value);
                element.Attributes.Append(dest.CreateAttribute("SerializerName"));
                element.Attributes["SerializerName"].Value = serializer.SerializerName;

                XmlElement serializerElement = GenerateData(serializedItem, dest);
                element.AppendChild(serializerElement);

            } else if (valueType.hasAttributeAttached<SerializableAttribute>() ||
                       valueType.implementsInterface(typeof(IXmlSerializable))) {
                element.Attributes["Type"].Value = "XmlSerializer";
                element.Attributes.Append(dest.CreateAttribute("ValueType"));
                element.Attributes["ValueType"].Value = valueType.AssemblyQualifiedName;

                // The value is serialized into a separate document first, then its root is copied
                // under this Attribute.
                XmlSerializer ser = new XmlSerializer(valueType);
                using (MemoryStream ms = new MemoryStream()) {
                    ser.Serialize(ms, value);
                    ms.Position = 0;

                    XmlDocument newDoc = new XmlDocument();
                    newDoc.Load(ms);
                    XmlNode imported = dest.ImportNode(newDoc.DocumentElement, true); // clone, because otherwise the element is removed from srcDoc
                    element.AppendChild(imported);
                }

            } else {
                // Types that match none of the four encodings cannot be saved, so the whole
                // GenerateData call fails with ItemSaveException.
                throw new Exceptions.ItemSaveException("Unable to Serialize Type: " + valueType.FullName);
            }
            return element;
        }

    }
}
