/*
 * Checks two scene-list helpers. The first is the intelligent group selection: each of its five
 * forms must give fixed text and come back unchanged both from that text and through
 * XmlSerializer. The second is ValueDeltaSupport, whose chained counters pass surplus from parent
 * to child and count rounds when the chain wraps. Each test builds its objects fresh, so the tests
 * share no state.
 */
using System.IO;
using System.Xml.Serialization;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.PropertyValue.Filter;
using org.symefen.lumos.Kernel.SceneList;
using Xunit;
using Intelligent = org.symefen.lumos.Kernel.SceneList.SceneListGroupParameter.ScenelistGroupIntelligentSettings;

namespace Kernel.Tests.Show
{
    public class SceneListTests
    {
        [Fact]
        public void IntelligentSelectionRoundTripsThroughTextAndXml()
        {
            // One of each form: none, by name, by the number range 3 to 12, by a property list,
            // and an empty property list, which still writes its prefix.
            var forms = new[]
            {
                new Intelligent(),
                new Intelligent("Front wash"),
                new Intelligent(3, 12),
                new Intelligent(EPropertyType.Pan, EPropertyType.Tilt),
                new Intelligent(new EPropertyType[0]),
            };
            Assert.Equal(new[] { "NONE", "NAME: Front wash", "NUMBER: 3 - 12", "PROPETRTYS: Pan; Tilt", "PROPETRTYS: " }, System.Array.ConvertAll(forms, f => f.ToString()));

            var serializer = new XmlSerializer(typeof(Intelligent));
            foreach (var form in forms)
            {
                var fromText = Intelligent.FromString(form.ToString());
                var writer = new StringWriter();
                serializer.Serialize(writer, form);
                // The XML carries the whole selection as its ToString text in a Value attribute,
                // so the text format and the XML form must stay in step.
                Assert.Contains("Value=\"" + form + "\"", writer.ToString());
                var fromXml = (Intelligent)serializer.Deserialize(new StringReader(writer.ToString()));
                foreach (var back in new[] { fromText, fromXml })
                {
                    Assert.Equal(form.Type, back.Type);
                    Assert.Equal(form.Text, back.Text);
                    Assert.Equal(form.Min, back.Min);
                    Assert.Equal(form.Max, back.Max);
                    Assert.Equal(form.Propertys, back.Propertys);
                }
            }
            // Text that matches no known prefix falls back to the NONE form instead of failing.
            Assert.Equal(ESceneListIntelligent.NONE, Intelligent.FromString("something else").Type);
        }

        [Fact]
        public void ValueDeltaSupportCountsAlongItsChain()
        {
            var child = new ValueDeltaSupport { Target = 5 };
            var parent = new ValueDeltaSupport { Target = 10, Child = child };

            // The parent fills up first; what is left goes on to the child.
            Assert.False(parent.Update(12));
            Assert.Equal(10, parent.Value);
            Assert.Equal(2, child.Value);
            // The child's percentage is Value over Target: 2 / 5 = 0.4.
            Assert.Equal(0.4, child.PercentValue);

            // When the child reaches its target both wrap and count a round; the rest starts again
            // in the parent.
            Assert.True(parent.Update(4));
            // Trace: the child holds 2 and gets 4, which makes 6. It wraps at its target of 5, and
            // the 1 left over lands in the parent.
            Assert.Equal(1, parent.Value);
            Assert.Equal(1, parent.Rounds);
            Assert.Equal(0, child.Value);
            Assert.Equal(1, child.Rounds);

            parent.Reset();
            Assert.Equal(0, parent.Value + parent.Rounds + child.Value + child.Rounds);

            var single = new ValueDeltaSupport { Target = 60 };
            Assert.False(single.Update(50));
            // 50 + 85 = 135 = 2 × 60 + 15, so there are two wraps and 15 is left; the true return
            // marks that a round was counted.
            Assert.True(single.Update(85));
            Assert.Equal(15, single.Value);
            Assert.Equal(2, single.Rounds);
            // A Target of 0 gives no percentage, so PercentValue is null.
            Assert.Null(new ValueDeltaSupport().PercentValue);

            // a chain whose last Target is left at 0 keeps the delta there instead of wrapping forever
            var open = new ValueDeltaSupport { Child = new ValueDeltaSupport() };
            // The update runs on a task with a five-second wait, so a loop that never ends fails
            // the test instead of hanging the whole run.
            Assert.True(System.Threading.Tasks.Task.Run(() => open.Update(5)).Wait(5000));
            Assert.Equal(5, open.Child.Value);
        }
    }
}
