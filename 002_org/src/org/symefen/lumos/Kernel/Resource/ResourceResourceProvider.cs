/*
 * Serves the entries of a .NET resource bundle through IResourceProvider. Each lookup first passes
 * the requested name through TestAndCutSuffix, which removes a configured suffix and rejects names
 * without one. The remaining base name is then fetched from the ResourceManager. Images and icons
 * come back as PNG bytes, while sounds and DDF entries come back as stored byte arrays. Listing
 * relies only on the known-resources map given at construction, not on what the bundle holds.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Resource
{
    /// <summary>
    /// Manages access to resources in resource-file.
    /// </summary>
    internal sealed class ResourceResourceProvider : IResourceProvider
    {
        private readonly System.Resources.ResourceManager _manager;
        private readonly ReadOnlyCollection<string> _suffixes;
        private readonly IDictionary<EResourceDataType, List<string>> _knownResources;
        private readonly string _name;

        public ResourceResourceProvider(string resourceBundle, string[] suffixes, Assembly assembly, IDictionary<string, EResourceDataType> knownResources)
        {
            _name = this.GetType().Name + " [" + resourceBundle + "]";
            _manager = new System.Resources.ResourceManager(resourceBundle, assembly);
            // Longest-first order makes the longest matching suffix win: with suffixes ".png" and
            // "g", the name "a.png" becomes "a", not "a.pn".
            _suffixes = suffixes.NullToEmpty().NotNull().OrderByDescending(c => c.Length).ToList().AsReadOnly();
            if (knownResources != null)
            {
                // Inverts the name-to-type map into type-to-names so allResources can look names
                // up by type; the field stays null when no map is given.
                _knownResources = knownResources.GroupBy(c => c.Value, c => c.Key).ToDictionary(c => c.Key, c => c.ToList());
            }
        }

        public string Name
        {
            get { return _name; }
        }

        public bool existsResource(EResourceDataType type, string name)
        {
            string newName;
            if (!TestAndCutSuffix(name, out newName))
                return false;
            var obj = _manager.GetObject(newName);
            if (obj == null)
                return false;
            switch (type)
            {
                case EResourceDataType.ICON:
                case EResourceDataType.DEVICE_IMAGE:
                case EResourceDataType.PICTURE:
                case EResourceDataType.SYMBOL:
                    // An image type counts as present when stored as either Image or Icon, the two
                    // forms loadResource can convert.
                    return (obj is Image || obj is Icon);
                case EResourceDataType.SOUND:
                case EResourceDataType.DDF:
                    return obj is byte[];
            }
            return false;
        }

        public ReadOnlyCollection<LumosDataMetadata> allResources(EResourceDataType type)
        {
            if (_knownResources != null && _knownResources.ContainsKey(type))
            {
                IEnumerable<string> temp = _knownResources[type];
                // Each known name is listed once per suffix, so "logo" with ".png" and ".ico"
                // yields "logo.png" and "logo.ico", both of which TestAndCutSuffix maps back to
                // "logo".
                if (_suffixes.Count > 0)
                    temp = temp.SelectMany(c => _suffixes.Select(s => c + s));
                return temp.Select(c => new LumosDataMetadata(c)).ToList().AsReadOnly();
            }
            // A type missing from the map gives null, not an empty collection.
            return null;
        }

        public byte[] loadResource(EResourceDataType type, string name)
        {
            string newName;
            if (!TestAndCutSuffix(name, out newName))
                return null;
            switch (type)
            {
                case EResourceDataType.DDF:
                case EResourceDataType.SOUND:
                    // Leaves the switch so the raw byte[] lookup below serves these types.
                    break;
                case EResourceDataType.ICON:
                case EResourceDataType.PICTURE:
                case EResourceDataType.DEVICE_IMAGE:
                case EResourceDataType.SYMBOL:
                    var img = _manager.GetObject(newName) as Image;
                    if (img == null)
                    {
                        var icon = _manager.GetObject(newName) as Icon;
                        if (icon != null)
                            img = icon.IconToImage(); //to get 32bpp have to do it the textbook way. bitmap.save does vary depending on how it was loaded
                    }
                    if (img != null)
                    {
                        using (var stream = new MemoryStream())
                        {
                            img.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                            return stream.ToArray();
                        }
                    }
                    // An image type with neither an Image nor an Icon entry still reaches the
                    // byte[] lookup below.
                    break;
            }

            var obj = _manager.GetObject(newName) as byte[];
            return obj;
        }

        private bool TestAndCutSuffix(string name, out string newName)
        {
            newName = name;
            // With no suffixes configured, every name is accepted unchanged.
            if (_suffixes.Count > 0)
            {
                var suffix = _suffixes.FirstOrDefault(name.EndsWith);
                if (suffix == null)
                    return false;
                newName = name.Substring(0, name.Length - suffix.Length);
            }
            return true;
        }
    }
}
