/*
 * InputIDSerializer turns an InputID into a managed tree item named SerializedInputID that holds
 * its ID and SessionName, and builds a new InputID back from such an item. The resource manager
 * matches it by SerializerName and SerializableTypes. serialize and deserialize must agree on the
 * item name and the two keys, because together they are the stored format of the saved links.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Stores an <see cref="InputID"/> of the saved links in a managed tree. Its fields are
    /// readonly, so the XmlSerializer path would give them back empty.
    /// </summary>
    public sealed class InputIDSerializer : IResourceSerializer
    {
        public string SerializerName
        {
            get { return "InputIDSerializer"; }
        }

        public ReadOnlyCollection<Type> SerializableTypes
        {
            get { return new List<Type> { typeof(InputID) }.AsReadOnly(); }
        }

        public ManagedTreeItem serialize(object o)
        {
            // Any object other than an InputID, null included, is refused here instead of being
            // written in a shape deserialize could not read.
            if (!(o is InputID))
                throw new InvalidOperationException("Unable to serialize this Type: " + (o == null ? "null" : o.GetType().ToString()));

            InputID id = (InputID)o;
            ManagedTreeItem item = new ManagedTreeItem("SerializedInputID");
            item.setValue("ID", id.ID);
            item.setValue("SessionName", id.SessionName);
            return item;
        }

        public object deserialize(ManagedTreeItem item, List<IOError> error)
        {
            if (item == null)
                throw new ArgumentNullException("item", "Can't Deserialize a Null Item!");
            // A tree item with any other name was not written by serialize, so it is refused with
            // ItemLoadException.
            if (item.Name != "SerializedInputID")
                throw new ItemLoadException("Can't deserialize this Tree, it wasn't created by this Serializer");

            // Reads back exactly the two keys serialize wrote and passes them to the constructor,
            // because the readonly fields cannot be filled afterwards.
            return new InputID(item.getValue<string>("ID"), item.getValue<string>("SessionName"));
        }
    }
}
