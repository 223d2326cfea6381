/*
 * Carries a translatable message and the XML nodes where reading or parsing failed, plus a file
 * name and line numbers that can each be set once. Custom serialization keeps the message, line
 * numbers and file name but drops the nodes. ToString appends one path line per node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using org.symefen.lumos.Kernel.Command;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.Exceptions
{
	/// <summary>
	///     This exception gets thrown when an error occurs while reading or parsing an XML-file.
	///     It contains information about where the error occurred (Filename and linenumber).
	/// </summary>
	[Serializable]
	[ValidCommandException]
	public class XmlParseException : LumosException
	{
		#region Variables
		/// <summary>
		/// Nodes are not serialized, so a deserialized instance keeps this empty default array.
		/// </summary>
		[NonSerialized]
		private readonly IEnumerable<XmlNode> _errorNodes = new XmlNode[0];
		private String filename;
		private int[] linenumbers;
		#endregion

		#region Constructor

		public XmlParseException(Translatable message, params XmlNode[] nodes)
			: base(message.ToString())
		{
			ErrorMessage = message;
			_errorNodes = nodes;
		}
		public XmlParseException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			ErrorMessage = (Translatable)info.GetValue("ErrorMessage", typeof(Translatable));
			Linenumbers = (int[])info.GetValue("Linenumbers", typeof(int[]));
			// GetObjectData stores an empty string when no file name was set, so after a round
			// trip Filename is empty rather than null and any later assignment throws.
			Filename = info.GetString("Filename");
		}
		#endregion

		#region Properties
		public IEnumerable<XmlNode> ErrorNodes { get { return _errorNodes.NullToEmpty().NotNull(); } }
		public Translatable ErrorMessage { get; private set; }

		public String Filename
		{
			get
			{
				return filename;
			}
			set
			{
				// Write-once: a second assignment throws even with the same value, while assigning
				// null leaves the property assignable.
				if (filename != null)
					throw new InvalidOperationException("Filename has already been set!");
				filename = value;
			}
		}
		public int[] Linenumbers
		{
			get
			{
				return linenumbers;
			}
			set
			{
				// Same write-once rule as Filename.
				if (linenumbers != null)
					throw new InvalidOperationException("Linenumber has already been set!");
				linenumbers = value;
			}
		}

		#endregion

		#region Methods

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ErrorMessage", ErrorMessage);
			info.AddValue("Linenumbers", Linenumbers);
			info.AddValue("Filename", Filename ?? String.Empty);

			base.GetObjectData(info, context);
		}

		public override String ToString()
		{
			StringBuilder sb = new StringBuilder(base.ToString());
			// A line break and the node paths follow the base text only when at least one node is
			// present.
			if (ErrorNodes.NotEmpty())
			{
				sb.AppendLine();
				sb.Append(ErrorNodes.Select(c => c.GetSelfAndParentsString()).Implode(Environment.NewLine, false));
			}
			return sb.ToString();
		}
		#endregion
	}
}
