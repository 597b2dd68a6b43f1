/*
 * Static entry point that builds spatial image objects only after a license check, plus helpers
 * that compose rotation angles. The license state is shared static data: an application id set
 * through SetApplicationId, and an AppLicense cached after the first successful check. Each
 * CreateSpatialImage overload calls CheckLicense first and then passes its properties to
 * SpatialImageTbc, with null for any it lacks. A failed check surfaces as LicenseException, which
 * IsLicensed turns into false.
 */
using System;

using Brimeto.Contracts.SpatialImaging;
using Brimeto.Licensing.Internal;
using Brimeto.Sil.Interfaces;
using Brimeto.Vce.Geometry;
using System.Linq;

namespace Brimeto.Sil.SpatialImageProvider
{
    public class SpatialImageFactory
    {
        public static bool IsLicensed()
        {
            try
            {
                CheckLicense();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// This affects every later check in the process, because appGuid is static.
        /// </summary>
        public static void SetApplicationId(string applicationId)
        {
            appGuid = applicationId;
        }
        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IExtrinsicCameraRelativeToTelescopeProperty extrinsic,
    params IOptionalSpatialImagingProperty[] optionalProperties)
        {
            CheckLicense();


            // Each optional slot takes the single argument of that interface type, or null if none
            // was passed. Two arguments of the same type make SingleOrDefault throw
            // InvalidOperationException, and one object implementing several of these interfaces
            // fills each matching slot.
            return new SpatialImageTbc(intrinsic,
optionalProperties.OfType<IIntrinsicDistortionProperty>().SingleOrDefault(),
optionalProperties.OfType<IImageProperty>().SingleOrDefault(),
extrinsic,
optionalProperties.OfType<IExtrinsicTelescopeRelativeToInstrumentProperty>().SingleOrDefault(),
optionalProperties.OfType<IExtrinsicEdmRelativeToTelescopeProperty>().SingleOrDefault(),
optionalProperties.OfType<ICameraProperty>().SingleOrDefault());
        }

        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IExtrinsicCameraRelativeToTelescopeProperty extrinsic)
        {
            CheckLicense();

            return new SpatialImageTbc(intrinsic, extrinsic);
        }

        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion,
    IExtrinsicCameraRelativeToTelescopeProperty extrinsic, IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument,
    ICameraProperty camera)
        {
            CheckLicense();

            return new SpatialImageTbc(intrinsic, distortion, null, extrinsic, telescopeRelativeToInstrument, camera);
        }

        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IImageProperty cropping,
      IExtrinsicCameraRelativeToTelescopeProperty extrinsic, IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument, IExtrinsicEdmRelativeToTelescopeProperty edmRelativeToTelescope,
      ICameraProperty camera)
        {
            CheckLicense();

            return new SpatialImageTbc(intrinsic, distortion, cropping, extrinsic, telescopeRelativeToInstrument, edmRelativeToTelescope, camera);
        }

        public static ISpatialImage CreateSpatialImage(IIntrinsicProperty intrinsic, IIntrinsicDistortionProperty distortion, IImageProperty cropping,
    IExtrinsicCameraRelativeToTelescopeProperty extrinsic, IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument,
    ICameraProperty camera)
        {
            CheckLicense();

            return new SpatialImageTbc(intrinsic, distortion, cropping, extrinsic, telescopeRelativeToInstrument, camera);
        }
        public SpatialImageFactory()
        {

        }
        // The license

        private static AppLicense license;
        private static Guid silComponentGuid = new Guid("4BEC3006-EE57-4472-90E2-E7BB309D5A82");
        private static string appGuid = "";

        private static void CheckLicense()
        {
            // A matching application id skips the license file entirely; the comparison is
            // exact-case string equality.
            if (isLicenseOk()) return;

            // Once an AppLicense has been built the file is not read again; after a failure
            // license stays null, so the next call retries.
            if (license != null)
                return;

            try
            {
                LicenseFile licFile = new LicenseFile(new TALicenseVerifier());
                string serialNumber = Licensing.Internal.Licensing.GetSerialNumber();
                // Guid.ToString gives the lowercase form, which LicenseFile still matches because
                // it compares parsed GUIDs.
                license = new AppLicense(licFile, silComponentGuid.ToString(), serialNumber);
            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception is not kept as inner
                // exception.
                throw new LicenseException(ex.Message);
            }

        }
        private static bool isLicenseOk()
        {
            if (appGuid == "FC86389A-4601-44DA-8879-EED6460ACDA0")
                return true; // development license

            return false;
        }
        public static void CreateTelescopeToInstrumentRotationProperty(double ha, double va, out double rotationX, out double rotationY, out double rotationZ)
        {
            // The vertical angle enters as its complement, π/2 − va, and the horizontal angle
            // enters negated; for va = π/2 and ha = 0 both bivectors are zero.
            var rvY = new Spinor3D(new BiVector3D(Math.PI / 2 - va, 0, 0));
            var rvZ = new Spinor3D(new BiVector3D(0, 0, -ha));
            // The two rotations are combined with the & operator of Spinor3D and converted back
            // into three angles written to the out parameters.
            var rvComposite = rvY & rvZ;
            var resultBiVec = rvComposite.GetAngle();
            rotationX = resultBiVec.f;
            rotationY = resultBiVec.g;
            rotationZ = resultBiVec.h;
        }

        /// <summary>
        /// Composes a rotation by angle in the second bivector component with the given angles,
        /// placing the new rotation on the left of &amp;; RotateArroundZ does the same with the
        /// third component.
        /// </summary>
        public static void RotateArroundY(ref double rotationX, ref double rotationY, ref double rotationZ, double angle)
        {
            Spinor3D beginAngles = new Spinor3D(new BiVector3D(rotationX, rotationY, rotationZ));
            var rvY = new Spinor3D(new BiVector3D(0, angle, 0));
            var rvComposite = rvY & beginAngles;
            var resultBiVec = rvComposite.GetAngle();
            rotationX = resultBiVec.f;
            rotationY = resultBiVec.g;
            rotationZ = resultBiVec.h;
        }

        public static void RotateArroundZ(ref double rotationX, ref double rotationY, ref double rotationZ, double angle)
        {
            Spinor3D beginAngles = new Spinor3D(new BiVector3D(rotationX, rotationY, rotationZ));
            var rvZ = new Spinor3D(new BiVector3D(0, 0, angle));
            var rvComposite = rvZ & beginAngles;
            var resultBiVec = rvComposite.GetAngle();
            rotationX = resultBiVec.f;
            rotationY = resultBiVec.g;
            rotationZ = resultBiVec.h;
        }
    }
}
