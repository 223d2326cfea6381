/*
 * Converts a fixed set of drawing, DMX, scene, matrix, patching, timecode and project value types
 * to and from ManagedTreeItem trees and back. serialize picks a private writer by runtime type,
 * and each writer builds an item named "Serialized" plus the type name, holding named values and,
 * for matrices, patchings and radixes, child items. deserialize switches on that item name to the
 * matching reader, so a writer's item name and its case label must stay identical. Readers throw
 * ItemLoadException for missing required keys and fall back to defaults for optional ones. Objects
 * implementing IResourceSerializerSupport get BeforeSerialization before writing and
 * AfterDeserialization after reading.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DMXLIB;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Project;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.Scene;
using org.symefen.lumos.Kernel.TimeCode;

namespace org.symefen.lumos.Kernel.Resource.Serializer {
	/// <summary>
	///     Standard Serializer for Basic and Lumos Types
	/// </summary>
	public sealed class LumosTypeSerializer : IResourceSerializer {
		/// <summary>
		/// Shared by all instances; only the DMX address reader writes to it, when the address
		/// value is missing.
		/// </summary>
		private static readonly ILumosLog log = LumosLogger.getInstance(typeof(LumosTypeSerializer));

		/// <summary>
		/// Fixed name identifying this serializer; the same literal is passed as the source of
		/// IOError entries and appears in the Throw messages.
		/// </summary>
		public string SerializerName {
			get { return "LumosTypeSerializer"; }
		}

		/// <summary>
		/// Builds a new read-only list on every access; each type here must have a matching branch
		/// in serialize and a matching case in deserialize, or it will be advertised but rejected
		/// with an exception.
		/// </summary>
		public ReadOnlyCollection<Type> SerializableTypes {
			get {
				List<Type> types = new List<Type>();
				types.Add(typeof(Color));
				types.Add(typeof(Point));
				types.Add(typeof(Size));
				types.Add(typeof(Rectangle));
				types.Add(typeof(DMXAddress));
				types.Add(typeof(SceneNumber));
				types.Add(typeof(PropertyType.Matrix));
				types.Add(typeof(Type));
				types.Add(typeof(MatrixPatching));
				types.Add(typeof(MatrixPatch));
				types.Add(typeof(DevicePatching));
				types.Add(typeof(ObjectContainerWrapper));
				types.Add(typeof(IDWrapper));
				types.Add(typeof(TimeCode.Timecode));
				types.Add(typeof(LumosBoolean));
				types.Add(typeof(DeviceColor));
				types.Add(typeof(ProjectToDo));
				types.Add(typeof(PropertyType.Radix));
				types.Add(typeof(PropertyType.Blades));
				return types.AsReadOnly();
			}
		}

		/// <summary>
		/// Null is rejected before any hook runs; otherwise the runtime type is tested in the same
		/// order as SerializableTypes and the first match decides the writer.
		/// </summary>
		public ManagedTreeItem serialize(object o) {
			if (o == null) {
				throw new ArgumentNullException("o", "Can't Serialize a Null Value!");
			}
			// The hook runs before the type checks, so an object of an unsupported type still gets
			// BeforeSerialization called before the InvalidOperationException.
			if (o is IResourceSerializerSupport) ((IResourceSerializerSupport)o).BeforeSerialization();

			if (o is Color) {
				return serializeColor((Color)o);
			} else if (o is Point) {
				return serializePoint((Point)o);
			} else if (o is Size) {
				return serializeSize((Size)o);
			} else if (o is Rectangle) {
				return serializeRectangle((Rectangle)o);
			} else if (o is DMXAddress) {
				return serializeDMXAddress((DMXAddress)o);
			} else if (o is SceneNumber) {
				return serializeSceneNumber((SceneNumber)o);
			} else if (o is PropertyType.Matrix) {
				return serializeMatrix((PropertyType.Matrix)o);
			} else if (o is Type) {
				return serializeType((Type)o);
			} else if (o is MatrixPatching) {
				return serializeMatrixPatching((MatrixPatching)o);
			} else if (o is MatrixPatch) {
				return serializeMatrixPatch((MatrixPatch)o);
			} else if (o is DevicePatching) {
				return serializeDevicePatching((DevicePatching)o);
			} else if (o is ObjectContainerWrapper) {
				return serializeObjectContainerWrapper((ObjectContainerWrapper)o);
			} else if (o is IDWrapper) {
				return serializeIDWrapper((IDWrapper)o);
			} else if (o is TimeCode.Timecode) {
				return serializeTimecode((TimeCode.Timecode)o);
			} else if (o is LumosBoolean) {
				return serializeLumosBoolean((LumosBoolean)o);
			} else if (o is DeviceColor) {
				return serializeDeviceColor((DeviceColor)o);
			} else if (o is ProjectToDo) {
				return serializeProjectToDo((ProjectToDo)o);
			} else if (o is PropertyType.Radix) {
				return serializeRadix((PropertyType.Radix)o);
			} else if (o is PropertyType.Blades) {
				return serializeBlades((PropertyType.Blades)o);
			} else {
				throw new InvalidOperationException("Unable to serialize this Type: " + o.GetType());
			}
		}

		/// <summary>
		/// The errors list collects non-fatal problems; only the DMX address reader adds to it,
		/// while every other reader signals problems by throwing ItemLoadException.
		/// </summary>
		public object deserialize(ManagedTreeItem item, List<IOError> errors) {
			if (item == null) {
				throw new ArgumentNullException("item", "Can't Deserialize a Null Item!");
			}
			if (errors == null) {
				throw new ArgumentNullException("errors");
			}
			object result;
			// The item name written by each serializeX method selects the reader; any other name
			// means the tree came from a different serializer.
			switch (item.Name) {
				case "SerializedColor":
					result = deserializeColor(item);
					break;
				case "SerializedPoint":
					result = deserializePoint(item);
					break;
				case "SerializedSize":
					result = deserializeSize(item);
					break;
				case "SerializedRectangle":
					result = deserializeRectangle(item);
					break;
				case "SerializedDMXAddress":
					result = deserializeDMXAddress(item, errors);
					break;
				case "SerializedSceneNumber":
					result = deserializeSceneNumber(item);
					break;
				case "SerializedMatrix":
					result = deserializeMatrix(item);
					break;
				case "SerializedType":
					result = deserializeType(item);
					break;
				case "SerializedMatrixPatching":
					result = deserializeMatrixPatching(item);
					break;
				case "SerializedMatrixPatch":
					result = deserializeMatrixPatch(item);
					break;
				case "SerializedDevicePatching":
					result = deserializeDevicePatching(item);
					break;
				case "SerializedObjectContainerWrapper":
					result = deserializeObjectContainerWrapper(item);
					break;
				case "SerializedIDWrapper":
					result = deserializeIDWrapper(item);
					break;
				case "SerializedTimecode":
					result = deserializeTimecode(item);
					break;
				case "SerializedLumosBoolean":
					result = deserializeLumosBoolean(item);
					break;
				case "SerializedDeviceColor":
					result = deserializeDeviceColor(item);
					break;
				case "SerializedProjectToDo":
					result = deserializeProjectToDo(item);
					break;
				case "SerializedRadix":
					result = deserializeRadix(item);
					break;
				case "SerializedBlades":
					result = deserializeBlades(item);
					break;
				default:
					throw new ItemLoadException(Translatable._("Can't deserialize this Tree, it wasn't created by this Serializer"));
			}
			// The hook runs only after a reader returned successfully, so a reader that throws
			// never reaches AfterDeserialization.
			if (result is IResourceSerializerSupport) ((IResourceSerializerSupport) result).AfterDeserialization();
			return result;
		}

		private ManagedTreeItem serializeColor(Color c) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedColor");
			// The whole colour, alpha included, is packed into one ARGB int, and FromArgb in
			// deserializeColor unpacks it.
			item.setValue("Value", c.ToArgb());
			return item;
		}

		private Color deserializeColor(ManagedTreeItem item) {
			if (!item.hasValue<int>("Value")) throw Throw("Value", "Color");
			return Color.FromArgb(item.getValue<int>("Value"));
		}

		private ManagedTreeItem serializePoint(Point p) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedPoint");
			item.setValue("X", p.X);
			item.setValue("Y", p.Y);
			return item;
		}

		private Point deserializePoint(ManagedTreeItem item) {
			if (!item.hasValue<int>("X")) throw Throw("X", "Point");
			if (!item.hasValue<int>("Y")) throw Throw("Y", "Point");
			return new Point(item.getValue<int>("X"), item.getValue<int>("Y"));
		}

		private ManagedTreeItem serializeSize(Size size) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedSize");
			item.setValue("Width", size.Width);
			item.setValue("Height", size.Height);
			return item;
		}

		private object deserializeSize(ManagedTreeItem item) {
			if (!item.hasValue<int>("Width")) throw Throw("Width", "Size");
			if (!item.hasValue<int>("Height")) throw Throw("Height", "Size");
			return new Size(item.getValue<int>("Width"), item.getValue<int>("Height"));
		}

		private ManagedTreeItem serializeRectangle(Rectangle rectangle) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedRectangle");
			// Location and Size are stored as nested Point and Size values rather than four ints,
			// and deserializeRectangle checks for exactly those types.
			item.setValue("Location", rectangle.Location);
			item.setValue("Size", rectangle.Size);
			return item;
		}

		private object deserializeRectangle(ManagedTreeItem item) {
			if (!item.hasValue<Point>("Location")) throw Throw("Location", "Rectangle");
			if (!item.hasValue<Size>("Size")) throw Throw("Size", "Rectangle");
			return new Rectangle(item.getValue<Point>("Location"), item.getValue<Size>("Size"));
		}

		private ManagedTreeItem serializeDMXAddress(DMXAddress dmxAddress) {
			var item = new ManagedTreeItem("SerializedDMXAddress");
			// The address is stored in its string form through the type's explicit string
			// conversion, and deserializeDMXAddress casts it back.
			item.setValue("Value", (string) dmxAddress);
			return item;
		}

		private object deserializeDMXAddress(ManagedTreeItem item, List<IOError> errors) {
			// val stays null when the key is absent, so the IsNullOrEmpty check below handles both
			// a missing and an empty stored string.
			string val = item.hasValue<string>("Value") ? item.getValue<string>("Value") : null;
			// A missing value is only a warning: one IOError is added and the log entry written,
			// and loading continues with an empty address.
			if (!item.hasValue<string>("Value")) {
				errors.Add(new IOError(EErrorType.WARNING, Translatable._("Unable to load a dmx address. Setting an empty address."),
				                       "LumosTypeSerializer"));
				log.Error("Unable to find Value for DMXAddress deserialization in LumosTypeSerializer! Setting DMXAddress to empty");
			}
			if (string.IsNullOrEmpty(val)) {
				// default(DMXAddress) is returned for null or empty text, so the string-to-address
				// cast only ever sees non-empty input.
				return default(DMXAddress);
			}
			return (DMXAddress) val;
		}

		private ManagedTreeItem serializeSceneNumber(SceneNumber sceneNumber) {
			var item = new ManagedTreeItem("SerializedSceneNumber");
			item.setValue("Value", (string) sceneNumber);
			return item;
		}

		private object deserializeSceneNumber(ManagedTreeItem item) {
			if (!item.hasValue<string>("Value")) throw Throw("Value", "SceneNumber");
			string str = item.getValue<string>("Value");
			// The string is checked with SceneNumber.Valid before the cast, so malformed text
			// becomes an ItemLoadException that names the bad value.
			if (!SceneNumber.Valid(str)) throw new ItemLoadException(Translatable._("Can not load malformed SceneNumber: {0}", str));
			return (SceneNumber) str;
		}

		private ManagedTreeItem serializeMatrix(PropertyType.Matrix matrix) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedMatrix");
			// Rows and Columns are stored so the reader can size its array before reading cells;
			// for a 2x3 matrix this writes two Row children, each holding Color_0 to Color_2.
			item.setValue("Rows", matrix.Rows);
			item.setValue("Columns", matrix.Columns);
			item.setValue("Empty", matrix.Empty);
			foreach (IEnumerable<Color> row in matrix.Colors) {
				ManagedTreeItem rowItem = new ManagedTreeItem("Row");
				int col = 0;
				foreach (Color cell in row) {
					// Cell keys are numbered from zero within each row, and the reader stops at
					// the first missing index.
					rowItem.setValue("Color_" + (col++), cell);
				}
				item.AddChild(rowItem);
			}
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeMatrix(ManagedTreeItem item) {
			if (!item.hasValue<int>("Rows")) throw Throw("Rows", "Matrix");
			if (!item.hasValue<int>("Columns")) throw Throw("Columns", "Matrix");
			// The array gets the stored dimensions; Row children fill it in order, and any cell
			// with no stored key keeps the default Color.
			Color[,] content = new Color[item.getValue<int>("Rows"), item.getValue<int>("Columns")];
			int i = 0;
			foreach (ManagedTreeItem row in item.GetChildren("Row")) {
				for (int j = 0; row.hasValue<Color>("Color_" + j); j++) content[i, j] = row.getValue<Color>("Color_" + j);
				i++;
			}
			var res = PropertyType.Matrix.FromColors(content);
			// Empty is optional on read and falls back to false when absent.
			res.Empty = item.getValueOrDefault("Empty", false);
			return res;
		}

		private ManagedTreeItem serializeType(Type type) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedType");
			// The assembly-qualified name lets Type.GetType resolve the type from any loaded
			// assembly, not just the calling one.
			item.setValue("Value", type.AssemblyQualifiedName);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeType(ManagedTreeItem item) {
			if (!item.hasValue<string>("Value")) throw Throw("Value", "Type");
			string type = item.getValue<string>("Value");
			Type t = null;
			try {
				// With throwOnError set, Type.GetType throws for a name it cannot resolve, so the
				// catch covers every failed lookup.
				t = Type.GetType(type, true);
			}
			catch (Exception) {
				// The original exception is dropped; only the unresolved name appears in the
				// message.
				throw new ItemLoadException(Translatable._("Unable to get deserialized Type for {0}", type));
			}
			return t;
		}

		private ManagedTreeItem serializeMatrixPatching(MatrixPatching patching) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedMatrixPatching");
			// Only the grid size and the individual MatrixPatch values are stored; each patch is
			// itself written through the MatrixPatch branch of this serializer.
			item.setValue("Columns", patching.Columns);
			item.setValue("Rows", patching.Rows);
			foreach (MatrixPatch patch in patching.AllPatches) {
				var patchItem = new ManagedTreeItem("Patch");
				patchItem.setValue("Value", patch);
				item.AddChild(patchItem);
			}
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeMatrixPatching(ManagedTreeItem item) {
			if (!item.hasValue<int>("Columns")) throw Throw("Columns", "MatrixPatching");
			if (!item.hasValue<int>("Rows")) throw Throw("Rows", "MatrixPatching");
			// The constructor takes rows before columns, the reverse of the write order, which is
			// harmless because values are looked up by key.
			MatrixPatching result = new MatrixPatching(item.getValue<int>("Rows"), item.getValue<int>("Columns"));
			// Patch children with no MatrixPatch value are skipped silently instead of failing the
			// whole patching.
			foreach (var patch in item.GetChildren("Patch").Where(c => c.hasValue<MatrixPatch>("Value"))) result.AddPatch(patch.getValue<MatrixPatch>("Value"), true);
		    return result;
		}

		private ManagedTreeItem serializeMatrixPatch(MatrixPatch matrixPatch) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedMatrixPatch");
			item.setValue("DeviceID", matrixPatch.DeviceID);
			item.setValue("Region", matrixPatch.Region);
			// Type is the EPatchType enum, read back with hasValue<EPatchType> in
			// deserializeMatrixPatch.
			item.setValue("Type", matrixPatch.Type);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeMatrixPatch(ManagedTreeItem item) {
			if (!item.hasValue<string>("DeviceID")) throw Throw("DeviceID", "MatrixPatch");
			if (!item.hasValue<Rectangle>("Region")) throw Throw("Region", "MatrixPatch");
			if (!item.hasValue<EPatchType>("Type")) throw Throw("Type", "MatrixPatch");
			// The constructor takes the region first and the device ID second, unlike the order
			// the values are written in.
			return new MatrixPatch(item.getValue<Rectangle>("Region"), item.getValue<string>("DeviceID"), item.getValue<EPatchType>("Type"));
		}

		private ManagedTreeItem serializeDevicePatching(DevicePatching patching) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedDevicePatching");
			int i = 0;
			foreach (string str in patching.AllPatches) {
				// Patches are flattened to Patch_0, Patch_1 and so on as plain values on the item,
				// not as child items.
				item.setValue("Patch_" + i, str);
			    i++;
			}
			return item;
		}

		private object deserializeDevicePatching(ManagedTreeItem item) {
			DevicePatching result = new DevicePatching();
			int i = 0;
			// Reading stops at the first index with no value, so stored keys Patch_0, Patch_1 and
			// Patch_3 give two patches and Patch_3 is ignored.
			while (item.hasValue<string>("Patch_" + i)) { result.AddPatch(item.getValue<string>("Patch_" + i)); i++; }
		    return result;
		}

		private ManagedTreeItem serializeObjectContainerWrapper(ObjectContainerWrapper w) {
			var item = new ManagedTreeItem("SerializedObjectContainerWrapper");
			item.setValue("ID", w.ID);
			item.setValue("Text", w.Member.Text);
			// The tag is written with the generic type object so any tag value, including null, is
			// stored under the same key.
			item.setValue<object>("Tag", w.Member.Tag);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeObjectContainerWrapper(ManagedTreeItem item) {
			if (!item.hasValue<string>("ID")) throw Throw("ID", "ObjectContainerWrapper");
			if (!item.hasValue<string>("Text")) throw Throw("Text", "ObjectContainerWrapper");
			// The tag is located in the raw attribute list instead of with hasValue, because its
			// type is unknown and a stored null must still count as present.
			Pair<string, object> tag = item.Attributes.FirstOrDefault(c => c.Left.Equals("Tag"));
			// A null pair means the Tag key was never written; a pair whose value is null is
			// accepted and passed on as a null tag.
			if (tag == null) throw Throw("Tag", "ObjectContainerWrapper");
			ObjectContainer o = new ObjectContainer(item.getValue<string>("Text"), tag.Right);
			return new ObjectContainerWrapper(item.getValue<string>("ID"), o);
		}

		private ManagedTreeItem serializeIDWrapper(IDWrapper id) {
			var item = new ManagedTreeItem("SerializedIDWrapper");
			item.setValue("ID", id.ID);
			item.setValue("Name", id.Name);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeIDWrapper(ManagedTreeItem item) {
			if (!item.hasValue<string>("ID")) throw Throw("ID", "IDWrapper");
			if (!item.hasValue<string>("Name")) throw Throw("Name", "IDWrapper");
			return new IDWrapper(item.getValue<string>("ID"), item.getValue<string>("Name"));
		}

		private ManagedTreeItem serializeTimecode(TimeCode.Timecode tc) {
			var item = new ManagedTreeItem("SerializedTimecode");
			item.setValue("Hour", tc.Hour);
			item.setValue("Minute", tc.Minute);
			item.setValue("Second", tc.Second);
			item.setValue("Frame", tc.Frame);
			// Format is an ETimecodeFormat and Backward a bool; the reader requires every one of
			// the six values and reads the four numeric parts as bytes.
			item.setValue("Format", tc.Format);
			item.setValue("Backward", tc.Backward);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeTimecode(ManagedTreeItem item) {
			if (!item.hasValue<byte>("Hour")) throw Throw("Hour", "Timecode");
			if (!item.hasValue<byte>("Minute")) throw Throw("Minute", "Timecode");
			if (!item.hasValue<byte>("Second")) throw Throw("Second", "Timecode");
			if (!item.hasValue<byte>("Frame")) throw Throw("Frame", "Timecode");
			if (!item.hasValue<ETimecodeFormat>("Format")) throw Throw("Format", "Timecode");
			if (!item.hasValue<bool>("Backward")) throw Throw("Backward", "Timecode");
			// Arguments follow the constructor order hour, minute, second, frame, format,
			// backward.
			return new TimeCode.Timecode(item.getValue<byte>("Hour"), item.getValue<byte>("Minute"), item.getValue<byte>("Second"), item.getValue<byte>("Frame"), item.getValue<ETimecodeFormat>("Format"), item.getValue<bool>("Backward"));
		}

		private ManagedTreeItem serializeLumosBoolean(LumosBoolean b) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedLumosBoolean");
			item.setValue("Value", b.Value);
			item.setValue("TrueText", b.TrueText);
			item.setValue("FalseText", b.FalseText);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeLumosBoolean(ManagedTreeItem item) {
			if (!item.hasValue<bool>("Value")) throw Throw("Value", "LumosBoolean");
			// Both label texts are optional; missing keys give null here.
			string trueText = item.getValueOrDefault<string>("TrueText", null), falseText = item.getValueOrDefault<string>("FalseText", null);
			// If either label is missing or empty, both are dropped and the single-argument
			// constructor is used, so a lone custom label is not kept.
			if (string.IsNullOrEmpty(trueText) || string.IsNullOrEmpty(falseText))
				return new LumosBoolean(item.getValue<bool>("Value"));
			return new LumosBoolean(item.getValue<bool>("Value"), trueText, falseText);
		}

		private ManagedTreeItem serializeDeviceColor(DeviceColor deviceColor) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedDeviceColor");
			item.setValue("Color", deviceColor.Color);
			// Vendor and Number are written only when non-empty, so absent keys on read mean null
			// or empty on write.
			if (!string.IsNullOrEmpty(deviceColor.Vendor)) item.setValue<string>("Vendor", deviceColor.Vendor);
			// The Number property is stored under the key Name, and deserializeDeviceColor reads
			// it from that key.
			if (!string.IsNullOrEmpty(deviceColor.Number)) item.setValue<string>("Name", deviceColor.Number);
			return item;
		}

		/// <exception cref="ItemLoadException" />
		private object deserializeDeviceColor(ManagedTreeItem item) {
			if (!item.hasValue<Color>("Color")) throw Throw("Color", "DeviceColor");
			Color c = item.getValue<Color>("Color");
			string vendor = item.getValueOrDefault<string>("Vendor", null);
			string name = item.getValueOrDefault<string>("Name", null);
			return new DeviceColor(c, vendor, name);
		}

		private ManagedTreeItem serializeProjectToDo(ProjectToDo todo) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedProjectToDo");
			// Empty strings are not written at all, so on read those fields keep whatever the
			// ProjectToDo constructor sets.
			if (!string.IsNullOrEmpty(todo.Category))
				item.setValue<string>("Category", todo.Category);
			if (!string.IsNullOrEmpty(todo.Name))
				item.setValue<string>("Name", todo.Name);
			if (!string.IsNullOrEmpty(todo.Text))
				item.setValue<string>("Text", todo.Text);
			item.setValue<int>("Priority", todo.Priority);
			item.setValue<bool>("Done", todo.Done);
			return item;
		}

		/// <summary>
		/// Every field is optional here, so an item with no values gives a ProjectToDo with
		/// constructor defaults and no exception.
		/// </summary>
		private object deserializeProjectToDo(ManagedTreeItem item) {
			ProjectToDo result = new ProjectToDo();
			if (item.hasValue<string>("Category"))
				result.Category = item.getValue<string>("Category");
			if (item.hasValue<string>("Name"))
				result.Name = item.getValue<string>("Name");
			if (item.hasValue<string>("Text"))
				result.Text = item.getValue<string>("Text");
			if (item.hasValue<int>("Priority"))
				result.Priority = item.getValue<int>("Priority");
			if (item.hasValue<bool>("Done"))
				result.Done = item.getValue<bool>("Done");
			return result;
		}

		private ManagedTreeItem serializeRadix(PropertyType.Radix radix) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedRadix");
			item.setValue("Empty", radix.Empty);
			item.setValue("Shape", radix.Shape);
			// Offsets are paired with rings by position; ElementAtOrDefault writes 0 for any ring
			// past the end of the offset sequence, so three rings with two offsets give 0 for the
			// third.
			var offsets = radix.AngleOffsets;
		    int counter = 0;
			foreach (IEnumerable<Color> ring in radix.Colors) {
				ManagedTreeItem ringItem = new ManagedTreeItem("Ring");
				ringItem.setValue("AngleOffset", offsets.ElementAtOrDefault(counter));
				int col = 0;
				foreach (Color cell in ring) {
					ringItem.setValue("Color_" + (col++), cell);
				}
				item.AddChild(ringItem);
			    counter++;
			}
			return item;
		}

		private PropertyType.Radix deserializeRadix(ManagedTreeItem item) {
			List<Color[]> rings = new List<Color[]>();
			List<double> angleOffsets = new List<double>();
			// Rings may hold different numbers of colours, so each is collected into its own
			// array, read from Color_0 until the first missing index.
			foreach (ManagedTreeItem ringItem in item.GetChildren("Ring")) {
				List<Color> ring = new List<Color>();
			    for (int j = 0; ringItem.hasValue<Color>("Color_" + j); j++)
			        ring.Add(ringItem.getValue<Color>("Color_" + j));
				rings.Add(ring.ToArray());
				// Check for AngleOffsets
				double angleOffset = ringItem.getValueOrDefault("AngleOffset", 0d);
				angleOffsets.Add(angleOffset);

			}
			// Empty and Shape are applied after FromColors, defaulting to false and
			// ERadixShape.Round when the keys are absent.
			var res = PropertyType.Radix.FromColors(rings.ToArray());
			res.Empty = item.getValueOrDefault("Empty", false);
			res.Shape = item.getValueOrDefault("Shape", ERadixShape.Round);
			// AngleOffsets is assigned last, after FromColors has built the radix from the ring
			// arrays.
			res.AngleOffsets = angleOffsets.ToArray();
			return res;
		}

		private ManagedTreeItem serializeBlades(Blades b) {
			ManagedTreeItem item = new ManagedTreeItem("SerializedBlades");
			int i = 0;
			// Each blade in enumeration order gives one BladeTrust_i and one BladeAngle_i value,
			// numbered from zero.
			foreach (Blade blade in b) {
				item.setValue("BladeTrust_" + i, blade.Trust);
				item.setValue("BladeAngle_" + i, blade.Angle);
			    i++;
			}
			return item;
		}

		private Blades deserializeBlades(ManagedTreeItem item) {
			Blades blades = new Blades();
			// Exactly four blades are read by index from the new Blades object, and each is
			// updated in place; a missing trust or angle key sets that value to 0.
			for (int i = 0; i < 4; i++) {
				Blade blade = blades[i];
				blade.SetTrustAngle(item.getValueOrDefault("BladeTrust_" + i, 0d), item.getValueOrDefault("BladeAngle_" + i, 0d));
			}
			return blades;
		}

		/// <summary>
		/// Returns the exception rather than throwing it, so callers write throw Throw(...) and the
		/// compiler sees that the branch ends there.
		/// </summary>
		private static ItemLoadException Throw(string missingAttribute, string whatToDeserialize) {
			return new ItemLoadException(Translatable._("Unable to find {0} for {1} deserialization in {2}", missingAttribute, whatToDeserialize, "LumosTypeSerializer"));
		}
	}
}
