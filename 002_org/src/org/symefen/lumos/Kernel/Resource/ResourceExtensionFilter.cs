/*
 * Keeps, for each resource data type, a set of allowed lowercase extensions and uses it to accept
 * or reject file names. Instances come from CreateNew, which starts empty, or CreateDefault, which
 * presets image, sound and xml sets. Set, Add, Remove and Clear edit the sets, while IsValid,
 * Filter and FilterList read them. A type with no entry is unrestricted, so every name passes the
 * check. Each method touches the dictionary only while holding a lock on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Resource
{
    public class ResourceExtensionFilter
    {
        /// <summary>
        /// Stored extensions start with "." and are lowercase. No empty set is kept: Set and Remove
        /// drop the entry when nothing is left, and Add always inserts one extension.
        /// </summary>
        private readonly Dictionary<EResourceDataType, HashSet<string>> resourceExtensionFilters = new Dictionary<EResourceDataType, HashSet<string>>();

        /// <summary>
        /// Private, so instances are only made through CreateNew or CreateDefault.
        /// </summary>
        private ResourceExtensionFilter()
        {
        }

        public static ResourceExtensionFilter CreateNew()
        {
            return new ResourceExtensionFilter();
        }

        public static ResourceExtensionFilter CreateDefault()
        {
            ResourceExtensionFilter filter = CreateNew();
            string[] imageExtensions = { ".bmp", ".gif", ".png", ".jpg", ".jpeg", ".ico" };
            string[] soundExtensions = { ".wav", ".mp3", ".flac" };
            // The same array serves three types, but each SetExtensionFilter call builds its own
            // set from it, so later edits to one type leave the others alone.
            filter.SetExtensionFilter(EResourceDataType.ICON, imageExtensions);
            filter.SetExtensionFilter(EResourceDataType.DEVICE_IMAGE, imageExtensions);
            filter.SetExtensionFilter(EResourceDataType.PICTURE, imageExtensions);
            // DDF has no entry yet, so this creates one holding only ".xml".
            filter.AddExtensionFilter(EResourceDataType.DDF, ".xml");
            filter.SetExtensionFilter(EResourceDataType.SOUND, soundExtensions);

            return filter;
        }

        /// <summary>
        /// Example: "Photo.JPG" with ICON gives ".jpg", which is in the default set, so the result
        /// is true. A null or empty name is false even for unrestricted types.
        /// </summary>
        public bool IsValid(string file, EResourceDataType type)
        {
            if (string.IsNullOrEmpty(file)) return false;
            lock (resourceExtensionFilters)
            {
                if (resourceExtensionFilters.ContainsKey(type))
                    return resourceExtensionFilters[type].Contains(Path.GetExtension(file).ToLowerInvariant());
            }
            // Reached only when the type has no entry, so any non-empty name is accepted.
            return true;
        }

        public IEnumerable<string> Filter(IEnumerable<string> files, EResourceDataType type)
        {
            return Filter(files, type, c => c);
        }

        public IEnumerable<T> Filter<T>(IEnumerable<T> files, EResourceDataType type, Func<T, string> fileNameSelector)
        {
            if (fileNameSelector == null) throw new ArgumentNullException("fileNameSelector");
            lock (resourceExtensionFilters)
            {
                // An unrestricted type returns the input as is, with no check of names.
                if (!resourceExtensionFilters.ContainsKey(type))
                    return files;

                HashSet<string> filter = resourceExtensionFilters[type].ToHashSet();
                // The query is lazy and runs when enumerated, after the lock is released. It reads
                // the set taken into filter, not the dictionary. Items whose selected name is null
                // or empty are dropped.
                return files.NullToEmpty().NotNull()
                    .Select(file => new
                    {
                        file,
                        filename = fileNameSelector(file),

                    })
                    .Where(a => !string.IsNullOrEmpty(a.filename) &&
                                filter.Contains(Path.GetExtension(a.filename).ToLowerInvariant()))
                    .Select(a => a.file);
            }
        }

        public void FilterList(IList<string> files, EResourceDataType type)
        {
            FilterList(files, type, c => c);
        }

        /// <summary>
        /// Removes rejected items from the list in place. An unrestricted type leaves the list
        /// untouched.
        /// </summary>
        public void FilterList<T>(IList<T> files, EResourceDataType type, Func<T, string> fileNameSelector)
        {
            if (files == null) throw new ArgumentNullException("files");
            if (fileNameSelector == null) throw new ArgumentNullException("fileNameSelector");
            lock (resourceExtensionFilters)
            {
                if (resourceExtensionFilters.ContainsKey(type))
                {
                    HashSet<string> filter = resourceExtensionFilters[type];
                    // Walking backwards keeps RemoveAt from shifting items that have not been
                    // checked yet. For example, removing index 3 of 5 leaves indices 0 to 2
                    // unchanged.
                    for (int i = files.Count - 1; i >= 0; i--)
                    {
                        string filename = fileNameSelector(files[i]);
                        if (string.IsNullOrEmpty(filename))
                        {
                            files.RemoveAt(i);
                        }
                        else
                        {
                            string fileExtension = Path.GetExtension(filename).ToLowerInvariant();
                            if (!filter.Contains(fileExtension)) files.RemoveAt(i);
                        }
                    }
                }
            }
        }

        public void SetExtensionFilter(EResourceDataType type, IEnumerable<string> extensions)
        {
            lock (resourceExtensionFilters)
            {
                // Normalizes each entry: "PNG" becomes ".png" and ".Png" becomes ".png". Unlike
                // AddExtensionFilter, null or empty entries are skipped rather than rejected.
                HashSet<string> filter = extensions.NullToEmpty().NotNullOrEmpty()
                    .Select(c => !c.StartsWith(".")
                        ? "." + c.ToLowerInvariant()
                        : c.ToLowerInvariant()).ToHashSet();
                // If no usable extension is left, the entry is removed and the type becomes
                // unrestricted.
                if (filter.Count > 0)
                    resourceExtensionFilters[type] = filter;
                else ClearExtensionFilter(type);
            }
        }

        public void ClearExtensionFilter(EResourceDataType type)
        {
            lock (resourceExtensionFilters)
            {
                resourceExtensionFilters.Remove(type);
            }
        }

        public void AddExtensionFilter(EResourceDataType type, string extension)
        {
            // Throws ArgumentNullException for an empty string as well as for null.
            if (string.IsNullOrEmpty(extension)) throw new ArgumentNullException("extension");
            if (!extension.StartsWith(".")) extension = "." + extension;
            extension = extension.ToLowerInvariant();
            lock (resourceExtensionFilters)
            {
                if (!resourceExtensionFilters.ContainsKey(type))
                {
                    resourceExtensionFilters[type] = new HashSet<string>() { extension };
                }
                else resourceExtensionFilters[type].Add(extension);
            }
        }

        public void RemoveExtensionFilter(EResourceDataType type, string extension)
        {
            if (string.IsNullOrEmpty(extension)) throw new ArgumentNullException("extension");
            if (!extension.StartsWith(".")) extension = "." + extension;
            extension = extension.ToLowerInvariant();
            lock (resourceExtensionFilters)
            {
                if (resourceExtensionFilters.ContainsKey(type))
                {
                    resourceExtensionFilters[type].Remove(extension);
                    // Removing the last extension lifts the restriction, so the type then accepts
                    // every file rather than none. The nested lock is re-entrant, so this call
                    // does not block.
                    if (resourceExtensionFilters[type].Count == 0) ClearExtensionFilter(type);
                }
            }
        }
    }
}
