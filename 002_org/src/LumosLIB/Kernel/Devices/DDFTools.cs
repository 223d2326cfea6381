/*
 * Reads single header values from the XML text of a device definition: two version attributes on
 * the root element, and the vendor, model, mode and library id texts inside an "information"
 * element. Each value has a Stream overload that reads the whole stream into a string and passes
 * it to the matching string overload. The string overload parses the text with XmlDocument and
 * turns any load or lookup failure into LumosVersion.Empty or an empty string. Blank text, or a
 * null or unreadable stream, raises ArgumentException instead. Every call parses the text again,
 * and no state is kept between calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using org.symefen.lumos.Kernel.Run;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.Devices
{
    public static class DDFTools
    {
        /// <summary>
        /// The reader is disposed only when disposeStream is true, and disposing a StreamReader
        /// also closes the stream it wraps. When disposeStream is false the stream stays open, but
        /// it is left positioned at its end.
        /// </summary>
        public static LumosVersion ReadDMXControlVersionFromDDF(Stream ddf, bool disposeStream = true)
        {
            if (ddf == null || !ddf.CanRead)
                throw new ArgumentException("ddf can't be null or not readable");

            // Declared outside the try so the finally can reach it. It stays null if the
            // StreamReader constructor throws, which the as-cast and null check below allow for.
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(ddf);
                var xml = reader.ReadToEnd();
                // An empty stream reads as "", which the string overload rejects with
                // ArgumentException.
                return ReadDMXControlVersionFromDDF(xml);
            }
            finally
            {
                var disposable = reader as IDisposable;
                if (disposable != null && disposeStream)
                    disposable.Dispose();
            }
        }

        public static LumosVersion ReadDMXControlVersionFromDDF(string xml)
        {
            return ReadLumosVersionFromDDF(xml, "dmxcversion");
        }

        public static LumosVersion ReadDDFVersionFromDDF(Stream ddf, bool disposeStream = true)
        {
            if (ddf == null || !ddf.CanRead)
                throw new ArgumentException("ddf can't be null or not readable");

            StreamReader reader = null;
            try
            {
                reader = new StreamReader(ddf);
                var xml = reader.ReadToEnd();
                return ReadDDFVersionFromDDF(xml);
            }
            finally
            {
                var disposable = reader as IDisposable;
                if (disposable != null && disposeStream)
                    disposable.Dispose();
            }
        }
        public static LumosVersion ReadDDFVersionFromDDF(string xml)
        {
            return ReadLumosVersionFromDDF(xml, "ddfversion");
        }

        /// <summary>
        /// Blank arguments are checked before the try, so their ArgumentException reaches the
        /// caller and is not swallowed by the catch below.
        /// </summary>
        private static LumosVersion ReadLumosVersionFromDDF(string xml, string attributeName)
        {
            if (string.IsNullOrWhiteSpace(xml))
                throw new ArgumentException("xml can't be null or empty");

            if (string.IsNullOrWhiteSpace(attributeName))
                throw new ArgumentException("attributeName can't be null or empty");

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement != null)
                {
                    // Attribute name matching ignores case, so "SYMEFENVersion" and "dmxcversion"
                    // both count.
                    var attrStr = doc.DocumentElement.GetAttributeIgnoreCase(attributeName);

                    LumosVersion version;
                    // If TryFromString rejects the attribute text, or the attribute is absent,
                    // control falls through to the Empty return below.
                    if (LumosVersion.TryFromString(attrStr, out version, false))
                        return version;
                }
            }
            catch
            {
            }

            // Callers get the same Empty result for malformed XML, a missing root, a missing
            // attribute or an unparsable version, so they cannot tell these cases apart.
            return LumosVersion.Empty;
        }


        public static string ReadDDFModelFromDDF(Stream ddf, bool disposeStream = true)
        {
            if (ddf == null || !ddf.CanRead)
                throw new ArgumentException("ddf can't be null or not readable");

            StreamReader reader = null;

            try
            {
                reader = new StreamReader(ddf);
                var xml = reader.ReadToEnd();
                return ReadDDFModelFromDDF(xml);
            }
            finally
            {
                var disposable = reader as IDisposable;
                if (disposable != null && disposeStream)
                    disposable.Dispose();
            }
        }
        /// <summary>
        /// Shares the blank check, parse and catch-all pattern of the version reader but returns
        /// text rather than a version.
        /// </summary>
        public static string ReadDDFModelFromDDF(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                throw new ArgumentException("xml can't be null or empty");

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement != null)
                {
                    // Searches two levels only: nodes in the root's ChildNodes named
                    // "information", then their ChildNodes. It takes the first one named "modell"
                    // or "model" in document order, across all information elements. For
                    // <device><information><model>X</model></information></device> the result is
                    // "X". A model element nested any deeper is not found.
                    var model = doc.DocumentElement.ChildNodes.GetChildNodes().Where(c => c.Name.EqualsIgnoreCase("information", true)).SelectMany(c => c.ChildNodes.GetChildNodes()).Where(c => c.Name.EqualsIgnoreCase("modell", true) || c.Name.EqualsIgnoreCase("model", true)).FirstOrDefault();
                    if (model != null)
                        return model.InnerText ?? string.Empty;
                }
            }
            catch
            {
            }

            // The same empty string covers both a missing model element and a failure to parse.
            return string.Empty;
        }

        public static string ReadDDFVendorFromDDF(Stream ddf, bool disposeStream = true)
        {
            if (ddf == null || !ddf.CanRead)
                throw new ArgumentException("ddf can't be null or not readable");

            StreamReader reader = null;
            
            try
            {
                reader = new StreamReader(ddf);
                var xml = reader.ReadToEnd();
                return ReadDDFVendorFromDDF(xml);
            }
            finally
            {
                var disposable = reader as IDisposable;
                if (disposable != null && disposeStream)
                    disposable.Dispose();
            }
        }

        public static string ReadDDFVendorFromDDF(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                throw new ArgumentException("xml can't be null or empty");

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement != null)
                {
                    // Uses the same two-level search as the model lookup, matching the name
                    // "vendor".
                    var vendorNode = doc.DocumentElement.ChildNodes.GetChildNodes().Where(c => c.Name.EqualsIgnoreCase("information", true)).SelectMany(c => c.ChildNodes.GetChildNodes()).Where(c => c.Name.EqualsIgnoreCase("vendor", true)).FirstOrDefault();
                    if (vendorNode != null)
                        return vendorNode.InnerText ?? string.Empty;
                }
            }
            catch
            {
            }

            return string.Empty;
        }


        public static string ReadDDFModeFromDDF(Stream ddf, bool disposeStream = true)
        {
            if (ddf == null || !ddf.CanRead)
                throw new ArgumentException("ddf can't be null or not readable");

            StreamReader reader = null;

            try
            {
                reader = new StreamReader(ddf);
                var xml = reader.ReadToEnd();
                return ReadDDFModeFromDDF(xml);
            }
            finally
            {
                var disposable = reader as IDisposable;
                if (disposable != null && disposeStream)
                    disposable.Dispose();
            }
        }
        public static string ReadDDFModeFromDDF(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                throw new ArgumentException("xml can't be null or empty");

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement != null)
                {
                    // Uses the same two-level search, matching the name "mode".
                    var modeNode = doc.DocumentElement.ChildNodes.GetChildNodes().Where(c => c.Name.EqualsIgnoreCase("information", true)).SelectMany(c => c.ChildNodes.GetChildNodes()).Where(c => c.Name.EqualsIgnoreCase("mode", true)).FirstOrDefault();
                    if (modeNode != null)
                        return modeNode.InnerText ?? string.Empty;
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        public static string ReadDDFLibIDFromDDF(Stream ddf, bool disposeStream = true)
        {
            if (ddf == null || !ddf.CanRead)
                throw new ArgumentException("ddf can't be null or not readable");

            StreamReader reader = null;

            try
            {
                reader = new StreamReader(ddf);
                var xml = reader.ReadToEnd();
                return ReadDDFLibIDFromDDF(xml);
            }
            finally
            {
                var disposable = reader as IDisposable;
                if (disposable != null && disposeStream)
                    disposable.Dispose();
            }
        }
        public static string ReadDDFLibIDFromDDF(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                throw new ArgumentException("xml can't be null or empty");

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(xml);
                if (doc.DocumentElement != null)
                {
                    // Matches the name "ddf-library-id" and returns the text as it stands. No
                    // check is made that it is numeric.
                    var idNode = doc.DocumentElement.ChildNodes.GetChildNodes().Where(c => c.Name.EqualsIgnoreCase("information", true)).SelectMany(c => c.ChildNodes.GetChildNodes()).Where(c => c.Name.EqualsIgnoreCase("ddf-library-id", true)).FirstOrDefault();
                    if (idNode != null)
                        return idNode.InnerText ?? string.Empty;
                }
            }
            catch
            {
            }

            return string.Empty;
        }
    }
}
