/*
 * Tests SpatialImageTbc, which maps between pixels, given as fractions of image width and height
 * with 0.5 at the centre, and 3-D points, beams or telescope angles, built from the property
 * objects for lens, distortion, crop, camera and telescope placement. Image sets the telescope's
 * pointing from a horizontal and a vertical angle through SpatialImageFactory's rotation, so tests
 * can state directions as angles. Results are checked against worked pinhole numbers or by round
 * trips. The provider assembly is reached through an extern alias, so its names carry the
 * Provider:: prefix.
 */
extern alias Provider;

using System;
using System.Linq;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Provider::Brimeto.Sil.SpatialImageProvider;
using Xunit;

namespace TrigLevelling.Tests
{
    public class SpatialImageTests
    {
        /// <summary>
        /// Camera aligned with the telescope unless given; distortion, crop, EDM and camera
        /// properties are null.
        /// </summary>
        private static SpatialImageTbc Image(double ha, double va, ExtrinsicCameraRelativeToTelescopeProperty camera = null)
        {
            SpatialImageFactory.CreateTelescopeToInstrumentRotationProperty(ha, va, out double rx, out double ry, out double rz);
            return new SpatialImageTbc(new IntrinsicProperty(640, 480, 1000), null, null,
                camera ?? new ExtrinsicCameraRelativeToTelescopeProperty(),
                new ExtrinsicTelescopeRelativeToInstrumentProperty(0, 0, 0, rx, ry, rz), null);
        }

        /// <summary>
        /// Compares each coordinate to nine decimal places.
        /// </summary>
        private static void AssertPoint(double[] expected, double x, double y, double z)
        {
            Assert.Equal(expected[0], x, 9);
            Assert.Equal(expected[1], y, 9);
            Assert.Equal(expected[2], z, 9);
        }

        [Fact]
        public void PointToPixel_UnrotatedCameraLooksAlongPlusY_RowsRunDown()
        {
            var image = new SpatialImageTbc(new IntrinsicProperty(640, 480, 1000), new ExtrinsicCameraRelativeToTelescopeProperty());

            // A point straight ahead on +Y lands on the centre.
            image.PointToPixel(0, 10, 0, out double column, out double row);
            Assert.Equal(0.5, column, 12);
            Assert.Equal(0.5, row, 12);

            // Worked: 1000 × 1/10 = 100 px right of column 320 gives 420/640; 1000 × 0.5/10 = 50
            // px below row 240 gives 290/480, since rows grow downward.
            image.PointToPixel(1, 10, -0.5, out column, out row);
            Assert.Equal(420 / 640.0, column, 12);
            Assert.Equal(290 / 480.0, row, 12);

            // A point behind the camera has no pixel, so both values are NaN.
            image.PointToPixel(0, -10, 0, out column, out row);
            Assert.True(double.IsNaN(column) && double.IsNaN(row));
            // Extrapolating keeps the pinhole formula: 1000 × 1/−10 = −100 px gives 220/640.
            image.PointToPixelExtrapolated(1, -10, 0, out column, out row);
            Assert.Equal(220 / 640.0, column, 12);
        }

        [Theory]
        [InlineData(LensType.QuadraticRadial)]
        [InlineData(LensType.FisheyeIso)]
        public void PixelToPoint_And_PointToPixel_RoundTrip(LensType lens)
        {
            // Every property is set, including distortion and a crop, for each lens type of the
            // theory.
            var image = new SpatialImageTbc(
                new IntrinsicProperty(1280, 960, 610, 500, 900),
                new IntrinsicDistortionProperty(lens, 1.1, -0.05, 0.01, 0.002, 0, 0.001, -0.002),
                new ImageProperty(100, 60, 1000, 800, 500, 400),
                new ExtrinsicCameraRelativeToTelescopeProperty(0.05, 0.1, -0.08, 0.01, -0.02, 0.03),
                new ExtrinsicTelescopeRelativeToInstrumentProperty(0, 0, 0.2, 0.3, -0.1, 1.2),
                new CameraProperty(5e-6));

            image.PixelToPoint(0.3, 0.7, 50, out double x, out double y, out double z);
            // The given distance is the point's distance from the origin.
            Assert.Equal(50, Math.Sqrt(x * x + y * y + z * z), 9);

            // Mapping back must recover the starting pixel.
            image.PointToPixel(x, y, z, out double column, out double row);
            Assert.Equal(0.3, column, 9);
            Assert.Equal(0.7, row, 9);
        }

