using System;
using System.Collections.Generic;
using System.Drawing;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Project;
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
            ld.SetSubValue("3", 0.75);
            return new object[]
            {
                // IEnumObjectSerializer
                new Gobo("Star", 2, false, 5).ToWheellessValue(), new EnumString("Pulse", 3),
                new DeviceEffect("Prism", 1, "prism", 2), EnumPosition.FromPosition(new Position(10, 20)),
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
            for (int i = 0; i < values.Length; i++) tree.setValue("V" + i, values[i]);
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
            }
        }

        [Fact]
        public void MissingOrMalformedFieldsFailTheLoad()
        {
            var position = new ManagedTreeItem("SerializedPosition");
            position.setValue("Pan", 1d);
            Assert.Throws<ItemLoadException>(() => new ILumosValueSerializer().deserialize(position, new List<IOError>()));
            Assert.Throws<InvalidOperationException>(() => new IEnumObjectSerializer().serialize(new Position()));
        }
    }
}
