/*
 * Covers helpers that move data into and out of managed trees, plus a deep clone and an XML
 * template transformer. Parameters and a dictionary are written into one tree, the tree is saved
 * and loaded through the ResourceManager inside a KernelRun, and then read back out with the
 * matching load helpers. The clone and transformer tests stand alone and use ProjectToDo items as
 * their data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using LumosLIB.Tools.Saving;
using LumosLIB.Tools.XML;
using org.symefen.lumos.Kernel.Project;
using org.symefen.lumos.Kernel.Resource;
using Xunit;

namespace Kernel.Tests.Resource
{
    public class StoreToolsTests
    {
        [Fact]
        public void ParametersAndDictionariesRoundTripThroughAStoredTree()
        {
            // Speed and Mode are persistent and have save orders; Shown has no options, so the
            // round trip should drop it.
            var speed = new GenericParameter("Speed", typeof(double), EGenericParameterOptions.PERSISTANT, null) { SaveOrder = 1 };
            var mode = new GenericParameter("Mode", typeof(string), EGenericParameterOptions.PERSISTANT, null) { SaveOrder = 2 };
            var shown = new GenericParameter("Shown", typeof(bool), EGenericParameterOptions.NONE, null);
            // Mode's value is a Pair rather than a plain string, to check that composite values
            // survive the stored tree.
            var values = new Dictionary<string, object> { { "Speed", 0.25 }, { "Mode", Pair.Create<string, object>("M1", "Chase") }, { "Shown", true } };

            var tree = new ManagedTreeItem("Store");
            var parameters = new ManagedTreeItem("Parameters");
            // The lambda supplies the current value for each parameter, looked up by name in the
            // dictionary above.
            parameters.AddChildren(ParameterStoreUtil.SaveParameters(new[] { speed, mode, shown }, p => values[p.Name]));
            tree.AddChild(parameters);
            var dict = new ManagedTreeItem("Dictionary");
            DictionaryStoreUtil.saveDictionary(dict, new Dictionary<string, int> { { "a", 1 }, { "b", 2 } });
            tree.AddChild(dict);

            ManagedTreeItem back;
            using (new KernelRun())
            {
                var rm = ResourceManager.getInstance();
                rm.saveResource(EResourceType.CONFIG, new LumosResource("Store.xml", tree));
                back = rm.loadResource(EResourceAccess.READ, EResourceType.CONFIG, new LumosResourceMetadata("Store.xml", ELumosResourceType.MANAGED_TREE)).ManagedData;
            }

            var loaded = new List<Tuple<string, object>>();
            // Loading reports each stored parameter as a name and value through the callback, with
            // no parameter objects needed.
            ParameterStoreUtil.LoadParameters(back.GetChild("Parameters").Children, (n, v) => loaded.Add(Tuple.Create(n, v)));
            // Only the two persistent parameters come back, Shown is absent, and the test expects
            // them in the order Mode and then Speed.
            Assert.Equal(new[] { "Mode", "Speed" }, loaded.Select(c => c.Item1));
            var pair = (Pair<string, object>)loaded[0].Item2;
            Assert.Equal("M1", pair.Left);
            Assert.Equal("Chase", pair.Right);
            Assert.Equal(0.25, loaded[1].Item2);

            var dictBack = new Dictionary<string, int>();
            // loadDictionary fills the dictionary it is given instead of returning a new one.
            DictionaryStoreUtil.loadDictionary(back.GetChild("Dictionary"), dictBack);
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, dictBack);
        }

        [Fact]
        public void CloneCopiesDeep()
        {
            var todos = new List<ProjectToDo> { new ProjectToDo { Name = "Patch" } };
            // The clone must not share the items: renaming the original's item afterwards must
            // leave the copy's name "Patch".
            var copy = todos.Clone();
            todos[0].Name = "Changed";
            Assert.Equal("Patch", copy[0].Name);
            Assert.NotSame(todos[0], copy[0]);
        }

        [Fact]
        public void TransformerFillsTemplateAndKeepsLiteralText()
        {
            // The l:IEnumerable element repeats its content for each item of the input,
            // l:Attribute writes the item's Name property as the attribute "name", and plain text
            // such as "open" is copied as it is.
            var transformer = new LumosXmlTransformer(
                "<l:Stylesheet xmlns:l=\"http://schemas.lumos.example/stylesheet3.0\">" +
                "<ToDos><l:IEnumerable><ToDo><l:Attribute Name=\"name\" Property=\"Name\" />open</ToDo></l:IEnumerable></ToDos>" +
                "</l:Stylesheet>");
            var doc = transformer.Convert(new List<ProjectToDo> { new ProjectToDo { Name = "a" }, new ProjectToDo { Name = "b" } });
            // Formatting is turned off so that the comparison is against the exact serialized
            // string, without added whitespace.
            Assert.Equal("<ToDos><ToDo name=\"a\">open</ToDo><ToDo name=\"b\">open</ToDo></ToDos>", doc.Root.ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
        }
    }
}
