/*
 * Converts a fixed set of lighting value types to and from ManagedTreeItem trees. serialize
 * type-tests the object and hands it to a per-type writer, which builds an item named "Serialized"
 * plus the type name. deserialize switches on that item name to pick the matching reader, so the
 * names used on both sides must stay identical. Objects implementing IResourceSerializerSupport
 * get BeforeSerialization before writing and AfterDeserialization after reading. Position, Scale
 * and ColorChannelValue demand every field, Strobe, Rotation and Raw fill only the fields present,
 * and LumosDouble, LumosGobo and LumosColor let the object write and read its own content.
 */
using System;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.PropertyType;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Resource.Serializer
{
    /// <summary>
    /// Declares no fields, so every call works only on its arguments.
    /// </summary>
    public sealed class ILumosValueSerializer : IResourceSerializer
    {
        #region IResourceSerializer

        public string SerializerName
        {
            // The same literal is passed as the serializer name in the messages built by Throw.
            get { return "ILumosValueSerializer"; }
        }

        /// <summary>
        /// Gets the serializable types.
        /// </summary>
        /// <value>
        /// The serializable types.
        /// </value>
        public ReadOnlyCollection<Type> SerializableTypes
        {
            // A new list is built and wrapped on every read, so callers cannot change it. A type
            // added here also needs an is-check in serialize, a case in deserialize, and a writer
            // and reader pair.
            get
            {
                return new List<Type>
                {
                    typeof(LumosGobo),
                    typeof(LumosColor),
                    typeof(LumosDouble),
                    typeof(Scale),
                    typeof(Position),
                    typeof(ColorChannelValue),
                    typeof(Strobe),
                    typeof(Rotation),
                    typeof(Raw)
                }.AsReadOnly();
            }
        }

        /// <summary>
        /// Serializes the specified object.
        /// </summary>
        /// <param name="o">The object.</param>
        /// <returns>The managed tree</returns>
        /// <exception cref="System.ArgumentNullException">o;Can't Serialize a Null Value!</exception>
        /// <exception cref="System.InvalidOperationException"></exception>
        public ManagedTreeItem serialize(object o)
        {
            // Null is rejected before the pre-serialization hook so that the hook is never invoked
            // on a null reference.
            if (o == null) throw new ArgumentNullException("o", "Can't Serialize a Null Value!");

            // The hook runs before the type dispatch, so an object of an unsupported type still
            // gets BeforeSerialization before the InvalidOperationException below.
            if (o is IResourceSerializerSupport) ((IResourceSerializerSupport)o).BeforeSerialization();

            // The first matching check wins, so a subtype of a listed type would be written by
            // whichever of these checks comes first.
            if (o is Position) return serializePosition((Position)o);
            if (o is Scale) return serializeScale((Scale)o);
            if (o is LumosDouble) return serializeLumosDouble((LumosDouble)o);
            if (o is LumosGobo) return serializeLumosGobo((LumosGobo)o);
            if (o is LumosColor) return serializeLumosColor((LumosColor)o);
            if (o is ColorChannelValue) return serializeColorChannelValue((ColorChannelValue)o);
            if (o is Strobe) return serializeStrobe((Strobe)o);
            if (o is Rotation) return serializeRotation((Rotation)o);
            if (o is Raw) return serializeRaw((Raw)o);

            // Unsupported types fail with InvalidOperationException here, whereas unknown trees on
            // the reading side fail with ItemLoadException.
            throw new InvalidOperationException("Unable to serialize this Type: " + o.GetType());
        }

        /// <summary>
        /// Deserializes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="error">The error.</param>
        /// <returns>The deserialized object</returns>
        /// <exception cref="System.ArgumentNullException">
        /// item;Can't Deserialize a Null Item!
        /// or
        /// error
        /// </exception>
        /// <exception cref="org.symefen.lumos.Kernel.Exceptions.ItemLoadException">Can't deserialize this Tree, it wasn't created by this Serializer</exception>
        public object deserialize(ManagedTreeItem item, List<IOError> error)
        {
            if (item == null) throw new ArgumentNullException("item", "Can't Deserialize a Null Item!");
            // Both arguments are checked before any reading starts. The readers below report
            // missing fields by throwing ItemLoadException.
            if (error == null) throw new ArgumentNullException("error");

            object o;

            // The switch compares names exactly and case-sensitively, so "serializedposition"
            // falls through to the default case.
            switch (item.Name)
            {
                case "SerializedPosition":
                    o = deserializePosition(item);
                    break;

                case "SerializedScale":
                    o = deserializeScale(item);
                    break;
                case "SerializedLumosDouble":
                    o = deserializeLumosDouble(item);
                    break;
                case "SerializedLumosGobo":
                    o = deserializeLumosGobo(item);
                    break;
                case "SerializedLumosColor":
                    o = deserializeLumosColor(item);
                    break;
                case "SerializedColorChannelValue":
                    o = deserializeColorChannelValue(item);
                    break;
                case "SerializedStrobe":
                    o = deserializeStrobe(item);
                    break;
                case "SerializedRotation":
                    o = deserializeRotation(item);
                    break;
                case "SerializedRaw":
                    o = deserializeRaw(item);
                    break;
                default:
                    // The message goes through Translatable._ so it can be shown in the user's
                    // language.
                    throw new ItemLoadException(Translatable._("Can't deserialize this Tree, it wasn't created by this Serializer"));
            }

            // Only reached when the reader returned normally, so AfterDeserialization never runs
            // on a partly read object.
            if (o is IResourceSerializerSupport) ((IResourceSerializerSupport)o).AfterDeserialization();

            return o;
        }

        #endregion IResourceSerializer

        #region Serializing

        /// <summary>
        /// Serializes the Position.
        /// </summary>
        /// <param name="p">The p.</param>
        /// <returns></returns>
        private ManagedTreeItem serializePosition(Position p)
        {
            // The item name is the key deserialize switches on to choose deserializePosition.
            var item = new ManagedTreeItem("SerializedPosition");

            item.setValue("Pan", p.Pan);
            item.setValue("Tilt", p.Tilt);

            return item;
        }

        /// <summary>
        /// Deserializes the Position.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The deserialized value</returns>
        /// <exception cref="org.symefen.lumos.Kernel.Exceptions.ItemLoadException">Unable to find Pan for Position deserialization in ILumosValueSerializer</exception>
        private object deserializePosition(ManagedTreeItem item)
        {
            // Both fields are checked before either is read. An item holding Pan but no Tilt
            // therefore throws "Unable to find Tilt for Position deserialization in
            // ILumosValueSerializer" and builds no Position.
            if (!item.hasValue<double>("Pan"))
                throw Throw("Pan", "Position");
            if (!item.hasValue<double>("Tilt"))
                throw Throw("Tilt", "Position");

            // hasValue is asked for double, so a stored value of another type counts as missing
            // rather than being converted.
            return new Position(
                pan: item.getValue<double>("Pan"),
                tilt: item.getValue<double>("Tilt")
                );
        }

        /// <summary>
        /// Serializes the Scale.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeScale(Scale s)
        {
            // Written under the name that deserialize maps to deserializeScale.
            var item = new ManagedTreeItem("SerializedScale");

            item.setValue("ScaleX", s.ScaleX);
            item.setValue("ScaleY", s.ScaleY);

            return item;
        }

        /// <summary>
        /// Deserializes the Scale.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The deserialized value</returns>
        /// <exception cref="org.symefen.lumos.Kernel.Exceptions.ItemLoadException">Unable to find ScaleX for Scale deserialization in ILumosValueSerializer</exception>
        private object deserializeScale(ManagedTreeItem item)
        {
            // Same all-or-nothing rule as Position: a missing ScaleX or ScaleY aborts with
            // ItemLoadException.
            if (!item.hasValue<double>("ScaleX"))
                throw Throw("ScaleX", "Scale");
            if (!item.hasValue<double>("ScaleY"))
                throw Throw("ScaleY", "Scale");

            return new Scale
                (
                scaleX: item.getValue<double>("ScaleX"),
                scaleY: item.getValue<double>("ScaleY")
                );
        }

        /// <summary>
        /// Serializes the lumos double.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeLumosDouble(LumosDouble d)
        {
            // Only the item name is set here; the content and its keys are decided by the object's
            // own WriteToManagedTree.
            var item = new ManagedTreeItem("SerializedLumosDouble");

            ((IResourceSerializerSupport)d).WriteToManagedTree(item);

            return item;
        }

        private object deserializeLumosDouble(ManagedTreeItem item)
        {
            // The parameterless constructor gives a starting value, and ReadFromManagedTree
            // overwrites it. How missing keys are handled is left to that method.
            var o = new LumosDouble();

            ((IResourceSerializerSupport)o).ReadFromManagedTree(item);

            return o;
        }

        /// <summary>
        /// Serializes the lumos gobo.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeLumosGobo(LumosGobo g)
        {
            // Same delegation as LumosDouble; the item name is the only part fixed by this class.
            var item = new ManagedTreeItem("SerializedLumosGobo");

            ((IResourceSerializerSupport)g).WriteToManagedTree(item);

            return item;
        }

        private object deserializeLumosGobo(ManagedTreeItem item)
        {
            // A default LumosGobo is filled in place by its own reader.
            var o = new LumosGobo();

            ((IResourceSerializerSupport)o).ReadFromManagedTree(item);

            return o;
        }

        /// <summary>
        /// Serializes the lumos color.
        /// </summary>
        /// <param name="c">The c.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeLumosColor(LumosColor c)
        {
            // Same delegation pattern; content keys belong to LumosColor.
            var item = new ManagedTreeItem("SerializedLumosColor");

            ((IResourceSerializerSupport)c).WriteToManagedTree(item);

            return item;
        }

        private object deserializeLumosColor(ManagedTreeItem item)
        {
            // A default LumosColor is filled in place by its own reader.
            var o = new LumosColor();

            ((IResourceSerializerSupport)o).ReadFromManagedTree(item);

            return o;
        }

        /// <summary>
        /// Serializes the color channel value.
        /// </summary>
        /// <param name="ccv">The CCV.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeColorChannelValue(ColorChannelValue ccv)
        {
            var item = new ManagedTreeItem("SerializedColorChannelValue");

            item.setValue("Value", ccv.Value);
            // Status is stored as an EColorChannelStatus value, and the reader requests that same
            // type.
            item.setValue("Status", ccv.Status);

            return item;
        }

        /// <summary>
        /// Deserializes the color channel value.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The Deserialized value</returns>
        /// <exception cref="org.symefen.lumos.Kernel.Exceptions.ItemLoadException">Unable to find Value for ColorChannelValue deserialization in ILumosValueSerializer</exception>
        private object deserializeColorChannelValue(ManagedTreeItem item)
        {
            // Unlike Strobe, Rotation and Raw, a ColorChannelValue is never built from partial
            // data; either key missing throws.
            if (!item.hasValue<double>("Value"))
                throw Throw("Value", "ColorChannelValue");
            if (!item.hasValue<EColorChannelStatus>("Status"))
                throw Throw("Status", "ColorChannelValue");

            return new ColorChannelValue(
                value: item.getValue<double>("Value"),
                status: item.getValue<EColorChannelStatus>("Status"));
        }

        /// <summary>
        /// Serializes the specified strobe.
        /// </summary>
        /// <param name="s">The s.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeStrobe(Strobe s)
        {
            var item = new ManagedTreeItem("SerializedStrobe");

            // Speed and Type are always written, so a tree produced here always carries them.
            item.setValue("Speed", s.Speed);
            item.setValue("Type", s.Type);

            // Duration is written only when it has a value, and its absence in the tree is how "no
            // duration" round-trips.
            if (s.Duration != null)
                item.setValue("Duration", (double)s.Duration);

            return item;
        }

        /// <summary>
        /// Deserializes the strobe.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The Deserialized value</returns>
        private object deserializeStrobe(ManagedTreeItem item)
        {
            // Starts from the default Strobe and copies only the keys that are present. An item
            // holding only Speed = 2 yields a Strobe with Speed 2 and the constructor's Type and
            // Duration.
            var strobe = new Strobe();

            if (item.hasValue<double>("Speed"))
                strobe.Speed = item.getValue<double>("Speed");

            // Type is read as EnumString, the type it is expected to have been written as.
            if (item.hasValue<EnumString>("Type"))
                strobe.Type = item.getValue<EnumString>("Type");

            if (item.hasValue<double>("Duration"))
                strobe.Duration = item.getValue<double>("Duration");

            return strobe;
        }

        /// <summary>
        /// Serializes the specified rotation.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeRotation(Rotation r)
        {
            var item = new ManagedTreeItem("SerializedRotation");

            // Both fields are written unconditionally, but the reader treats each as optional.
            item.setValue("Speed", r.Speed);
            item.setValue("Type", r.Type);

            return item;
        }

        /// <summary>
        /// Deserializes the rotation.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The deserialized value</returns>
        private object deserializeRotation(ManagedTreeItem item)
        {
            // Each field is optional here, so a missing Speed or Type keeps the value set by the
            // Rotation constructor instead of raising an error.
            var rotation = new Rotation();

            if (item.hasValue<double>("Speed"))
                rotation.Speed = item.getValue<double>("Speed");

            if (item.hasValue<EnumString>("Type"))
                rotation.Type = item.getValue<EnumString>("Type");

            return rotation;
        }

        /// <summary>
        /// Serializes the raw.
        /// </summary>
        /// <param name="r">The r.</param>
        /// <returns></returns>
        private ManagedTreeItem serializeRaw(Raw r)
        {
            var item = new ManagedTreeItem("SerializedRaw");

            item.setValue("Value", r.Value);

            // A null Type is left out of the tree, and on reading the missing key keeps Raw's
            // default Type.
            if (r.Type != null)
                item.setValue("Type", r.Type);

            return item;
        }

        /// <summary>
        /// Deserializes the raw.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>The deserialized value</returns>
        private object deserializeRaw(ManagedTreeItem item)
        {
            // Value and Type are each read only when present, so an empty SerializedRaw item still
            // produces a Raw with its constructor defaults.
            var raw = new Raw();

            if (item.hasValue<double>("Value"))
                raw.Value = item.getValue<double>("Value");

            if (item.hasValue<EnumString>("Type"))
                raw.Type = item.getValue<EnumString>("Type");

            return raw;
        }

        #endregion Serializing
        #region Helper

        /// <summary>
        /// Builds the exception without throwing it, so call sites write "throw Throw(...)" and the
        /// compiler sees the throw there. The message fills {0} with the missing key, {1} with the
        /// target type and {2} with the fixed serializer name.
        /// </summary>
        private static ItemLoadException Throw(string missingAttribute, string whatToDeserialize)
        {
            return new ItemLoadException(Translatable._("Unable to find {0} for {1} deserialization in {2}", missingAttribute, whatToDeserialize, "ILumosValueSerializer"));
        }

        #endregion
    }
}
