using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.Vision;

namespace TrigLevelling
{
    public class Constants
    {
        //Activates all debugging methods
        public static bool DEBUG;

        //Driver paths
        public static string driverAssemblyPath = "Brimeto.Ssi.Driver.SSeries.dll";
        public static string driverAssemblyPathDebug = "Brimeto.Ssi.Driver.MockTotalStation.dll";

        //Variables for when the instruments are connected to the program
        public static bool OnConnectionVan1 = false;
        public static bool OnConnectionVan2 = false;

        //Provider instances
        public static ISensor sensor1;
        public static ISensor sensor2;


        //Global variables for the variables of the P2DF
        public static double ppmSensor1;
        public static double ppmSensor2;
        public static double pressureSensor1;
        public static double pressureSensor2;

        /// <summary>
        /// Get the avg PPM value
        /// </summary>
        /// <returns></returns>
        public static double GetAvgPPM()
        {
            // Plain mean of the last stored values for both instruments; it does not query the
            // sensors.
            return (ppmSensor1 + ppmSensor2) / 2;
        }
        public static string GetAvgPressure()
        {
            // Both sensors must be connected, since pressure is read live from each; the result
            // has one decimal, e.g. 1012.35 and 1013.05 give "1012.7".
            double average = (sensor1.GetInterface<ISsiPressure>().GetPressure() + sensor2.GetInterface<ISsiPressure>().GetPressure()) / 2.0;
            return string.Format("{0:F1}",average);
        }
        /// <summary>
        /// Updates the PPM values of the reduced standpoints, calculated by Brimeto
        /// </summary>
        /// <param name="temperature"></param>
        public static void UpdatePPMSensor1(string temperature)
        {
            ppmSensor1 = GetPPM(sensor1, temperature);
        }
        /// <summary>
        /// Updates the PPM values of the reduced standpoints, calculated by Brimeto
        /// </summary>
        /// <param name="temperature"></param>
        public static void UpdatePPMSensor2(string temperature)
        {
            ppmSensor2 = GetPPM(sensor2, temperature);
        }

        /// <summary>
        /// Gets the PPM value from the sensor, temperature and pressure
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="temperature"></param>
        /// <returns></returns>
        private static double GetPPM(ISensor sensor, string temperature)
        {
            ISsiPpmCorrectionParameter refCalc;
            double pressure;

            // Any sensor other than sensor1 is treated as sensor2.
            if (sensor == sensor1)
            {
                refCalc = sensor1.GetInterface<ISsiPpmCorrectionParameter>();
                pressure = sensor1.GetInterface<ISsiPressure>().GetPressure();
            }
            else
            {
                refCalc = sensor2.GetInterface<ISsiPpmCorrectionParameter>();
                pressure = sensor2.GetInterface<ISsiPressure>().GetPressure();
            }
            // Parsed with the current culture, unlike the invariant parsing of the files, so the
            // decimal separator must match the system setting.
            double temp = double.Parse(temperature);

            double carrierWaveLength = refCalc.CarrierWaveLength;

            // 273.16 turns the Celsius temperature into kelvin for the pressure over temperature
            // term.
            return refCalc.RefractiveIndex - carrierWaveLength * pressure / (273.16d + temp);
        }
    }
}
