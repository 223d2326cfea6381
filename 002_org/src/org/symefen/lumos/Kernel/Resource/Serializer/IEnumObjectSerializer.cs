/*
 * Turns five property value types (Gobo, EnumString, EnumColor, DeviceEffect and EnumPosition)
 * into ManagedTreeItem nodes and builds them back. serialize chooses a writer by the runtime type,
 * and deserialize chooses a reader by the node name each writer sets, so the two switches must
 * keep the same "Serialized…" tags. Objects that implement IResourceSerializerSupport get
 * BeforeSerialization before any value is read and AfterDeserialization once rebuilt. Each reader
 * checks its required keys with their exact value types before calling a constructor, and reports
 * a missing key through the Throw helper as an ItemLoadException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using LumosLIB.Tools.I18n;
using static LumosLIB.Tools.I18n.Translatable;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.PropertyType;
using LumosLIB.Kernel.Log;
using System.Drawing;

namespace org.symefen.lumos.Kernel.Resource.Serializer {
    public sealed class IEnumObjectSerializer : IResourceSerializer {
        #region Static
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(IEnumObjectSerializer));
        #endregion

        #region Properties
        public string SerializerName {
            get { return "IEnumObjectSerializer"; }
        }

        /// <summary>
        /// Builds a new read-only list on every get. These five types are exactly the ones
        /// serialize dispatches on, so adding a type means extending this list, the if-chain in
        /// serialize, the switch in deserialize and a pair of private methods.
        /// </summary>
        public ReadOnlyCollection<Type> SerializableTypes {
            get {
                List<Type> list = new List<Type>();
                list.Add(typeof(Gobo));
                list.Add(typeof(EnumString));
                list.Add(typeof(EnumColor));
                list.Add(typeof(DeviceEffect));
                list.Add(typeof(EnumPosition));
                return list.AsReadOnly();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The hook runs before any property is read, so it can settle state the writers depend on.
        /// Any type outside the five gives InvalidOperationException.
        /// </summary>
        public ManagedTreeItem serialize(object o) {
            if (o == null)
                throw new ArgumentNullException("o", "Can't Serialize a Null Value!");
            if (o is IResourceSerializerSupport)
                ((IResourceSerializerSupport)o).BeforeSerialization();

            if (o is Gobo)
                return serializeGobo((Gobo)o);
            else if (o is EnumString)
                return serializeEnumString((EnumString)o);
            else if (o is EnumColor)
                return serializeEnumColor((EnumColor)o);
            else if (o is DeviceEffect)
                return serializeDeviceEffect((DeviceEffect)o);
            else if (o is EnumPosition)
                return serializeEnumPosition((EnumPosition)o);
            else
                throw new InvalidOperationException("Unable to serialize this Type: " + o.GetType());
        }

        /// <summary>
        /// The reader is chosen by the node's Name alone, so a tree whose root name is not one of
        /// the five tags is rejected with ItemLoadException before any value is read.
        /// </summary>
        public object deserialize(ManagedTreeItem item, List<IOError> error) {
            if (item == null)
                throw new ArgumentNullException("item", "Can't Deserialize a Null Item!");
            if (error == null)
                throw new ArgumentNullException("error");
            object o;
            switch (item.Name) {
                case "SerializedGobo":
                    o = deserializeGobo(item);
                    break;
                case "SerializedEnumString":
                    o = deserializeEnumString(item);
                    break;
                case "SerializedEnumColor":
                    o = deserializeEnumColor(item);
                    break;
                case "SerializedDeviceEffect":
                    o = deserializeDeviceEffect(item);
                    break;
                case "SerializedEnumPosition":
                    o = deserializeEnumPosition(item);
                    break;
                default:
                    throw new ItemLoadException(_("Can't deserialize this Tree, it wasn't created by this Serializer"));
            }

            // AfterDeserialization runs only on a fully constructed object, after a possible
            // ToWheellessValue replacement.
            if (o is IResourceSerializerSupport)
                ((IResourceSerializerSupport)o).AfterDeserialization();
            return o;
        }
        #region SerializeMethods
        /// <summary>
        /// A GobowheelIndex of -1 marks a wheelless gobo; its SourceWheelIndex is stored under the
        /// same key, plus a Wheelless flag. Example: GobowheelIndex -1 and SourceWheelIndex 2 write
        /// GobowheelIndex=2 and Wheelless=true, and deserializeGobo restores the wheelless form
        /// from that.
        /// </summary>
        private ManagedTreeItem serializeGobo(Gobo g) {
            ManagedTreeItem m = new ManagedTreeItem("SerializedGobo");
            m.setValue<string>("Caption", g.Caption);
            if (g.GobowheelIndex == -1) {
                m.setValue("GobowheelIndex", g.SourceWheelIndex);
                m.setValue("Wheelless", true);
            } else
                m.setValue("GobowheelIndex", g.GobowheelIndex);
            m.setValue("GoboIndex", g.GoboIndex);
            m.setValue("IsOpen", g.IsOpen);
            // GoboName is written only when non-null, and the reader treats it as optional.
            if (g.GoboName != null)
                m.setValue("GoboName", g.GoboName);
            return m;
        }

        private ManagedTreeItem serializeEnumString(EnumString e) {
            ManagedTreeItem m = new ManagedTreeItem("SerializedEnumString");
            m.setValue("Caption", e.Caption);
            m.setValue("Index", e.Index);
            return m;
        }

        /// <summary>
        /// ID is written only when HasID is true; the reader passes null for a missing ID through
        /// getValueOrDefault.
        /// </summary>
        private ManagedTreeItem serializeEnumColor(EnumColor c) {
            ManagedTreeItem m = new ManagedTreeItem("SerializedEnumColor");
            if (c.HasID)
                m.setValue("ID", c.ID);
            m.setValue("Caption", c.Caption);
            m.setValue("ColorwheelIndex", c.ColorwheelIndex);
            m.setValue("ColorIndex", c.ColorIndex);
            m.setValue("Color", c.ColorColor);
            return m;
        }

        /// <summary>
        /// The effect index is stored as EffectIndex, and Type is read back as a string.
        /// EffectImage is optional on both sides: it is written only when non-null and set after
        /// construction only when present.
        /// </summary>
        private ManagedTreeItem serializeDeviceEffect(DeviceEffect e) {
            ManagedTreeItem m = new ManagedTreeItem("SerializedDeviceEffect");
            m.setValue("Caption", e.Caption);
            m.setValue("EffectwheelIndex", e.EffectwheelIndex);
            m.setValue("EffectIndex", e.Index);
            m.setValue("Type", e.Type);
            if (e.EffectImage != null)
                m.setValue("EffectImage", e.EffectImage);
            return m;
        }

        /// <summary>
        /// Only the position is stored; the reader rebuilds the whole value through
        /// EnumPosition.FromPosition.
        /// </summary>
        private ManagedTreeItem serializeEnumPosition(EnumPosition pos) {
            ManagedTreeItem m = new ManagedTreeItem("SerializedEnumPosition");
            m.setValue("Position", pos.PositionPosition);
            return m;
        }
        #endregion
        #region DeserializeMethods
        /// <summary>
        /// A key stored with a different value type fails hasValue and counts as missing. The
        /// constructor takes IsOpen before GoboIndex, which differs from the write order.
        /// </summary>
        private Gobo deserializeGobo(ManagedTreeItem item) {
            if (!item.hasValue<string>("Caption"))
                throw Throw("Caption", "Gobo");
            if (!item.hasValue<int>("GobowheelIndex"))
                throw Throw("GobowheelIndex", "Gobo");
            if (!item.hasValue<int>("GoboIndex"))
                throw Throw("GoboIndex", "Gobo");
            if (!item.hasValue<bool>("IsOpen"))
                throw Throw("IsOpen", "Gobo");

            Gobo g = new Gobo(item.getValue<string>("Caption"), item.getValue<int>("GobowheelIndex"), item.getValue<bool>("IsOpen"), item.getValue<int>("GoboIndex"));
            if (item.hasValue<string>("GoboName"))
                g.GoboName = item.getValue<string>("GoboName");
            // Wheelless is optional, so trees without it load as ordinary gobos. When it is true,
            // the index just read as GobowheelIndex is the source wheel index, and
            // ToWheellessValue turns the gobo back into its wheelless form.
            if (item.hasValue<bool>("Wheelless") && item.getValue<bool>("Wheelless"))
                g = g.ToWheellessValue();
            return g;
        }

        private EnumString deserializeEnumString(ManagedTreeItem item) {
            if (!item.hasValue<string>("Caption"))
                throw Throw("Caption", "EnumString");
            if (!item.hasValue<int>("Index"))
                throw Throw("Index", "EnumString");
            return new EnumString(item.getValue<string>("Caption"), item.getValue<int>("Index"));
        }

        private EnumColor deserializeEnumColor(ManagedTreeItem item) {
            if (!item.hasValue<string>("Caption"))
                throw Throw("Caption", "EnumColor");
            if (!item.hasValue<int>("ColorwheelIndex"))
                throw Throw("ColorwheelIndex", "EnumColor");
            if (!item.hasValue<int>("ColorIndex"))
                throw Throw("ColorIndex", "EnumColor");
            if (!item.hasValue<Color>("Color"))
                throw Throw("Color", "EnumColor");

            // Argument order is Color, ID, Caption, ColorwheelIndex, ColorIndex, which differs
            // from the order the keys are written in.
            EnumColor c = new EnumColor(item.getValue<Color>("Color"), item.getValueOrDefault<string>("ID", null), item.getValue<string>("Caption"), item.getValue<int>("ColorwheelIndex"), item.getValue<int>("ColorIndex"));
            return c;
        }

        private DeviceEffect deserializeDeviceEffect(ManagedTreeItem item) {
            if (!item.hasValue<string>("Caption"))
                throw Throw("Caption", "DeviceEffect");
            if (!item.hasValue<int>("EffectwheelIndex"))
                throw Throw("EffectwheelIndex", "DeviceEffect");
            if (!item.hasValue<int>("EffectIndex"))
                throw Throw("EffectIndex", "DeviceEffect");
            if (!item.hasValue<string>("Type"))
                throw Throw("Type", "DeviceEffect");

            // Argument order is Caption, EffectwheelIndex, Type, EffectIndex.
            DeviceEffect d = new DeviceEffect(item.getValue<string>("Caption"), item.getValue<int>("EffectwheelIndex"), item.getValue<string>("Type"), item.getValue<int>("EffectIndex"));
            if (item.hasValue<string>("EffectImage"))
                d.EffectImage = item.getValue<string>("EffectImage");
            return d;
        }

        private EnumPosition deserializeEnumPosition(ManagedTreeItem item) {
            if (!item.hasValue<Position>("Position"))
                throw Throw("Position", "EnumPosition");
            EnumPosition p = EnumPosition.FromPosition(item.getValue<Position>("Position"));
            return p;
        }
        #endregion

        /// <summary>
        /// Returns the exception rather than throwing it, so callers write "throw Throw(...)" and
        /// every missing-key branch visibly ends in a throw. Example: a Gobo node without IsOpen
        /// yields the translated message filled with IsOpen, Gobo and IEnumObjectSerializer.
        /// </summary>
        private static ItemLoadException Throw(string missingAttribute, string whatToDeserialize) {
            return new ItemLoadException(_("Unable to find {0} for {1} deserialization in {2}", missingAttribute, whatToDeserialize, "IEnumObjectSerializer"));
        }
        #endregion
    }
}
