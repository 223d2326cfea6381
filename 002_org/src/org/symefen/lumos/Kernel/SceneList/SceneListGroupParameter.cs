/*
 * Defines parameter descriptors for scene list groups: display names and option keys for start,
 * stop and intelligent-selection behaviour, plus constructors that all end in the GenericParameter
 * base constructor. A nested settings value round-trips through a single text form. That text,
 * such as "NUMBER: 3 - 7", is produced by ToString, parsed back by FromString and stored in XML as
 * one Value attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.Main;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;

namespace org.symefen.lumos.Kernel.SceneList
{
	[Serializable]
	public class SceneListGroupParameter : GenericParameter
	{
		public static readonly String MASTER_START_SCENELIST = DummyT._("Master Start Cuelist");
		public const String SCENELIST_NUMBER = "Number";

		public static readonly String MASTER_STOP_SCENELIST = DummyT._("Master Stop Cuelist");
		public const String SCENELIST_START_BEHAVIOUR = "SceneListStartBehaviour";
		/// <summary>
		/// Option keys are the parameter key, "#", and the option name, giving for example
		/// "SceneListStartBehaviour#None".
		/// </summary>
		public const String SCENELIST_START_BEHAVIOUR_NONE = SCENELIST_START_BEHAVIOUR + "#None";
		public const String SCENELIST_START_BEHAVIOUR_SINGLE_LIST_RUNNING = SCENELIST_START_BEHAVIOUR + "#SingleListRunning";
		public const String SCENELIST_START_BEHAVIOUR_ONE_STARTS_ALL = SCENELIST_START_BEHAVIOUR + "#OneStartsAll";
		public const String SCENELIST_STOP_BEHAVIOUR = "SceneListStopBehaviour";
		public const String SCENELIST_STOP_BEHAVIOUR_NONE = SCENELIST_STOP_BEHAVIOUR + "#None";
		public const String SCENELIST_STOP_BEHAVIOUR_ONE_ENDS_ALL = SCENELIST_STOP_BEHAVIOUR + "#OneEndsAll";

		public static readonly String INTELLIGENT_SETTINGS = DummyT._("Intelligent Settings");
		public const String SCENELIST_INTELLIGENT_SETTING = "Intelligent selection";
		public const String SCENELIST_INTELLIGENT_SETTING_NONE = SCENELIST_INTELLIGENT_SETTING + "#None";
		public const String SCENELIST_INTELLIGENT_SETTING_NUMBER = SCENELIST_INTELLIGENT_SETTING + "#Number";
		public const String SCENELIST_INTELLIGENT_SETTING_NAME = SCENELIST_INTELLIGENT_SETTING + "#Name";
		public const String SCENELIST_INTELLIGENT_SETTING_PROPERTYS = SCENELIST_INTELLIGENT_SETTING + "#Propertys";

		public SceneListGroupParameter(string name, Type paraType)
			: this(name, paraType, EGenericParameterOptions.DEFAULT)
		{
		}

		/// <summary>
		/// Overloads taking displayName set DisplayName, and Category where given, after the base
		/// constructor has run; the others leave both as the base set them.
		/// </summary>
		public SceneListGroupParameter(string name, Type paraType, string displayName, ParameterCategory cat)
			: this(name, paraType, EGenericParameterOptions.DEFAULT)
		{
			DisplayName = displayName;
			Category = cat;
		}

		public SceneListGroupParameter(string name, Type paraType, string displayName, object[] enumValues)
			: this(name, paraType, EGenericParameterOptions.DEFAULT, enumValues)
		{
			DisplayName = displayName;
		}

		public SceneListGroupParameter(string name, Type paraType, EGenericParameterOptions options)
			: this(name, paraType, options, null)
		{
		}

		public SceneListGroupParameter(string name, Type paraType, EGenericParameterOptions options, object[] enumValues)
			: base(name, paraType, options, enumValues)
		{
		}

		/// <summary>
		/// Type selects which other fields carry meaning: Text for NAME, Min and Max for NUMBER,
		/// Propertys for PROPETRTYS, and none for NONE.
		/// </summary>
		[Serializable]
		public class ScenelistGroupIntelligentSettings : IXmlSerializable
		{
			public ESceneListIntelligent Type { get; private set; }
			public String Text { get; private set; }
			public UInt32 Min { get; private set; }
			public UInt32 Max { get; private set; }
			public EPropertyType[] Propertys { get; private set; } = new EPropertyType[0];
			private IXmlSerializable xmlSerializableImplementation;

			public ScenelistGroupIntelligentSettings()
			{
				Type = ESceneListIntelligent.NONE;
			}

			public ScenelistGroupIntelligentSettings(string text)
			{
				Type = ESceneListIntelligent.NAME;
				Text = text;
			}

			public ScenelistGroupIntelligentSettings(uint min, uint max)
			{
				Type = ESceneListIntelligent.NUMBER;
				Min = min;
				Max = max;
			}

			public ScenelistGroupIntelligentSettings(params EPropertyType[] propertys)
			{
				Type = ESceneListIntelligent.PROPETRTYS;
				Propertys = LumosTools.NullToEmpty(propertys).ToArray();
			}

			/// <summary>
			/// Copies every field from other, so ReadXml can fill the instance that the XML
			/// serializer created with the parameterless constructor. Propertys is copied into a
			/// new array rather than shared.
			/// </summary>
			private void Override(ScenelistGroupIntelligentSettings other)
			{
				Type = other.Type;
				Text = other.Text;
				Min = other.Min;
				Max = other.Max;
				Propertys = LumosTools.NullToEmpty(other.Propertys).ToArray();
			}

			/// <summary>
			/// The prefix is matched against the enum names, and text without a known prefix yields
			/// NONE. A null str throws on StartsWith.
			/// </summary>
			public static ScenelistGroupIntelligentSettings FromString(string str)
			{
				if (str.StartsWith(ESceneListIntelligent.NAME.ToString()))
					return new ScenelistGroupIntelligentSettings(str.Replace(ESceneListIntelligent.NAME + ": ", ""));
				if (str.StartsWith(ESceneListIntelligent.NUMBER.ToString()))
				{
					uint min = 0, max = 0;
					// For example, "NUMBER: 3 - 7" becomes "3 - 7", then "3-7", and splits into
					// min 3 and max 7. Text without a dash makes strs[1] throw
					// IndexOutOfRangeException.
					str = str.Replace(ESceneListIntelligent.NUMBER + ": ", "");
					str = str.Replace(" - ", "-");
					var strs = str.Split('-');
					LumosTools.TryConvertToUInt32(strs[0], out min);
					LumosTools.TryConvertToUInt32(strs[1], out max);
					return new ScenelistGroupIntelligentSettings(min, max);
				}
				if (str.StartsWith(ESceneListIntelligent.PROPETRTYS.ToString()))
				{
					var a = new List<EPropertyType>();
					str = str.Replace(ESceneListIntelligent.PROPETRTYS + ": ", "");
					str = str.Replace("; ", ";");
					// Each name between semicolons must be an EPropertyType member, or Enum.Parse
					// throws ArgumentException.
					var proptags = str.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					foreach (var proptag in proptags)
						a.Add((EPropertyType) Enum.Parse(typeof (EPropertyType), proptag));

					return new ScenelistGroupIntelligentSettings(a.ToArray());
				}
				return new ScenelistGroupIntelligentSettings();
			}

			public override string ToString()
			{
				switch (Type)
				{
					case ESceneListIntelligent.NONE:
						return Type.ToString();
					case ESceneListIntelligent.NAME:
						return String.Format("{0}: {1}", Type, Text);
					case ESceneListIntelligent.NUMBER:
						return String.Format("{0}: {1} - {2}", Type, Min, Max);
					// Writes the form FromString expects, with "; " between names, for example
					// "PROPETRTYS: X; Y" for two properties X and Y.
					case ESceneListIntelligent.PROPETRTYS:
						var a = new StringBuilder();
						a.Append(Type + ": ");
						bool first = true;
						foreach (var i in Propertys)
						{
							if (!first) a.Append("; ");
							else first = false;
							a.Append(i.ToString());
						}
						return a.ToString();
				}
				return base.ToString();
			}
			XmlSchema IXmlSerializable.GetSchema()
			{
				return null;
			}

			void IXmlSerializable.ReadXml(XmlReader reader)
			{
				reader.MoveToContent();

				// The Value attribute is read before ReadStartElement because attributes are only
				// reachable while the reader sits on the start element. An empty element has no
				// end tag, so ReadEndElement runs only for a non-empty one.
				Override(FromString(reader.GetAttribute("Value")));

				bool isEmptyElement = reader.IsEmptyElement;
				reader.ReadStartElement();

				if (!isEmptyElement)
				{
					reader.ReadEndElement();
				}
			}

			void IXmlSerializable.WriteXml(XmlWriter writer)
			{
				// Writes only the Value attribute; the enclosing element is written by the
				// serializer.
				writer.WriteAttributeString("Value", ToString());
			}
		}
	}
}