        [Theory]
        [InlineData(1.0, 1.2)]
        [InlineData(1.0, 4.0)]
        public void PixelToAngles_AtPrincipalPoint_GivesTelescopeAngles_InBothFaces(double ha, double va)
        {
            var image = Image(ha, va);
            // The principal point, as fractions of the image.
            image.PrincipalPointPixel(out double column, out double row);

            image.PixelToAngles(column, row, 100, out double resultHa, out double resultVa);

            Assert.Equal(ha, resultHa, 9);
            Assert.Equal(va, resultVa, 9);
        }

        [Fact]
        public void GetTelescopeBeam_AlignedCamera_HitsPrincipalPointOfCrop()
        {
            // Principal point at column 320 and row 200 in a 400 by 300 crop offset by 100 and 50.
            var image = new SpatialImageTbc(new IntrinsicProperty(640, 480, 320, 200, 800), null,
                new ImageProperty(100, 50, 400, 300, 800, 600), new ExtrinsicCameraRelativeToTelescopeProperty(),
                new ExtrinsicTelescopeRelativeToInstrumentProperty(1, 2, 3, 0.2, 0.4, -0.6), new ExtrinsicEdmRelativeToTelescopeProperty(), null);

            image.PrincipalPointPixel(out double principalColumn, out double principalRow);
            // Worked: (320 − 100)/400 = 0.55 and (200 − 50)/300 = 0.5.
            Assert.Equal(0.55, principalColumn, 12);
            Assert.Equal(0.5, principalRow, 12);

            // With the camera aligned and the EDM offset zero, the beam at 25 meets the principal
            // point.
            image.GetTelescopeBeam(out double column, out double row, 25);
            Assert.Equal(principalColumn, column, 9);
            Assert.Equal(principalRow, row, 9);
            // Without a distance the beam still hits the same column.
            image.GetTelescopeBeam(out column, out row);
            Assert.Equal(principalColumn, column, 9);
        }

        [Fact]
        public void FieldsOfView_FollowFromSizeAndPrincipalDistance()
        {
            var image = Image(0, Math.PI / 2);

            // Worked: 2·atan(320/1000) ≈ 0.6194 rad across and 2·atan(240/1000) ≈ 0.4711 rad up
            // and down.
            Assert.Equal(2 * Math.Atan(320 / 1000.0), image.HorizontalFieldOfViewInRadian(), 12);
            Assert.Equal(2 * Math.Atan(240 / 1000.0), image.VerticalFieldOfViewInRadian(), 12);
        }

