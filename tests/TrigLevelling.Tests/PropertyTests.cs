/*
 * Tests the spatial-imaging property types: the order in which ToString writes their values, and
 * the ArgumentOutOfRangeException, naming the parameter, that constructors throw on a zero or
 * negative size.
 */
using System;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Xunit;

namespace TrigLevelling.Tests
{
    public class PropertyTests
    {
        [Fact]
        public void ToString_WritesEachPropertyInItsOwnOrder()
        {
            // Worked: arguments are width, height, principal column 320, row 240, distance 1000.5,
            // but ToString writes width, height, distance, then row and column.
            Assert.Equal("640, 480, 1000.5, 240, 320", new IntrinsicProperty(640, 480, 320, 240, 1000.5).ToString());
            // The third and fourth arguments are written first, then the first two, then the last
            // two.
            Assert.Equal("300, 200, 10, 20, 600, 400", new ImageProperty(10, 20, 300, 200, 600, 400).ToString());
            Assert.Equal("FisheyeIso, 1.5, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6",
                new IntrinsicDistortionProperty(LensType.FisheyeIso, 1.5, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6).ToString());
            // A small value prints in exponent form, as double formatting gives it.
            Assert.Equal("5.5E-06", new CameraProperty(5.5e-6).ToString());
            // The three extrinsic types write their six values in argument order.
            Assert.Equal("1, 2, 3, 0.1, 0.2, 0.3", new ExtrinsicCameraRelativeToTelescopeProperty(1, 2, 3, 0.1, 0.2, 0.3).ToString());
            Assert.Equal("1, 2, 3, 0.1, 0.2, 0.3", new ExtrinsicTelescopeRelativeToInstrumentProperty(1, 2, 3, 0.1, 0.2, 0.3).ToString());
            Assert.Equal("1, 2, 3, 0.1, 0.2, 0.3", new ExtrinsicEdmRelativeToTelescopeProperty(1, 2, 3, 0.1, 0.2, 0.3).ToString());
        }

        [Fact]
        public void Constructors_RefuseZeroOrNegativeSizes()
        {
            // The three-argument constructor takes width, height and principal distance.
            Assert.Equal("widthPixels", Assert.Throws<ArgumentOutOfRangeException>(() => new IntrinsicProperty(0, 480, 1000)).ParamName);
            Assert.Equal("heightPixels", Assert.Throws<ArgumentOutOfRangeException>(() => new IntrinsicProperty(640, -1, 1000)).ParamName);
            Assert.Equal("principalDistanceInPixel", Assert.Throws<ArgumentOutOfRangeException>(() => new IntrinsicProperty(640, 480, 0)).ParamName);
            Assert.Equal("principalPointColumnInPixel", Assert.Throws<ArgumentOutOfRangeException>(() => new IntrinsicProperty(640, 480, 0, 240, 1000)).ParamName);
            Assert.Equal("principalPointRowInPixel", Assert.Throws<ArgumentOutOfRangeException>(() => new IntrinsicProperty(640, 480, 320, 0, 1000)).ParamName);
            // A zero angular magnification is refused.
            Assert.Equal("angularMagnification",
                Assert.Throws<ArgumentOutOfRangeException>(() => new IntrinsicDistortionProperty(LensType.QuadraticRadial, 0, 0, 0, 0, 0, 0, 0)).ParamName);
        }
    }
}
