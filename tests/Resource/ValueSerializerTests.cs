/*
 * Checks that the kernel's serializers keep each value type intact when it is stored in a managed
 * tree and loaded back. Values builds one sample per type, grouped by the serializer that handles
 * it, and sets non-default parts such as a sub-value, a row colour, radix offsets and shape, and a
 * blade angle so that these are covered too. The round-trip test saves the tree under one
 * KernelRun, loads it under another and compares each value with Equals. A second test builds
 * small hand-made trees with a missing or bad field and expects the deserializers to throw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;
using org.symefen.lumos.Kernel.Scene;
using org.symefen.lumos.Kernel.TimeCode;
using Xunit;

namespace Kernel.Tests.Resource
{
    public class ValueSerializerTests
    {
        private static object[] Values()
        {
            var ld = (LumosDouble)0.25;
            // The sub-value under key "3" must survive the round trip together with the main value
            // 0.25.
            ld.SetSubValue("3", 0.75);
            var matrix = Matrix.FromColors(new Color[2, 3]);
            matrix.SetRowColor(1, Color.Blue);
            var radix = Radix.FromColors(new[] { new[] { Color.Red }, new Color[6] });
            // The radix has two segments, so two angle offsets are given, one per segment.
            radix.AngleOffsets = new[] { 0d, 15 };
            radix.Shape = ERadixShape.Honeycomb;
            var blades = new Blades();
            blades[2].SetTrustAngle(0.5, -10);
            return new object[]
            {
                // LumosTypeSerializer
                Color.FromArgb(10, 20, 30), new Rectangle(1, 2, 3, 4), (DMXAddress)"1.17", (SceneNumber)"4.5", matrix, typeof(Blade),
                new MatrixPatch(1, 2, "dev"), new Timecode(1, 2, 3, 4, ETimecodeFormat.Frame_25, true), new LumosBoolean(true, "Yes", "No"),
                new DeviceColor(Color.Green, "Lee", "106"), radix, blades,
                // IEnumObjectSerializer
                new Gobo("Star", 2, false, 5).ToWheellessValue(), new EnumString("Pulse", 3),
                new EnumColor(Color.Red, "red", "Red", 1, 4), new DeviceEffect("Prism", 1, "prism", 2), EnumPosition.FromPosition(new Position(10, 20)),
                // ILumosValueSerializer
                (LumosGobo)new Gobo("Dots", 1, false, 2), (LumosColor)Color.Orange, ld, new Scale(1.5, 2), new Position(-45, 90),
                new ColorChannelValue(0.5, EColorChannelStatus.FADING), new Strobe { Speed = 8, Type = new EnumString("Random", 1), Duration = 0.2 },
                new Rotation { Speed = -3, Type = new EnumString("CCW", 2) }, new Raw { Value = 128 },
            };
        }

        [Fact]
        public void EachValueTypeRoundTripsThroughAResourceOfTheRunningKernel()
        {
            var tree = new ManagedTreeItem("Values");
            object[] values = Values();
            // Each value is stored under its index as "V0", "V1" and so on, so the check below can
            // find it again with the same index.
            for (int i = 0; i < values.Length; i++) tree.setValue("V" + i, values[i]);
            var patching = new MatrixPatching(2, 3);
            Assert.True(patching.AddPatch(new MatrixPatch(0, 0, "a"), false));
            // The first patch at cell (0, 0) is taken; a second patch on the same cell is refused
            // and returns false.
            Assert.False(patching.AddPatch(new MatrixPatch(0, 0, "b"), false));
            tree.setValue("MatrixPatching", patching);
            var devices = new DevicePatching();
            devices.AddPatch("x");
            devices.AddPatch("y");
            tree.setValue("DevicePatching", devices);

            using (new KernelRun())
                Assert.NotNull(ResourceManager.getInstance().saveResource(EResourceType.CONFIG, new LumosResource("Values.xml", tree)));
            using (new KernelRun())
            {
                var res = ResourceManager.getInstance().loadResource(EResourceAccess.READ, EResourceType.CONFIG,
                    new LumosResourceMetadata("Values.xml", ELumosResourceType.MANAGED_TREE));
                Assert.Empty(res.Errors);
                var back = res.ManagedData;
                for (int i = 0; i < values.Length; i++)
                    Assert.True(Equals(values[i], back.getValue<object>("V" + i)), values[i].GetType().Name);
                Assert.Equal(patching.AllPatches, back.getValue<MatrixPatching>("MatrixPatching").AllPatches);
                Assert.Equal(devices.AllPatches, back.getValue<DevicePatching>("DevicePatching").AllPatches);
            }
        }

        [Fact]
        public void MissingOrMalformedFieldsFailTheLoad()
        {
            var position = new ManagedTreeItem("SerializedPosition");
            position.setValue("Pan", 1d);
            // A serialized position with only "Pan" lacks a field, and loading it throws
            // ItemLoadException.
            Assert.Throws<ItemLoadException>(() => new ILumosValueSerializer().deserialize(position, new List<IOError>()));
            var scene = new ManagedTreeItem("SerializedSceneNumber");
            // "1..2" has an empty part, which is not a valid scene number.
            scene.setValue("Value", "1..2");
            Assert.Throws<ItemLoadException>(() => new LumosTypeSerializer().deserialize(scene, new List<IOError>()));
            var type = new ManagedTreeItem("SerializedType");
            type.setValue("Value", "No.Such.Type, NoSuchAssembly");
            Assert.Throws<ItemLoadException>(() => new LumosTypeSerializer().deserialize(type, new List<IOError>()));
            // Plain Position belongs to the ILumosValueSerializer group in Values, and
            // IEnumObjectSerializer refuses it with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => new IEnumObjectSerializer().serialize(new Position()));
        }
    }
}