        [Fact]
        public void GetProperty_ReturnsWhatWasPutIn_ForEachPropertyType()
        {
            // One property of each type, in the constructor's order.
            ISpatialImagingProperty[] input =
            {
                new IntrinsicProperty(640, 480, 300, 250, 800),
                new IntrinsicDistortionProperty(LensType.FisheyeIso, 1.5, 0.1, 0.2, 0.3, 0.4, 0.5, 0.6),
                new ImageProperty(10, 20, 300, 200, 600, 400),
                new ExtrinsicCameraRelativeToTelescopeProperty(1, 2, 3, 0.1, 0.2, 0.3),
                new ExtrinsicTelescopeRelativeToInstrumentProperty(4, 5, 6, 0.4, 0.5, 0.6),
                new ExtrinsicEdmRelativeToTelescopeProperty(7, 8, 9, 0.7, 0.8, 0.9),
                new CameraProperty(5.5e-6)
            };
            var image = new SpatialImageTbc((IIntrinsicProperty)input[0], (IIntrinsicDistortionProperty)input[1], (IImageProperty)input[2],
                (IExtrinsicCameraRelativeToTelescopeProperty)input[3], (IExtrinsicTelescopeRelativeToInstrumentProperty)input[4],
                (IExtrinsicEdmRelativeToTelescopeProperty)input[5], (ICameraProperty)input[6]);

            // Compared through ToString, which writes every value.
            Assert.Equal(input[0].ToString(), image.GetProperty<IntrinsicProperty>().ToString());
            Assert.Equal(input[1].ToString(), image.GetProperty<IntrinsicDistortionProperty>().ToString());
            Assert.Equal(input[2].ToString(), image.GetProperty<ImageProperty>().ToString());
            Assert.Equal(input[3].ToString(), image.GetProperty<ExtrinsicCameraRelativeToTelescopeProperty>().ToString());
            Assert.Equal(input[4].ToString(), image.GetProperty<ExtrinsicTelescopeRelativeToInstrumentProperty>().ToString());
            Assert.Equal(input[5].ToString(), image.GetProperty<ExtrinsicEdmRelativeToTelescopeProperty>().ToString());
            // Looked up by interface rather than by class.
            Assert.Equal(input[6].ToString(), image.GetProperty<ICameraProperty>().ToString());
            // No property is stored under the base interface, so the lookup gives null.
            Assert.Null(image.GetProperty<ISpatialImagingProperty>());
            // ListPropertyTypes gives the concrete types in the order passed.
            Assert.Equal(input.Select(p => p.GetType()), image.ListPropertyTypes);
        }

        [Fact]
        public void RotateArroundYAndZ_TurnAboutTheTelescopesOwnAxes()
        {
            // Pointing at 0.5 and 1.2; each copy is then turned once, about one axis.
            SpatialImageFactory.CreateTelescopeToInstrumentRotationProperty(0.5, 1.2, out double rx, out double ry, out double rz);
            double yx = rx, yy = ry, yz = rz, zx = rx, zy = ry, zz = rz;
            // A quarter turn about Y, the line of sight found in the first test.
            SpatialImageFactory.RotateArroundY(ref yx, ref yy, ref yz, Math.PI / 2);
            // A turn of atan(0.1) about the telescope's Z axis.
            SpatialImageFactory.RotateArroundZ(ref zx, ref zy, ref zz, -Math.Atan(0.1));
            Func<double, double, double, SpatialImageTbc> image = (x, y, z) => new SpatialImageTbc(new IntrinsicProperty(640, 480, 1000), null, null,
                new ExtrinsicCameraRelativeToTelescopeProperty(), new ExtrinsicTelescopeRelativeToInstrumentProperty(0, 0, 0, x, y, z), null);
            double[] Point(SpatialImageTbc spatialImage, double column, double row)
            {
                spatialImage.PixelToPoint(column, row, 100, out double x, out double y, out double z);
                return new[] { x, y, z };
            }

            // Rolled a quarter turn about the line of sight: a pixel right of centre sees what was below it.
            var rolled = Point(image(yx, yy, yz), 420 / 640.0, 0.5);
            // 340/480 is 100 px below centre row 240, and 420/640 is 100 px right of column 320.
            AssertPoint(Point(image(rx, ry, rz), 0.5, 340 / 480.0), rolled[0], rolled[1], rolled[2]);

            // Turned right about the telescope's own up axis: the centre sees what was right of it.
            var turned = Point(image(zx, zy, zz), 0.5, 0.5);
            // Worked: 1000 × tan(atan 0.1) = 100 px, so the turned centre meets the ray 100 px
            // right, column 420/640.
            AssertPoint(Point(image(rx, ry, rz), 420 / 640.0, 0.5), turned[0], turned[1], turned[2]);
        }

        [Fact]
        public void CreateSpatialImage_And_IsLicensed_RefuseWithoutLicence()
        {
            // Without a licence the factory throws and IsLicensed reports false.
            Assert.Throws<Provider::Brimeto.LicenseException>(() =>
                SpatialImageFactory.CreateSpatialImage(new IntrinsicProperty(640, 480, 1000), new ExtrinsicCameraRelativeToTelescopeProperty()));
            Assert.False(SpatialImageFactory.IsLicensed());
        }
    }
}
