/*
 * Drives the ResourceManager through the resources it keeps: managed trees saved as XML and read
 * back, damaged or odd tree files, byte resources by data type with their thumbnails and a
 * registered bundle, and binary file handles read and written in blocks. Each fact wraps its work
 * in one or more KernelRun scopes and takes the manager from ResourceManager.getInstance inside
 * them. The round-trip test uses two scopes so that the tree is read by a second manager instance
 * rather than by the one that wrote it. Names and payloads go in through saveResource and come out
 * through loadResource, allResources and existsResource.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using FTD2XX_NET;
using org.symefen.lumos.Kernel.Project;
using org.symefen.lumos.Kernel.Resource;
using Xunit;

namespace Kernel.Tests.Resource
{
    public class ResourceManagerTests
    {
        /// <summary>
        /// Builds the metadata that marks a name as a managed tree, which is how loadResource is
        /// asked to parse the file into ManagedData.
        /// </summary>
        private static LumosResourceMetadata Tree(string name) => new LumosResourceMetadata(name, ELumosResourceType.MANAGED_TREE);

        [Fact]
        public void ManagedTreeIsSavedAndLoadedBackEqualByANewManager()
        {
            var tree = new ManagedTreeItem("Root");
            tree.setValue("Int", 42);
            tree.setValue("Double", 1.5);
            // The quotes and angle brackets must survive storage as XML text and come back
            // unchanged.
            tree.setValue("Text", "a \"quoted\" <text>");
            tree.setValue("Flag", true);
            tree.setValue("Enum", EResourceType.PROJECT_AUTOSAVE);
            tree.setValue("Todo", new ProjectToDo { Name = "Patch", Text = "check", Priority = 3, Done = true });
            // The third argument is read back as LocationID and compared with 7u, so it must come
            // back as an unsigned value and not as an int.
            tree.setValue("Ftdi", new FTDIDeviceMetadata("A1", "USB DMX", 7, true));
            var child = new ManagedTreeItem("Child");
            // 1L << 40 is 1099511627776, too large for an int, so this checks that a long in a
            // child item keeps its full width.
            child.setValue("Long", 1L << 40);
            tree.AddChild(child);

            ResourceManager first;
            using (new KernelRun())
            {
                first = ResourceManager.getInstance();
                // saveResource with a tree returns an object that must not be null, and that value
                // serves here as the sign that the write succeeded.
                Assert.NotNull(first.saveResource(EResourceType.CONFIG, new LumosResource("Tree.xml", tree)));
            }
            using (new KernelRun())
            {
                var rm = ResourceManager.getInstance();
                // A second KernelRun scope hands out a different manager, so the values below can
                // only come from what was stored and not from memory.
                Assert.NotSame(first, rm);
                var res = rm.loadResource(EResourceAccess.READ, EResourceType.CONFIG, Tree("Tree.xml"));
                Assert.Empty(res.Errors);
                var back = res.ManagedData;
                Assert.Equal(42, back.getValue<int>("Int"));
                Assert.Equal(1.5, back.getValue<double>("Double"));
                Assert.Equal("a \"quoted\" <text>", back.getValue<string>("Text"));
                Assert.True(back.getValue<bool>("Flag"));
                Assert.Equal(EResourceType.PROJECT_AUTOSAVE, back.getValue<EResourceType>("Enum"));
                var todo = back.getValue<ProjectToDo>("Todo");
                // The four fields are compared as one array so that a failure shows every field
                // together.
                Assert.Equal(new object[] { "Patch", "check", 3, true }, new object[] { todo.Name, todo.Text, todo.Priority, todo.Done });
                var ftdi = back.getValue<FTDIDeviceMetadata>("Ftdi");
                Assert.Equal(new object[] { "A1", "USB DMX", 7u, true }, new object[] { ftdi.Serial, ftdi.Description, ftdi.LocationID, ftdi.Open });
                Assert.Equal(1L << 40, back.GetChild("Child").getValue<long>("Long"));
            }
        }

        [Fact]
        public void DamagedOrForeignTreeFilesAreReportedNotThrown()
        {
            using (new KernelRun())
            {
                var rm = ResourceManager.getInstance();
                // The bytes stop inside open TreeItem and ManagedTreeData elements, so the XML
                // cannot be parsed.
                rm.saveResource(EResourceType.CONFIG, new LumosResource("Damaged.xml", Encoding.UTF8.GetBytes("<ManagedTreeData Version=\"1\"><TreeItem Name=\"Root\">")));
                var damaged = rm.loadResource(EResourceAccess.READ, EResourceType.CONFIG, Tree("Damaged.xml"));
                Assert.Null(damaged.ManagedData);
                // Damage is reported as exactly one error of type ERROR in the result, with
                // ManagedData left null, and the load does not throw.
                Assert.Equal(EErrorType.ERROR, Assert.Single(damaged.Errors).Error);

                // an empty tree file is normal: no tree and no error
                rm.saveResource(EResourceType.CONFIG, new LumosResource("Empty.xml", Encoding.UTF8.GetBytes("<ManagedTreeData Version=\"1\"></ManagedTreeData>")));
                var empty = rm.loadResource(EResourceAccess.READ, EResourceType.CONFIG, Tree("Empty.xml"));
                Assert.Null(empty.ManagedData);
                Assert.Empty(empty.Errors);

                // a hand-made file with an XML declaration is still listed as a managed tree
                rm.saveResource(EResourceType.CONFIG, new LumosResource("Declared.xml",
                    Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>\n<ManagedTreeData Version=\"1\"><TreeItem Name=\"Root\" /></ManagedTreeData>")));
                // Listing a folder has to decide each file's type; a leading XML declaration must
                // still let this file be seen as a managed tree.
                var listed = rm.allResources(EResourceType.CONFIG).Single(c => c.Name == "Declared.xml");
                Assert.Equal(ELumosResourceType.MANAGED_TREE, listed.Type);
                Assert.Equal("Root", rm.loadResource(EResourceAccess.READ, EResourceType.CONFIG, Tree("Declared.xml")).ManagedData.Name);
            }
        }

        [Fact]
        public void ByteResourcesAreSavedListedLoadedAndDeleted()
        {
            byte[] png;
            using (var bmp = new Bitmap(300, 200))
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                png = ms.ToArray();
            }
            // Only the bytes matter here; the sound is stored and compared as an opaque array.
            byte[] sound = Encoding.ASCII.GetBytes("RIFF....WAVE");

            using (new KernelRun())
            {
                var rm = ResourceManager.getInstance();
                Assert.True(rm.saveResource(EResourceDataType.PICTURE, "Stage.png", png));
                Assert.True(rm.saveResource(EResourceDataType.SOUND, "Intro.wav", sound));

                Assert.Contains("Stage.png", rm.allResources(EResourceDataType.PICTURE).Select(c => c.Name));
                Assert.Contains("Intro.wav", rm.allResources(EResourceDataType.SOUND).Select(c => c.Name));
                Assert.True(rm.existsResource(EResourceDataType.PICTURE, "Stage.png"));
                Assert.Equal(png, rm.loadResource(EResourceDataType.PICTURE, "Stage.png"));
                Assert.Equal(sound, rm.loadResource(EResourceDataType.SOUND, "Intro.wav"));

                // The "Thumbnail:" prefix asks for a derived image of a stored picture, and it
                // exists without ever having been saved.
                Assert.True(rm.existsResource(EResourceDataType.PICTURE, "Thumbnail:Stage.png"));
                using (var thumb = Image.FromStream(new MemoryStream(rm.loadResource(EResourceDataType.PICTURE, "Thumbnail:Stage.png"))))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, thumb.RawFormat.Guid);
                    // 200 scaled by 128/300 is about 85.3, so a 128-pixel-wide thumbnail keeps the
                    // 300 by 200 shape at 128 by 85.
                    Assert.Equal(new Size(128, 85), thumb.Size);
                }

                Assert.True(rm.deleteResourceReference(EResourceDataType.PICTURE, "Stage.png"));
                Assert.True(rm.deleteResourceReference(EResourceDataType.SOUND, "Intro.wav"));
                Assert.False(rm.existsResource(EResourceDataType.PICTURE, "Stage.png"));
                Assert.False(rm.existsResource(EResourceDataType.SOUND, "Intro.wav"));
                // After the reference is deleted, loading returns null rather than throwing.
                Assert.Null(rm.loadResource(EResourceDataType.SOUND, "Intro.wav"));

                // a sound in a registered .resources bundle (tests/Resource/Bundle.resx)
                rm.registerResourceBundle("Kernel.Tests.Resource.Bundle", new[] { ".wav" }, GetType().Assembly, new Dictionary<string, EResourceDataType> { { "beep", EResourceDataType.SOUND } });
                Assert.Contains("beep.wav", rm.allResources(EResourceDataType.SOUND).Select(c => c.Name));
                Assert.True(rm.existsResource(EResourceDataType.SOUND, "beep.wav"));
                Assert.Equal(new byte[] { 1, 2, 3 }, rm.loadResource(EResourceDataType.SOUND, "beep.wav"));
            }
        }

        [Fact]
        public void BinaryFileHandleWritesAndReadsInBlocks()
        {
            using (new KernelRun())
            {
                var rm = ResourceManager.getInstance();
                int block = rm.FileHandleBlocksize;
                // Two and a half blocks, so the writes and reads below cover two full blocks and a
                // short last one.
                var data = new byte[block * 2 + block / 2];
                new Random(3).NextBytes(data);
                var name = new LumosResourceMetadata("Blob.bin", ELumosResourceType.RAW);

                // Opening returns a string handle, and every later write, read and close uses that
                // handle.
                string w = rm.openBinaryFileHandle(EResourceAccess.WRITE, EResourceType.TEMP, name);
                for (int i = 0; i < data.Length; i += block)
                    rm.writeData(data.Skip(i).Take(block).ToArray(), w);
                Assert.True(rm.closeBinaryFileHandle(w));

                string r = rm.openBinaryFileHandle(EResourceAccess.READ, EResourceType.TEMP, name);
                var read = new MemoryStream();
                byte[] chunk;
                // readData returns at most the requested size, and an empty array marks the end of
                // the file.
                while ((chunk = rm.readData(block, r)).Length > 0)
                {
                    Assert.True(chunk.Length <= block);
                    read.Write(chunk, 0, chunk.Length);
                }
                Assert.True(rm.closeBinaryFileHandle(r));
                // A handle that is already closed can't be closed again, and the second close
                // returns false.
                Assert.False(rm.closeBinaryFileHandle(r));
                Assert.Equal(data, read.ToArray());
                // Combined read and write access is refused with InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => rm.openBinaryFileHandle(EResourceAccess.READ_WRITE, EResourceType.TEMP, name));
            }
        }
    }
}
