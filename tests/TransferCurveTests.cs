using System.Collections.Generic;
using Beldevo.Brabetra.JTP.Screen;
using Xunit;

namespace Brabetra.Tests
{
    public class TransferCurveTests
    {
        [Theory]
        [InlineData(0, true, new float[] { 0, 50, 100 }, new float[] { 0, 75, 100 }, new float[] { 20, 50 }, new float[] { 36, 75 })]
        [InlineData(0, true, new float[] { 0, 25, 50, 75, 100 }, new float[] { 0, 30, 60, 85, 100 }, new float[] { 25, 50 }, new float[] { 30, 60 })]
        [InlineData(1, true, new float[] { 0, 50, 100 }, new float[] { 0, 40, 100 }, new float[] { 25, 75 }, new float[] { 20, 70 })]
        [InlineData(2, false, new float[] { 0, 50, 100 }, new float[] { 0, 40, 100 }, new float[] { 40, 70 }, new float[] { 50, 75 })]
        [InlineData(3, true, new float[] { 0, 50, 100 }, new float[] { 0, 75, 100 }, new float[] { 36, 75 }, new float[] { 20, 50 })]
        [InlineData(3, true, new float[] { 0, 25, 50, 75, 100 }, new float[] { 0, 30, 60, 85, 100 }, new float[] { 30, 60 }, new float[] { 25, 50 })]
        public void RipTicket_GivesTheTransferOfEachCurveType(int type, bool direct, float[] x, float[] y, float[] input, float[] expected)
        {
            DoCalibration cal = new DoCalibration();
            Assert.True(cal.setCurve(type, x.Length, x, y, direct));
            cal.Recalc();
            List<float> output;
            cal.RipTicket(input, out output);
            Assert.Equal(expected[0], output[0], 0.5f);
            Assert.Equal(expected[1], output[1], 0.5f);
        }
    }
}
