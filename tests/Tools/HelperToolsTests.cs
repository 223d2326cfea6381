/*
 * Covers assorted LumosLIB helpers: point orders over a matrix, FastBitmap pixel access and
 * reflection shortcuts. It also tests the custom collections and their change events, time
 * formatting and parsing, and the T translation catalog, fed with .mo files built here. The
 * catalog test changes T's static state and sets it back to en in a finally block, so later tests
 * are not affected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using LumosLIB.Kernel;
using LumosLIB.Kernel.HAL.Matrix;
using LumosLIB.Tools;
using LumosLIB.Tools.Collections;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Time;
using Xunit;

namespace Kernel.Tests.Tools
{
    public class HelperToolsTests
    {
        [Fact]
        public void MatrixPointsComeInTheirOrder()
        {
            // With 2 as the first argument, the 2 × 2 points come as a snake with the second row
            // right to left. With 3, they come column by column.
            Assert.Equal(new[] { new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 1) }, MatrixPointEnumerableFactory.CreateEnumerable(2, 2, 2));
            Assert.Equal(new[] { new Point(0, 0), new Point(0, 1), new Point(1, 0), new Point(1, 1) }, MatrixPointEnumerableFactory.CreateEnumerable(3, 2, 2));
        }

        [Fact]
        public void FastBitmapWritesAndReadsPixels()
        {
            using (var bm = new Bitmap(3, 2, PixelFormat.Format32bppArgb))
            {
                using (var fb = new FastBitmap(bm))
                {
                    fb.SetPixel(2, 1, Color.FromArgb(200, 10, 20, 30));
                    Assert.Equal(Color.FromArgb(200, 10, 20, 30), fb.GetPixel(2, 1));
                    // An x of 3 is one past the last column of a bitmap 3 pixels wide.
                    Assert.Throws<ArgumentOutOfRangeException>(() => fb.SetPixel(3, 0, Color.Red));
                }
                // After the FastBitmap is disposed, the written pixel shows in the Bitmap itself.
                Assert.Equal(Color.FromArgb(200, 10, 20, 30).ToArgb(), bm.GetPixel(2, 1).ToArgb());
            }
            Assert.Equal(15.757576f, 10f.PointToPixel(), 4);
        }

        public class Probe
        {
            public int PublicField = 1;
            private string hidden = "a";
        }

        [Fact]
        public void ReflectionFindsTypesMembersAndBuildTime()
        {
            Assert.True(typeof(FastBitmap).inherritsType<FastBitmap<Color>>());
            Assert.True(typeof(FastBitmap).implementsInterface<IDisposable>());
            Assert.True(typeof(IList<int>).implementsInterface(typeof(IList<>)));
            Assert.True(typeof(Probe).hasEmptyPublicConstructor());
            var p = new Probe();
            // SetMemberValue returns the value the member held before, here 1.
            Assert.Equal(1, p.SetMemberValue("PublicField", 5));
            Assert.Equal(5, p.GetMemberValue("PublicField"));
            // Private fields are read as well.
            Assert.Equal("a", p.GetMemberValue("hidden"));

            DateTime? built = ReflectionTools.getAssemblyBuildTime(typeof(ReflectionTools).Assembly);
            Assert.NotNull(built);
            // The build time must lie no more than a day before the assembly file's last write,
            // and no more than a minute of clock slack in the future.
            Assert.InRange(built.Value.ToUniversalTime(), File.GetLastWriteTimeUtc(typeof(ReflectionTools).Assembly.Location).AddDays(-1), DateTime.UtcNow.AddMinutes(1));
        }

        [Fact]
        public void CollectionsKeepOrderAndReportChanges()
        {
            var stack = new IndexStack<int>();
            stack.Push(1);
            stack.Push(2);
            // Index 0 is the top of the stack, the item pushed last.
            Assert.Equal(2, stack[0]);
            Assert.Throws<ArgumentOutOfRangeException>(() => stack[2]);

            var queue = new LumosLIB.Tools.Collections.ConcurrentQueue<int>(new[] { 1, 2 });
            foreach (int i in queue) queue.Enqueue(i + 10); // the enumerator walks a snapshot
            Assert.Equal(new[] { 1, 2, 11, 12 }, queue.ToArray());
            Assert.True(queue.TryDequeue(out int first) && first == 1);

            var changes = new List<string>();
            var list = new ChangeEventList<string>();
            list.ListChanged += (source, type, items) => changes.Add(type + ":" + string.Join(",", items.Select(c => c.Index + "=" + c.Item)));
            list.Add("a");
            list.Add("b");
            list[0] = "c";
            list.RemoveAt(1);
            // A replace reports the old and then the new item at the same index.
            Assert.Equal(new[] { "ADD:0=a", "ADD:1=b", "REPLACE:0=a,0=c", "REMOVE:1=b" }, changes);

            // Pairs compare by their values.
            Assert.Equal(Pair.Create("x", 1), Pair.Create("x", 1));
            Assert.NotEqual(Pair.Create("x", 1), Pair.Create("x", 2));
        }

        [Fact]
        public void TimesAreFormattedAndParsed()
        {
            var tc = new TimeConverter();
            // 5430250 ms = 3600000 + 1800000 + 30000 + 250, which is 1 h, 30 m, 30 s and 250 ms.
            // The second format drops the milliseconds.
            Assert.Equal("1h30m30s250ms", tc.FormatTime(5430250, "long"));
            Assert.Equal("01:30:30", tc.FormatTime(5430250, "second"));
            Assert.Equal(5400000, tc.ParseString("1h30m"));
            Assert.Equal(250, tc.ParseString("250ms"));
            // A bare number is read in the given scale, so 90 seconds give 90000 ms.
            Assert.Equal(90000, tc.ParseString("90", TimeConverter.ETimeScale.SECOND));
            Assert.False(tc.TryParseString("1x", out long _));
        }

        /// <summary>
        /// A .mo catalog with the header entry and one translation.
        /// </summary>
        private static byte[] MakeMo(string original, string translation)
        {
            // The first original is the empty header entry, which sorts first as gettext expects.
            // Its translation names UTF-8, so non-ASCII text decodes correctly.
            var orig = new[] { "", original };
            var trans = new[] { "Content-Type: text/plain; charset=UTF-8\n", translation };
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // Seven 4-byte header words take 28 bytes, followed by two tables of n (length,
            // offset) pairs. With n = 2 the tables end at 28 + 32 = 60, where the strings start.
            int n = orig.Length, tablesEnd = 28 + 16 * n;
            // Header words: magic number, revision 0, string count, the offsets of the original
            // and translation tables, and an empty hash table placed at the tables' end.
            w.Write(0x950412de); w.Write(0); w.Write(n); w.Write(28); w.Write(28 + 8 * n); w.Write(0); w.Write(tablesEnd);
            var data = new List<byte>();
            var offsets = new List<int[]>();
            foreach (string s in orig.Concat(trans))
            {
                byte[] b = Encoding.UTF8.GetBytes(s);
                // Lengths leave out the NUL written after each string.
                offsets.Add(new[] { b.Length, tablesEnd + data.Count });
                data.AddRange(b);
                data.Add(0);
            }
            foreach (var o in offsets) { w.Write(o[0]); w.Write(o[1]); }
            w.Write(data.ToArray());
            w.Flush();
            return ms.ToArray();
        }

        [Fact]
        public void TextsAreTranslatedWithACatalogAndPassedOnWithout()
        {
            string root = Path.Combine(Path.GetTempPath(), "i18n-" + Guid.NewGuid().ToString("N"));
            try
            {
                string folder = Path.Combine(root, "Localizations", "de", "LC_MESSAGES");
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, "Lumos.mo"), MakeMo("Unable to load {0}", "Kann {0} nicht laden"));
                File.WriteAllBytes(Path.Combine(folder, "DMXPlugins.mo"), MakeMo("Interface", "Schnittstelle"));

                // Both catalogs in the language's LC_MESSAGES folder are consulted, and format
                // arguments are applied after translation.
                T.InitializeCatalog(new CultureInfo("de"), root);
                Assert.Equal("Kann X nicht laden", T._("Unable to load {0}", "X"));
                Assert.Equal("Schnittstelle", T._("Interface"));
                Assert.Equal("Untranslated", T._("Untranslated"));
                Assert.Contains("de", T.AvailableLanguages);

                // With no catalog under the root, texts pass through untranslated.
                T.InitializeCatalog(new CultureInfo("de"), Path.Combine(root, "missing"));
                Assert.Equal("Unable to load X", T._("Unable to load {0}", "X"));
            }
            finally
            {
                T.InitializeCatalog(new CultureInfo("en"), Path.GetTempPath());
                Directory.Delete(root, true);
            }
        }
    }
}
