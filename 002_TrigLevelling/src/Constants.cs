/*
 * Holds static state shared across the program: the driver assembly names, a debug switch, the two
 * connected sensors, and the ppm and pressure values derived from them. Sensor1 and Sensor2 must
 * be assigned before GetAvgPressure or either Update method is called.
 */
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces;

namespace TrigLevelling
{
    public class Constants
    {
        public static string DriverAssemblyPath { get; set; } = "Brimeto.Ssi.Driver.SSeries.dll";
        public static string DriverAssemblyPathDebug { get; set; } = "Brimeto.Ssi.Driver.MockTotalStation.dll";
        public static bool DEBUG { get; set; } = false;

        public static bool OnConnectionVan1 { get; set; } = false;
        public static bool OnConnectionVan2 { get; set; } = false;

        public static ISensor Sensor1 { get; set; }

        public static ISensor Sensor2 { get; set; }

        /// <summary>
        /// These can only be changed through UpdatePpmSensor1 or UpdatePpmSensor2, and stay zero
        /// until one of them runs.
        /// </summary>
        public static double PpmSensor1 { get; private set; }

        public static double PpmSensor2 { get; private set; }

        public static double PressureSensor1 { get; set; }

        public static double PressureSensor2 { get; set; }

        public static double GetAvgPpm()
        {
            // Averages the last stored values without querying the sensors, so a sensor never
            // updated adds zero.
            return ((PpmSensor1 + PpmSensor2) / 2);
        }

        public static string GetAvgPressure()
        {
            double pressure = (Sensor1.GetInterface<ISsiPressure>().GetPressure() + Sensor2.GetInterface<ISsiPressure>().GetPressure()) / 2;
            // The average pressure is read live from both sensors and formatted with one decimal
            // in the current culture.
            return string.Format("{0:F1}", pressure);
        }

        public static void UpdatePpmSensor1(string temperature)
        {
            PpmSensor1 = GetPpm(Sensor1, temperature);
        }

        public static void UpdatePpmSensor2(string temperature)
        {
            PpmSensor2 = GetPpm(Sensor2, temperature);
        }

        private static double GetPpm(ISensor sensor, string temperature)
        {
            ISsiPpmCorrectionParameter ppmCorrectionPar;
            double pressure;
            // This is a reference comparison: any sensor that is not Sensor1 is treated as
            // Sensor2.
            if (sensor == Sensor1)
            {
                ppmCorrectionPar = Sensor1.GetInterface<ISsiPpmCorrectionParameter>();
                pressure = Sensor1.GetInterface<ISsiPressure>().GetPressure();
            }
            else
            {
                ppmCorrectionPar = Sensor2.GetInterface<ISsiPpmCorrectionParameter>();
                pressure = Sensor2.GetInterface<ISsiPressure>().GetPressure();
            }
            const double _absoluteTempVal = 273.16; //Offset from Celsius to absolute (Kelvin) temperature
            // The temperature string is parsed with the current culture, so its decimal separator
            // must match the machine's locale.
            double temp = double.Parse(temperature);
            double carrierWaveLength = ppmCorrectionPar.CarrierWaveLength;
            // The result is the sensor's RefractiveIndex minus CarrierWaveLength times pressure,
            // divided by the absolute temperature 273.16 + t.
            return ((ppmCorrectionPar.RefractiveIndex) - carrierWaveLength * pressure / (_absoluteTempVal + temp));
        }


    }

}
