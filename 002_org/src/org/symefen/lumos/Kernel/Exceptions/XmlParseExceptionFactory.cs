/*
 * Builds XmlParseException instances for errors found while reading XML nodes, attaching the
 * offending node or nodes. Each method picks a message template by how much is known: whether one
 * or several nodes or attributes are involved, which bounds exist, or how many type or value names
 * were given, and passes the template with its arguments to T._. Overloads taking a single node
 * wrap it in an array and call the array form, and several methods fall back to a simpler one when
 * the extra detail is missing.
 */
using System;
using System.Xml;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Exceptions
{
    public static class XmlParseExceptionFactory
    {
        public static XmlParseException NotUniqueAttribute(string attribute, XmlNode ddfnode)
        {
            return new XmlParseException(T._("Not unique \"{0}\" Attribute in Node \"{1}\"", attribute, ddfnode.Name), ddfnode);
        }

        public static XmlParseException NotUniqueRangeStep(string rangestep, XmlNode ddfnode)
        {
            return new XmlParseException(T._("Not unique \"{0}\" range / step in Node \"{1}\"", rangestep, ddfnode.Name), ddfnode);
        }

		public static XmlParseException MissingAttribute(string attribute, params XmlNode[] ddfnodes)
		{
            // The node name goes into the message only when Exactly(1) holds for ddfnodes; with no
            // nodes or several, the message names just the attribute.
            if(!ddfnodes.Exactly(1))
                return new XmlParseException(T._("Attribute \"{0}\" missing", attribute), ddfnodes);
            else
                return new XmlParseException(T._("Attribute \"{0}\" in Node \"{1}\" missing", attribute, ddfnodes[0].Name), ddfnodes);
		}

		public static XmlParseException InvalidAttribute(string attribute, XmlNode ddfnode)
		{
			return new XmlParseException(T._("Attribute \"{0}\" in Node \"{1}\" is invalid", attribute, ddfnode.Name), ddfnode);
		}

		public static XmlParseException InvalidAttributes(string[] attributes, XmlNode ddfnode)
		{
            // A single attribute reuses the singular message.
            if(attributes.Exactly(1))
                return InvalidAttribute(attributes[0], ddfnode);

			return new XmlParseException(T._("Attributes \"{0}\" in Node \"{1}\" are invalid", attributes.Implode(", "), ddfnode.Name), ddfnode);
		}

        public static XmlParseException InvalidAttributes(string[] attributes, XmlNode[] ddfnodes)
        {
            // One node goes to the single-node overload, which can fall through further to
            // InvalidAttribute.
            if (ddfnodes.Exactly(1))
                return InvalidAttributes(attributes, ddfnodes[0]);

            // With several nodes, this and the following message show only the first node's name,
            // though all nodes are attached.
            if (attributes.Exactly(1))
                return new XmlParseException(T._("Attribute \"{0}\" in Nodes \"{1}\" are invalid", attributes[0], ddfnodes[0].Name), ddfnodes);

            return new XmlParseException(T._("Attributes \"{0}\" in Nodes \"{1}\" are invalid", attributes.Implode(", "), ddfnodes[0].Name), ddfnodes);
        }

		public static XmlParseException InvalidAttribute(string attribute, string value, XmlNode ddfnode)
		{
			return new XmlParseException(T._("Attribute \"{0}\" value \"{1}\" in Node \"{2}\" is invalid", attribute, value, ddfnode.Name), ddfnode);
		}

		public static XmlParseException InvalidAttributeMinMax(string attribute, string value, string min, string max, XmlNode ddfnode)
		{
			// The bounds decide the wording: neither gives the plain invalid message, only max a
			// "smaller" one, only min a "larger" one, both a range; for value "300", min "0" and
			// max "255" the text asks for a value between "0" and "255".
			if(min == null && max == null)
				return InvalidAttribute(attribute, value, ddfnode);

			if (min == null)
				return new XmlParseException(T._("Attribute \"{0}\" value \"{1}\" in Node \"{2}\" is invalid. It has to be smaller then \"{3}\"", attribute, value, ddfnode.Name, max), ddfnode);

			if (max == null)
				return new XmlParseException(T._("Attribute \"{0}\" value \"{1}\" in Node \"{2}\" is invalid. It has to be larger then \"{3}\"", attribute, value, ddfnode.Name, min), ddfnode);

			return new XmlParseException(T._("Attribute \"{0}\" value \"{1}\" in Node \"{2}\" is invalid. It has to be between \"{3}\" and \"{4}\"", attribute, value, ddfnode.Name, min, max), ddfnode);
		}

		public static XmlParseException RangeStepMissing(XmlNode ddfnode, params string[] types)
		{
			return RangeStepMissing(new[] { ddfnode }, types);
		}

        public static XmlParseException RangeStepMissing(XmlNode[] ddfnodes, params string[] types)
		{
		    // Called with no type names, params gives an empty array and this generic message is
		    // used.
		    if (types.Empty())
		        return new XmlParseException(T._("There has to be at least one range / step"), ddfnodes);

		    // One name is quoted, two are joined with "or", and three or more are passed through
		    // Implode and shown inside brackets.
		    switch (types.Length)
		    {
		        case 1:
                    return new XmlParseException(T._("There has to be at least one \"{0}\" range / step", types[0]), ddfnodes);
		        case 2:
                    return new XmlParseException(T._("There has to be at least one \"{0}\" or \"{1}\" range / step", types[0], types[1]), ddfnodes);
		        default:
                    return new XmlParseException(T._("There has to be at least one range / step of types [\"{0}\"]", types.Implode("\", \"")), ddfnodes);
		    }
		}

		public static XmlParseException RangeStepNotAllowed(XmlNode ddfnode, params string[] types)
		{
			return RangeStepNotAllowed(new[] { ddfnode }, types);
		}

        public static XmlParseException RangeStepNotAllowed(XmlNode[] ddfnodes, params string[] types)
        {
            if (types.Empty())
                return new XmlParseException(T._("range / step is not supported here"), ddfnodes);

            switch (types.Length)
            {
                case 1:
                    return new XmlParseException(T._("range / step \"{0}\" is not supported here", types[0]), ddfnodes);
                case 2:
                    return new XmlParseException(T._("range / step \"{0}\" or \"{1}\" is not supported here", types[0], types[1]), ddfnodes);
                default:
                    return new XmlParseException(T._("range / step of types [\"{0}\"] is not supported here", types.Implode("\", \"")), ddfnodes);
            }
        }

        public static XmlParseException InvalidRangeStepMinMax(XmlNode ddfnode, string value, string min, string max)
		{
            // Same choice of bounds as InvalidAttributeMinMax, but the message names the range /
            // step value instead of an attribute and node.
            if (min == null && max == null)
				return InvalidRangeStep(ddfnode, value);

			if (min == null)
                return new XmlParseException(T._("Value \"{0}\" in range / step has to be smaller then \"{1}\"", value, max), ddfnode);

			if (max == null)
                return new XmlParseException(T._("Value \"{0}\" in range / step has to be larger then \"{1}\"", value, min), ddfnode);

			return new XmlParseException(T._("Value \"{0}\" in range / step has to be between \"{1}\" and \"{2}\"", value, min, max), ddfnode);
		}

        public static XmlParseException InvalidRangeStep(XmlNode ddfnode, string value)
        {
            return new XmlParseException(T._("Value \"{0}\" in range / step is invalid", value), ddfnode);
        }

        public static XmlParseException StepWithValueMissing(XmlNode ddfnode, params string[] values)
        {
            return StepWithValueMissing(new[] { ddfnode }, values);
        }

        public static XmlParseException StepWithValueMissing(XmlNode[] ddfnodes, params string[] values)
        {
            // Unlike the other builders, an empty list throws here instead of returning an
            // exception, because every template below reads values[0].
            if (values.Empty()) throw new ArgumentException("values");

            switch (values.Length)
            { 
                case 1:
                    return new XmlParseException(T._("There has to be at least one step with \"{0}\" value", values[0]), ddfnodes);
                case 2:
                    return new XmlParseException(T._("There has to be at least one step with \"{0}\" value and \"{1}\" value", values[0], values[1]), ddfnodes);
                default:
                    return new XmlParseException(T._("There has to be at least one step for each value [\"{0}\"]", values.Implode("\", \"")), ddfnodes);
            }
        }

		public static XmlParseException NodeAlreadyDefined(string name, XmlNode node)
		{
            // Only the name goes into the text; the node is attached but its name is not shown.
            return new XmlParseException(T._("\"{0}\" has already been defined", name), node);
		}

		public static XmlParseException NodeNotDefined(string name, XmlNode node)
		{
			return new XmlParseException(T._("\"{0}\" not defined in Node \"{1}\"", name, node.Name), node);
		}

        public static XmlParseException NotAllNodesDefined(string nodesNames, XmlNode node)
        {
            return new XmlParseException(T._("Not all required \"{0}\" Nodes defined in Node \"{1}\"", nodesNames, node.Name), node);
        }
    }
}
