/*
 * Converts FTDIDeviceMetadata to and from a ManagedTreeItem named "SerializedFTDIDeviceMetadata",
 * keeping Serial, Description, LocationID and Open as named values. serialize throws for any other
 * type or null, and deserialize reads back only trees with that name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;

namespace FTD2XX_NET
{
    /// <summary>
    /// Stores an <see cref="FTDIDeviceMetadata"/> in a managed tree. The metadata has readonly
    /// fields and no parameterless constructor, so the XmlSerializer path can't handle it.
    /// </summary>
    public sealed class FTDISerializer : IResourceSerializer
    {
        public string SerializerName
        {
            get { return "FTDISerializer"; }
        }

        public ReadOnlyCollection<Type> SerializableTypes
        {
            // A new read-only list is built on every get, and FTDIDeviceMetadata is its only type.
            get { return new List<Type> { typeof(FTDIDeviceMetadata) }.AsReadOnly(); }
        }

        public ManagedTreeItem serialize(object o)
        {
            FTDIDeviceMetadata meta = o as FTDIDeviceMetadata;
            if (meta == null)
                throw new InvalidOperationException("Unable to serialize this Type: " + (o == null ? "null" : o.GetType().ToString()));

            ManagedTreeItem item = new ManagedTreeItem("SerializedFTDIDeviceMetadata");
            // Null strings are left out of the tree, and on load a missing Serial or Description
            // comes back as an empty string, so null becomes "" after a round trip.
            if (meta.Serial != null)
                item.setValue("Serial", meta.Serial);
            if (meta.Description != null)
                item.setValue("Description", meta.Description);
            item.setValue("LocationID", meta.LocationID);
            item.setValue("Open", meta.Open);
            return item;
        }

        public object deserialize(ManagedTreeItem item, List<IOError> error)
        {
            if (item == null)
                throw new ArgumentNullException("item", "Can't Deserialize a Null Item!");
            if (item.Name != "SerializedFTDIDeviceMetadata")
                throw new ItemLoadException("Can't deserialize this Tree, it wasn't created by this Serializer");

            // Missing values fall back to defaults: LocationID 0 and Open false.
            return new FTDIDeviceMetadata(item.getValueOrDefault("Serial", string.Empty),
                item.getValueOrDefault("Description", string.Empty),
                item.getValueOrDefault<uint>("LocationID", 0),
                item.getValueOrDefault("Open", false));
        }
    }
}
