/*
 * Converts a horizontal angle of 30 and a vertical angle of 80 with SurveyAngles.ToRadian, prints
 * what AnglesToPoint gives for them at distance 100 and the three rotation values for the same
 * angles, then tries CreateSpatialImage and reports whether it succeeded.
 */
using System;
using Brimeto.Sil.Interfaces;
using Brimeto.Sil.SpatialImageProvider;

namespace Brimeto.Sil.Example
{
    /// <summary>
    /// The library's public calls: angle conversion, a telescope rotation, and the licensed factory.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            double ha = SurveyAngles.ToRadian(30);
            double va = SurveyAngles.ToRadian(80);
            SurveyAngles.AnglesToPoint(ha, va, 100, out double x, out double y, out double z);
            Console.WriteLine("Hz 30 deg, V 80 deg, 100 m -> x {0:F3}, y {1:F3}, z {2:F3}", x, y, z);

            SpatialImageFactory.CreateTelescopeToInstrumentRotationProperty(ha, va, out double rotationX, out double rotationY, out double rotationZ);
            Console.WriteLine("Telescope to instrument rotation: {0:F6}, {1:F6}, {2:F6}", rotationX, rotationY, rotationZ);

            // Any exception from CreateSpatialImage is caught and only its message is printed, so
            // Main ends normally whether or not the factory accepts the call.
            try
            {
                SpatialImageFactory.CreateSpatialImage(new IntrinsicProperty(640, 480, 1000), new ExtrinsicCameraRelativeToTelescopeProperty());
                Console.WriteLine("CreateSpatialImage: created");
            }
            catch (Exception ex)
            {
                Console.WriteLine("CreateSpatialImage refused: " + ex.Message);
            }
        }
    }
}
