/*
 * Checks power accounting. Consumers on a tree of power sources report current samples, which are
 * averaged between resets, summed up the tree and turned into watts at 230 volts. The test also
 * covers the wattage parameters of electrical metadata, with their range check, and the averaging
 * ring buffer used on its own, both across a reset and when full.
 */
using System;
using System.Linq;
using org.symefen.lumos.Kernel.Electricity;
using Xunit;

namespace Kernel.Tests.Show
{
    public class ElectricityTests
    {
        [Fact]
        public void PowerSourceTreeAveragesCurrentAndMetadataKeepsWattage()
        {
            var main = new PowerSource("main") { Name = "Main", PossibleAmps = 32 };
            var stage = new PowerSource("stage") { Name = "Stage", PossibleAmps = 16 };
            main.AddSubSource(stage);
            main.AddConsumer("fog", 1);
            stage.AddConsumer("par1");
            stage.AddConsumer("par2");
            // par1 and par2 were added without a value, so each starts with a sample of 0: par1
            // then averages 0, 2 and 4 to 2, and par2 averages 0 and 1 to 0.5.
            stage["par1"] = 2;
            stage["par1"] = 4;
            stage["par2"] = 1;
            main["fog"] = 3;
            // Reading a consumer returns the average fixed at the last reset, so both sources are
            // reset before the checks.
            main.ResetAvgValues();
            stage.ResetAvgValues();

            // The initial value given to AddConsumer is the first sample.
            Assert.Equal(2, stage["par1"]);
            Assert.Equal(0.5, stage["par2"]);
            Assert.Null(stage["unknown"]);
            Assert.Equal(2.5, stage.SumUsageAmps);
            Assert.Equal(4.5, main.SumUsageAmps); // fog's samples 1 and 3 average to 2, plus the stage's 2.5
            Assert.Equal(4.5 * 230, main.SumUsageWatts);
            Assert.Equal(16 * 230, stage.PossibleWatts);
            // The export string names the chain of sources from the root down to this one.
            Assert.Equal("Main -> Stage", stage.ToExportString());
            // stage already has main as its parent, so adding it under another source is refused.
            Assert.Throws<ArgumentException>(() => new PowerSource("other").AddSubSource(stage));

            // a deserialized source goes on averaging
            PowerSource copy;
            using (var ms = new System.IO.MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(ms, stage);
                ms.Position = 0;
                copy = (PowerSource)formatter.Deserialize(ms);
            }
            // Only samples since the last reset count, so the copy's next average is the single
            // new sample 3.
            copy["par2"] = 3;
            copy.ResetAvgValues();
            Assert.Equal(3, copy["par2"]);

            var meta = new ElectricalMetadata();
            var paras = meta.Parameters;
            Assert.Equal(new[] { ElectricalParameter.PARA_STATIC_WATTAGE, ElectricalParameter.PARA_DIMMER_WATTAGE }, paras.Select(p => p.Name));
            Assert.All(paras, p => Assert.Equal("Electrical", p.Category.Name));
            Assert.True(meta.setParameter(paras[0], 150.0));
            Assert.True(meta.setParameter(paras[1], 575.0));
            Assert.Equal(150.0, meta.getParameter(paras[0]));
            Assert.Equal(575.0, meta.DimmerWattage);
            // A negative wattage fails the test and zero passes, while setParameter throws for a
            // negative value instead of returning false.
            Assert.False(meta.testParameter(paras[1], -1.0));
            Assert.True(meta.testParameter(paras[1], 0.0));
            Assert.Throws<ArgumentOutOfRangeException>(() => meta.setParameter(paras[0], -5.0));
        }

        [Fact]
        public void AverageAfterResetCountsOnlyNewSamples()
        {
            var buffer = new AverageRoundBuffer(100);
            buffer.CurrentValue = 10;
            buffer.CurrentValue = 10;
            // After a reset, the average covers only the samples since the previous reset: 10 and
            // 10 give 10, then 4 and 4 give 4, not the overall 7.
            buffer.ResetAvg();
            Assert.Equal(10, buffer.AverageValue);
            buffer.CurrentValue = 4;
            buffer.CurrentValue = 4;
            buffer.ResetAvg();
            Assert.Equal(4, buffer.AverageValue);
        }

        [Fact]
        public void FullRingDropsItsOldestSample()
        {
            var buffer = new AverageRoundBuffer(2);
            buffer.CurrentValue = 10;
            buffer.CurrentValue = 2;
            buffer.CurrentValue = 4;
            // With room for two samples, 4 pushes out 10, leaving (2 + 4) / 2 = 3, which can be
            // read without a reset.
            Assert.Equal(3, buffer.PointInTimeAverageValue);
        }
    }
}
