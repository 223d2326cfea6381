/*
 * Builds an output XML document from an input object by walking a template whose root must be a
 * Stylesheet element in the Lumos namespace. The constructor parses and validates the template
 * once, so one instance can convert many objects. Ordinary template elements are copied along with
 * their attributes and text. Lumos-namespace elements act as instructions: Enumerable repeats its
 * child elements for each item of a collection, and Attribute writes a named attribute onto the
 * enclosing output element, with values read by reflection from the current object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using LumosLIB.Kernel.Log;

namespace LumosLIB.Tools.XML
{
    public sealed class LumosXmlTransformer
    {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof (LumosXmlTransformer));
        private const String LUMOS_NAMESPACE = "http://schemas.lumos.example/stylesheet3.0";

        private const String LUMOS_ENUMERABLE = "IEnumerable";
        private const String LUMOS_ATTRIBUTE = "Attribute";
        private const String LUMOS_STYLESHEET = "Stylesheet";

        private readonly XDocument template;

        public LumosXmlTransformer(Stream input) : this(XmlReader.Create(input))
        {
        }

        public LumosXmlTransformer(String input) : this(XmlReader.Create(new StringReader(input)))
        {
        }

        private LumosXmlTransformer(XmlReader reader)
        {
            template = XDocument.Load(reader);
            CheckTemplate();
        }

        /// <summary>
        /// Converts this Template with this input
        /// </summary>
        /// <param name="input">input Object</param>
        /// <returns>Transformed XDocument</returns>
        public XDocument Convert(Object input)
        {
            // The template's declaration is carried over, but the Stylesheet root is not copied;
            // only what its children produce lands in the result. An XDocument holds one root
            // element, so the template's top level should produce exactly one.
            var result = new XDocument(template.Declaration);

            var templateRoot = template.Root;

            foreach (var e in templateRoot.Elements())
            {
                AddNode(e, result, input);
            }

            return result;
        }

        private void AddNode(XElement templateNode, XContainer rootNode, Object input)
        {
            // Lumos-namespace elements with any other local name, such as a nested Stylesheet,
            // produce no output.
            if (templateNode.Name.NamespaceName.Equals(LUMOS_NAMESPACE))
            {
                switch (templateNode.Name.LocalName)
                {
                    case LUMOS_ENUMERABLE:
                        ProcessEnumerableNode(templateNode, rootNode, input);
                        break;
                    case LUMOS_ATTRIBUTE:
                        ProcessAttributeNode(templateNode, rootNode, input);
                        break;
                }
            }
            else
            {
                // Copying the element keeps its name and attributes; its children are removed and
                // then rebuilt one by one so nested instructions get evaluated instead of copied
                // verbatim, while text and other non-element nodes are copied as they are.
                var newNode = new XElement(templateNode);
                newNode.RemoveNodes();

                rootNode.Add(newNode);

                // Text and comment nodes still belong to the template, so Add inserts copies of
                // them and the template stays intact for later Convert calls.
                foreach (var n in templateNode.Nodes())
                {
                    if (n is XElement e)
                        AddNode(e, newNode, input);
                    else
                        newNode.Add(n);
                }
            }
        }

        /// <summary>
        /// Output goes straight into rootNode with no wrapper element. Example: Property="Items"
        /// resolving to a three-item list, with two child elements under the tag, appends six
        /// results item by item. Only child elements are evaluated, so text directly inside the tag
        /// is dropped.
        /// </summary>
        private void ProcessEnumerableNode(XElement templateNode, XContainer rootNode, Object input)
        {
            //An enumerable node processes the given input as a IEnumerable and adds all children to the rootNode for each
            //Element in input
            //If the class does not extend IEnumerable nothing is added

            string name;
            var source = getPropertyOrFieldValue(templateNode, input, out name) as IEnumerable;

            if (source != null)
            {
                foreach (var element in source)
                {
                    foreach (var e in templateNode.Elements())
                    {
                        AddNode(e, rootNode, element);
                    }
                }
            }
            else
            {
                log.Warn("Property or Field \"{0}\" in Node {1} for Object {2} returned no IEnumerable object or null",
                    name, templateNode.Name, input);
            }
        }

        /// <summary>
        /// Name is guaranteed by CheckAttributeNode. Writing the same attribute name twice onto one
        /// output element throws, which happens when an Attribute inside an Enumerable runs for a
        /// second item.
        /// </summary>
        private void ProcessAttributeNode(XElement templateNode, XContainer rootNode, Object input)
        {
            //An attribute node processes the process with the Key set from the "Name" Tag
            //and the Value set from its input

            //The process Value is converted to a string by the ToString() method

            string name;
            var value = getPropertyOrFieldValue(templateNode, input, out name);

            if (value != null)
            {
                rootNode.Add(new XAttribute(templateNode.Attribute("Name").Value, value));
            }
            else
            {
                log.Warn("Property or Field \"{0}\" in Node {1} for Object {2} returned null", name, templateNode.Name, input);
            }
        }

        /// <summary>
        /// A Property attribute wins over a Field attribute. With neither, the current input itself
        /// is returned, so an instruction can act on an enumerated item directly, and name becomes
        /// a marker used only in warnings.
        /// </summary>
        private Object getPropertyOrFieldValue(XElement templateNode, Object input, out string name)
        {
            //Check for Get Value Types (Property oder Field)
            if (templateNode.Attributes("Property").Exactly(1))
            {
                name = templateNode.Attribute("Property").Value;
                return getPropertyValue(name, input);
            }
            if (templateNode.Attributes("Field").Exactly(1))
            {
                name = templateNode.Attribute("Field").Value;
                return getFieldValue(name, input);
            }

            //Return Self if None
            name = "[INPUT]";
            return input;
        }

        /// <summary>
        /// Looks up a public property on the runtime type and returns null when no property has
        /// that name. input must not be null: a null item reaching here throws
        /// NullReferenceException.
        /// </summary>
        private Object getPropertyValue(String propertyName, Object input)
        {
            var property = input.GetType().GetProperty(propertyName);

            if (property != null)
            {
                var value = property.GetValue(input, null);
                return value;
            }
            return null;
        }

        private Object getFieldValue(String fieldName, Object input)
        {
            var field = input.GetType().GetField(fieldName);

            if (field != null)
            {
                var value = field.GetValue(input);
                return value;
            }
            return null;
        }

        //Check if the Transformer Template might work
        private void CheckTemplate()
        {
            // Only the root is checked here; the loop below then validates every Lumos-namespace
            // element at any depth, including ones nested inside ordinary elements.
            if (
                !(template.Root.Name.NamespaceName.Equals(LUMOS_NAMESPACE) &&
                  template.Root.Name.LocalName.Equals(LUMOS_STYLESHEET)))
            {
                throw new ArgumentException("Provided Template doesn't contain a valid Root Node!");
            }

            foreach (var e in getChildNodesInLumosNamespace(template.Root))
            {
                switch (e.Name.LocalName)
                {
                    case LUMOS_ENUMERABLE:
                        CheckEnumerableNode(e);
                        break;
                    case LUMOS_ATTRIBUTE:
                        CheckAttributeNode(e);
                        break;
                }
            }
        }

        private void CheckEnumerableNode(XElement e)
        {
            var propertyCount = e.Attributes("Property").Count();
            var fieldCount = e.Attributes("Field").Count();

            if (propertyCount != 1 || fieldCount != 1)
                return;

            // Children are stripped so the error message shows only the offending tag and its
            // attributes.
            XElement tagWithoutChildren = new XElement(e);
            tagWithoutChildren.RemoveNodes();
            throw new ArgumentException("The Enumerable Tag provided is Invalid: " + tagWithoutChildren);
        }

        private void CheckAttributeNode(XElement e)
        {
            var propertyCount = e.Attributes("Property").Count();
            var fieldCount = e.Attributes("Field").Count();

            // XML forbids repeated attributes, so each count is 0 or 1. The XOR accepts exactly
            // one of Property or Field: Property alone passes, while both or neither fail. A Name
            // attribute is then required as well.
            if (propertyCount == 1 ^ fieldCount == 1)
            {
                var nameCount = e.Attributes("Name").Count();
                if(nameCount == 1)
                    return;
            }

            XElement tagWithoutChildren = new XElement(e);
            tagWithoutChildren.RemoveNodes();
            throw new ArgumentException("The Attribute Tag provided is Invalid: " + tagWithoutChildren);
        }

        /// <summary>
        /// Yields in pre-order: the element itself when it is in the Lumos namespace, then every
        /// matching descendant found depth-first. The Stylesheet root is yielded too but matches no
        /// case in CheckTemplate.
        /// </summary>
        private IEnumerable<XElement> getChildNodesInLumosNamespace(XElement root)
        {
            if(root.Name.NamespaceName.Equals(LUMOS_NAMESPACE))
                yield return root;
            foreach (var e in root.Elements().SelectMany(c => getChildNodesInLumosNamespace(c)))
                yield return e;
        }
    }
}
