using System.Collections;
using Beldevo.Brabetra.JTP.Print.Rip;
using Beldevo.Brabetra.JTP.Proof.Rip;
using Beldevo.Brabetra.JTP.Screen.Plugin;
using Beldevo.Workflow.Process.RIP.Ticket;
using Xunit;

namespace Brabetra.Tests
{
    public class ProofRuleTests
    {
        [Fact]
        public void AnOutputBoxTheServerNarrowedIsRaisedToItsSizeTierAndAnUntouchedOneIsKept()
        {
            // proof: two widths (points) for a narrowed box
            var proof = new RIPProofLimitSize();
            Assert.Equal(1224.5669f, proof.LevelSize(new float[] { 0, 0, 2000, 900 }, new float[] { 0, 0, 1000, 900 })[2]);
            Assert.Equal(1729.1339f, proof.LevelSize(new float[] { 0, 0, 2000, 900 }, new float[] { 0, 0, 1500, 900 })[2]);
            Assert.Equal(600, proof.LevelSize(new float[] { 0, 0, 600, 900 }, new float[] { 0, 0, 600, 900 })[2]);

            // print: the larger tier of the two directions, width and height together
            var print = new ColorPrintLimitSize();
            Assert.Equal(new float[] { 0, 0, 932.59845f, 1369.1339f }, print.LevelSize(new float[] { 0, 0, 2000, 2000 }, new float[] { 0, 0, 800, 1000 }));
            Assert.Equal(new float[] { 0, 0, 600, 800 }, print.LevelSize(new float[] { 0, 0, 600, 800 }, new float[] { 0, 0, 600, 800 }));
        }

        [Fact]
        public void AutomaticRotationTurnsASheetOnlyAcrossTheMediaAndSwapsItsMeasure()
        {
            var rip = new Hashtable();
            var dict = new RipDict(new Hashtable
            {
                { RipDictKey.Device, new Hashtable { { RipDictKey.InputDeviceMedia, new float[] { 210, 297 } } } },
                { RipDictKey.Rip, rip },
            });
            var wide = new Hashtable { { RipDictKey.InputMeasureMedia, new float[] { 0, 0, 700, 150 } } };
            Assert.Equal(90, PIRotateSheet.Filter.RotateSheet(dict, wide, -1));
            Assert.Equal(new float[] { 0, 0, 150, 700 }, wide[RipDictKey.InputMeasureMedia]);
            Assert.Equal(90, rip[RipDictKey.Rotation]);

            var tall = new Hashtable { { RipDictKey.InputMeasureMedia, new float[] { 0, 0, 150, 700 } } };
            Assert.Equal(0, PIRotateSheet.Filter.RotateSheet(dict, tall, -1));
            Assert.Equal(180, PIRotateSheet.Filter.RotateSheet(dict, tall, -180));
            Assert.Equal(new float[] { 0, 0, 150, 700 }, tall[RipDictKey.InputMeasureMedia]);
        }
    }
}
