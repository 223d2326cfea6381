/*
 * Covers a set of GUI helpers. These are the merging of configuration parameters across a
 * selection, the splitting of a programmer filter by its destination sources, and command-line
 * actions. They also include the project explorer tree, with moving, sorting, saving and restoring
 * of nodes, and property-grid value types that must survive conversions and both binary and XML
 * serialization. Small private stubs stand in for a configurable object and for an explorer branch
 * and node, and two helpers round-trip values through a BinaryFormatter or an XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Lumos.GUI.GuiActions;
using LumosLIB.GUI.Facade;
using LumosLIB.GUI.Windows.Programmer;
using LumosLIB.GUI.Windows.ProjectExplorer;
using LumosLIB.GUI.Windows.PropertyGrid;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.SceneList;
using Xunit;

namespace Kernel.Tests.Show
{
    public class GuiHelperTests
    {
        private class Configurable : IConfigurable
        {
            public IEnumerable<GenericParameter> ConfigParameters { get; set; }
        }

        /// <summary>
        /// Every test parameter is a double; only the name and the options vary.
        /// </summary>
        private static GenericParameter Para(string name, EGenericParameterOptions options)
        {
            return new GenericParameter(name, typeof(double), options, null);
        }

        [Fact]
        public void ConfigurableToolsMergesParametersOfASelection()
        {
            var shared = Para("Shared", EGenericParameterOptions.DEFAULT);
            var single = Para("Single", EGenericParameterOptions.PERSISTANT);
            var hidden = Para("Hidden", EGenericParameterOptions.DEFAULT | EGenericParameterOptions.HIDDEN);
            var a = new Configurable { ConfigParameters = new[] { shared, single, hidden, Para("OnlyA", EGenericParameterOptions.DEFAULT) } };
            var b = new Configurable { ConfigParameters = new[] { Para("Single", EGenericParameterOptions.PERSISTANT), hidden, Para("Shared", EGenericParameterOptions.DEFAULT) } };

            // A single selection keeps its own order and drops only the hidden parameter.
            Assert.Equal(new[] { "Shared", "Single", "OnlyA" }, new[] { a }.ParametersMerged().Select(p => p.Name));
            // Across two objects only Shared survives: OnlyA is missing from b, Hidden is hidden,
            // and Single is dropped even though both objects have a PERSISTANT parameter of that
            // name. b's Shared is a separate instance, so it matches a's by name rather than by
            // reference.
            Assert.Equal(new[] { "Shared" }, new[] { a, b }.ParametersMerged().Select(p => p.Name));
            Assert.Empty(new IConfigurable[0].ParametersMerged());
        }

        [Fact]
        public void ProgrammerFilterSplitsByDestinationSources()
        {
            // As the checks below read them, the three arrays are the included devices, groups and
            // properties.
            var filter = new ProgrammerFilterPredicate("S", new[] { "dev1", "dev2" }, new[] { "grp1" }, new[] { "dim", "pan", "devDim" });
            Assert.True(filter.IsDeviceIncluded("dev1"));
            Assert.True(filter.IsGroupIncluded("grp1"));
            Assert.False(filter.IsPropertyIncluded("tilt"));
            // Without destination sources, the split yields the filter itself as its only part.
            Assert.Same(filter, filter.SplitByDestinationSources().Single());

            var groupSource = new PropertyValueSource("s1", "Group", EPropertyValueSourceType.SCENE) { GroupID = "grp1", PropertyID = "dim" };
            var deviceSource = new PropertyValueSource("s2", "Device", EPropertyValueSourceType.SCENE) { DeviceID = "dev1", PropertyID = "pan", DevicePropertyID = "devDim" };
            filter.DestinationSources = new[] { groupSource, deviceSource };
            // The device source's part comes first and the group source's second, even though the
            // group source is listed first, and the remainder comes last.
            var parts = filter.SplitByDestinationSources().ToList();

            Assert.Equal(3, parts.Count);
            var device = parts[0];
            Assert.Same(deviceSource, device.DestinationSources.Single());
            // The device part takes the source's device and its DevicePropertyID, not its
            // PropertyID pan, which is why pan stays in the remainder.
            Assert.True(device.IsDeviceIncluded("dev1") && device.IsPropertyIncluded("devDim"));
            var group = parts[1];
            Assert.True(group.IsGroupIncluded("grp1") && group.IsPropertyIncluded("dim"));
            Assert.False(group.IsDeviceIncluded("dev1"));
            // The remainder keeps what no source consumed: dev2 and the property pan, but not the
            // device property the device source took.
            var rest = parts[2];
            Assert.Null(rest.DestinationSources);
            Assert.True(rest.IsDeviceIncluded("dev2") && !rest.IsDeviceIncluded("dev1"));
            Assert.False(rest.IsGroupIncluded("grp1"));
            Assert.True(rest.IsPropertyIncluded("pan"));
            Assert.False(rest.IsPropertyIncluded("devDim"));
            Assert.False(rest.IsPropertyIncluded("dim"));

            // a source that matches no included ID is handed on to the remainder
            var otherSource = new PropertyValueSource("s3", "Other", EPropertyValueSourceType.SCENE) { DeviceID = "dev9", PropertyID = "pan", DevicePropertyID = "pan" };
            filter.DestinationSources = new[] { groupSource, otherSource };
            // The unmatched source becomes the only destination source of the last part.
            Assert.Same(otherSource, filter.SplitByDestinationSources().Last().DestinationSources.Single());
        }

        [Fact]
        public void CommandLineActionInvokesItsCallbackWithoutThePrefix()
        {
            string seen = null;
            // The callback receives the command with the "go " prefix cut off, and its return
            // value becomes the result of Invoke.
            var meta = new CommandLineActionMetadata("act", "prov", "go ", (m, c) => { seen = c; return c == "5"; });
            Assert.True(meta.Invoke("go 5"));
            Assert.Equal("5", seen);
            Assert.False(meta.Invoke("go 6"));
            // Without a callback, Invoke returns false.
            Assert.False(new CommandLineActionMetadata("act", "prov", "go ", null).Invoke("go 5"));
            // A command shorter than the prefix throws rather than returning false.
            Assert.Throws<ArgumentOutOfRangeException>(() => meta.Invoke("g"));
        }

        /// <summary>
        /// Minimal branch that serves as the root of a test tree: it is its own ParentBranch and
        /// has nothing of its own to save or load.
        /// </summary>
        private class Branch : AbstractExplorerItem, IProjectExplorerBranch
        {
            public override string ID => "branch";
            public override string FullID => ID;
            public override string ImageKey => "branch";
            public override bool SetNameAllowed => false;
            public override string DisplayName { get; set; } = "Branch";
            public override IProjectExplorerItem Parent => null;
            public override IProjectExplorerBranch ParentBranch => this;
            public bool CanAddDir => true;

            /// <summary>
            /// Links the node to this branch first, then adds it as a child.
            /// </summary>
            public void Add(IProjectExplorerNode node)
            {
                node.ParentBranch = this;
                AddSubNode(node);
            }

            protected override bool RemoveSubNode(IProjectExplorerNode node, bool dispose = true)
            {
                // The branch link is cleared only when the base actually removed the node, so a
                // failed removal leaves the node attached.
                if (!base.RemoveSubNode(node, dispose)) return false;
                node.ParentBranch = null;
                return true;
            }

            public override void saveToManagedTree(ManagedTreeItem item) { }
            public override void loadFromManagedTree(ManagedTreeItem item, Dictionary<string, int> sorting) { }
        }

        private class Node : AbstractExplorerNode
        {
            private readonly string id;
            /// <summary>
            /// The ID and name are fixed by the constructor, and ContentFQN is derived from the ID.
            /// </summary>
            public Node(string id, string name) : base("node") { this.id = id; DisplayName = name; }
            public override string ID => id;
            public override string ContentFQN => "test." + id;
            public override bool SetNameAllowed => true;
            public override string DisplayName { get; set; }
            /// <summary>
            /// Accepts drops only of nodes of this test type.
            /// </summary>
            public override bool CanDrop(params IProjectExplorerNode[] nodes) { return CanDrop<Node>(nodes); }
            /// <summary>
            /// Add and Insert make the protected AddSubNode callable from the test, and Insert
            /// places the node at the given index.
            /// </summary>
            public void Add(IProjectExplorerNode node) { AddSubNode(node); }
            public void Insert(int index, IProjectExplorerNode node) { AddSubNode(index, node); }
        }

        [Fact]
        public void ExplorerTreeAddsMovesSortsAndRestoresItems()
        {
            var branch = new Branch();
            var added = new List<string>();
            // Records parent>child for each addition, including additions below show, so the
            // branch's event also reports nested additions.
            branch.NodeAdded += (p, n) => added.Add(p.ID + ">" + n.ID);
            var show = new Node("show", "Show");
            branch.Add(show);
            var n10 = new Node("n10", "Item 10");
            var n2 = new Node("n2", "Item 2");
            var n1 = new Node("n1", "Item 1");
            show.Add(n10);
            show.Add(n2);
            show.Add(n1);
            // An ID already present under show is refused and raises no event, as the list on the
            // next line confirms.
            Assert.False(branch.AddRecursive("show", new Node("n2", "Duplicate")));
            Assert.Equal(new[] { "branch>show", "show>n10", "show>n2", "show>n1" }, added);
            // A full ID joins the IDs of the branch and all ancestors with #.
            Assert.Equal("branch#show#n2", n2.FullID);

            // Moving n1 to index 0 turns n10, n2, n1 into n1, n10, n2.
            Assert.True(show.MoveSubNode(0, n1));
            Assert.Equal(new[] { "n1", "n10", "n2" }, show.SubNodes.Select(n => n.ID));
            var n0 = new Node("n0", "Item 0");
            show.Insert(1, n0);
            Assert.Equal(new[] { "n1", "n0", "n10", "n2" }, show.SubNodes.Select(n => n.ID));
            Assert.True(show.RemoveRecursive("n0"));
            show.SortNodes(ENodeSorting.BY_DISPLAYNAME, ESortOrder.Descending);
            // The names compare by their numbers, so descending order gives Item 10, Item 2, Item
            // 1 rather than the plain string order Item 2, Item 10, Item 1. The indexes are then
            // renumbered to match.
            Assert.Equal(new[] { "n10", "n2", "n1" }, show.SubNodes.Select(n => n.ID));
            Assert.Equal(new[] { 0, 1, 2 }, show.SubNodes.Select(n => n.Index));

            var dirId = n2.AddDirectory();
            var dir = (DirectoryNode)n2.FindRecursive(dirId);
            Assert.Equal(DirectoryNode.DEFAULT_DISPLAYNAME, dir.DisplayName);
            dir.DisplayName = "Folder";
            // Dropping moves n1 out of show into the directory, and its branch stays the same.
            dir.DropNode(n1);
            Assert.Same(dir, n1.ParentNode);
            Assert.Same(branch, n1.ParentBranch);
            Assert.True(branch.RemoveRecursive("n10"));
            // Removing n10 through the branch takes it out of the tree.
            Assert.False(n10.InTree);

            var saved = new ManagedTreeItem("Node");
            // The saved tree is now: show holds n2, n2 holds the renamed directory, and the
            // directory holds n1.
            show.saveToManagedTree(saved);

            // A new session creates the same items flat below the branch; loading puts them back.
            var branch2 = new Branch();
            var show2 = new Node("show", "Show");
            var n1b = new Node("n1", "Item 1");
            var n2b = new Node("n2", "Item 2");
            branch2.Add(n1b);
            branch2.Add(show2);
            branch2.Add(n2b);
            var sorting = new Dictionary<string, int>();
            // Loading moves the existing nodes into place by ID and recreates the directory with
            // its ID and name. It also records each node's index below its new parent in sorting.
            show2.loadFromManagedTree(saved, sorting);

            Assert.Equal(new[] { "show" }, branch2.SubNodes.Select(n => n.ID));
            Assert.Same(show2, n2b.ParentNode);
            var dir2 = (DirectoryNode)n2b.SubNodes.Single();
            Assert.Equal(dirId, dir2.ID);
            Assert.Equal("Folder", dir2.DisplayName);
            Assert.Same(dir2, n1b.ParentNode);
            // n2 is the only child left below show and n1 the only child in the directory, so both
            // indexes are 0.
            Assert.Equal(0, sorting["n2"]);
            Assert.Equal(0, sorting["n1"]);
        }

        [Fact]
        public void PropertyGridValuesKeepTheirValuesThroughConversionAndSerialization()
        {
            BackgroundImage image = "stage.png";
            // BackgroundImage converts implicitly to and from strings.
            Assert.Equal("stage.png", (string)image);
            Assert.Equal(image, RoundTripBinary(image));
            Assert.Equal(image, RoundTripXml(image));
            // A default BackgroundImage holds an empty image string.
            Assert.Equal("", new BackgroundImage().Image);

            var path = (PathValue)"/tmp/show.lpr";
            Assert.Equal("/tmp/show.lpr", (string)RoundTripBinary(path));
            // A PathValue equals a plain string holding the same path, and two PathValues made
            // from the same string are equal.
            Assert.True(path.Equals("/tmp/show.lpr"));
            Assert.Equal(path, (PathValue)"/tmp/show.lpr");

            // The font is built from the invariant string that FontConverter produces.
            SerializableFont font = new FontConverter().ConvertToInvariantString(new Font(FontFamily.GenericSansSerif, 10f));
            font.Size = 12f;
            font.Bold = true;
            Assert.Equal(12f, font.Size);
            Assert.True(font.Bold);
            Assert.False(font.Italic);
            Assert.Equal(FontFamily.GenericSansSerif.Name, font.Name);
            // Chains the binary and XML round trips, so size and bold must survive both.
            var fontBack = RoundTripXml(RoundTripBinary(font));
            Assert.Equal(font, fontBack);
            Assert.Equal(12f, fontBack.Size);
            Assert.True(fontBack.Bold);
            // a new font shows and changes the default font
            var newFont = new SerializableFont();
            Assert.Equal(SystemFonts.DefaultFont.Size, newFont.Size);
            newFont.Bold = true;
            Assert.Equal(SystemFonts.DefaultFont.Name, newFont.Name);
            Assert.True(newFont.Bold);

            var sf = new StringFormat();
            // The wrapper shares the StringFormat instance: setting its Alignment changes sf, and
            // casting back yields sf itself.
            SerializableStringFormat format = sf;
            format.Alignment = StringAlignment.Center;
            format.Trimming = StringTrimming.EllipsisWord;
            Assert.Equal(StringAlignment.Center, sf.Alignment);
            Assert.Same(sf, (StringFormat)format);
            var formatBack = RoundTripXml(format);
            Assert.Equal(StringAlignment.Center, formatBack.Alignment);
            Assert.Equal(StringTrimming.EllipsisWord, formatBack.Trimming);
            // Matching ToString output shows that the remaining settings also survive the XML
            // round trip.
            Assert.Equal(format.ToString(), formatBack.ToString());
        }

        private static T RoundTripBinary<T>(T value)
        {
            var bf = new BinaryFormatter();
            var ms = new MemoryStream();
            bf.Serialize(ms, value);
            // Serializing leaves the stream at its end, so it is rewound before reading back.
            ms.Position = 0;
            return (T)bf.Deserialize(ms);
        }

        private static T RoundTripXml<T>(T value)
        {
            var xs = new XmlSerializer(typeof(T));
            var w = new StringWriter();
            xs.Serialize(w, value);
            // Serializes to a string and reads it back through a new reader, so no rewind is
            // needed.
            return (T)xs.Deserialize(new StringReader(w.ToString()));
        }
    }
}
