using System;
using System.Collections.Generic;

namespace TrigLevelling
{
    public class MeasureRound
    {
        public List<Measure> list;
        public string timestamp;

        public double[] middelSats;
        public double middelHojdeSats;

        public double offset;

        public double tilVinkel;

        public double[] signedValue;

        public double[] vinkelKorrektion;

        public double heightDifference;
        public double vinkelKorrektionDifference;

        public List<double> vinkelKorrektionValue;
        public double distanceControlValueVan1;
        public double distanceControlValueVan2;
        public double distanceControlCriteria;
        public double distanceControlValueTotal;

        public double distanceVan1;
        public double distanceVan2;
        public double verticalAngle1Van1;
        public double verticalAngle2Van1;
        public double verticalAngle1Van2;
        public double verticalAngle2Van2;

        public double heighDifferenceVan1;
        public double heighDifferenceVan2;

        public MeasureRound()
        {
            list = new List<Measure>();
            // The timestamp is UTC ticks as text, so rounds created later sort after earlier ones.
            timestamp = DateTime.UtcNow.Ticks.ToString();
        }

        public MeasureRound(
            double distanceVan1,
            double distanceVan2,
            double verticalAngle1Van1,
            double verticalAngle2Van1,
            double verticalAngle1Van2,
            double verticalAngle2Van2) : this()
        {
            this.distanceVan1 = distanceVan1;
            this.distanceVan2 = distanceVan2;
            this.verticalAngle1Van1 = verticalAngle1Van1;
            this.verticalAngle2Van1 = verticalAngle2Van1;
            this.verticalAngle1Van2 = verticalAngle1Van2;
            this.verticalAngle2Van2 = verticalAngle2Van2;
        }

        public double GetAngleCorrection(
            double distance, 
            double horizontalDist, 
            double verticalAngle1,
            double verticalAngle2, 
            double targetHeight, 
            double curvation)
        {
            //Middel af VC1 og VC2 (Der er en fejl, så her bruger vi -VC2)
            double verticalAngle = (verticalAngle1 + 400 - verticalAngle2) / 2;

            //Grønt kryds (Projektionslængden af skråafstanden på planet)
            double gk = Math.Cos(Math.PI * verticalAngle / 200);

            //Længde af linjen som finder L2 forfra, men i andet koordinatsystem.
            double ja = distance * gk;

            //Humps bue omvendt
            double ac = Math.Asin(0.5 * horizontalDist / curvation) * 200 / Math.PI;

            double cb = targetHeight;

            //Længden af linjen som finder L2 fra start til slut
            double ab = Math.Sqrt(horizontalDist * horizontalDist + (ja - cb) * (ja - cb));

            //DLF
            return 200 * Math.Asin( targetHeight / ab * Math.Sin(Math.PI * verticalAngle / 200)) / Math.PI - ac + verticalAngle;
        }

        //returns the misklosning fra begge vinkler til trig målinger
        public static double GetMS(double hd1, double hd2)
        {
            return (Math.Abs(hd1) + Math.Abs(hd2)) / 2;
        }

        /// <summary>
        /// Returns the corrected height difference for an observation with a given prism constant
        /// All units are metre and gon.
        /// </summary>
        /// <param name="targetHeight"></param>
        /// <param name="verticalAngle1"></param>
        /// <param name="verticalAngle2"></param>
        /// <param name="distance"></param>
        /// <param name="ppm"></param>
        /// <param name="prismconstant"></param>
        /// <returns></returns>
        public static double GetHeightDifference(double targetHeight, double verticalAngle1, double verticalAngle2, double distance, double ppm, double prismconstant)
        {
            // The prism constant is applied before the ppm scale, so the scale acts on the
            // corrected distance; 100 m at 10 ppm adds 0.001 m.
            distance = distance + prismconstant;

            //The distance from store punkt betjening (Gains tilordnes)
            double gainedDistance = distance + distance * ppm * Math.Pow(10, -6);

            //Middelvinkeln Vc1 og -Vc2 (-Vc2 fordi Brimeto Tpoland ikke er udviklet til gon)
            double verticalAngle = (verticalAngle1 + 400 - verticalAngle2) / 2;

            //Projectionslængden af den korrigerede skråafstand på vinklen Vc1
            double gk = Math.Cos(Math.PI * verticalAngle / 200);

            //Længden som linjen over målpunktet, både forfra og omvendt, som skal korrgeres til middel
            double detAntog = gainedDistance * gk - targetHeight;

            //Niveaukorrektion
            return (1 - Init.Refraction) / 2 / Init.EarthCurvation * gainedDistance * gainedDistance * Math.Sin(Math.PI * verticalAngle / 200) * Math.Sin(Math.PI * verticalAngle / 200) + detAntog;
        }

        /// <summary>
        /// Adds a measurement to the round
        /// </summary>
        /// <param name="measure"></param>
        public void Add(Measure measure)
        {
            list.Add(measure);
        }

        public override string ToString()
        {
            return vinkelKorrektionDifference.ToString();
        }
    }
}
