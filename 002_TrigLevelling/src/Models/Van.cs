/*
 * Holds per-instrument setup: identifiers, target height, serial, temperature and pressure. All of
 * them are private, so callers can only create or clone a Van.
 */
using System;

namespace TrigLevelling.Models
{
    public class Van : ICloneable
    {
        private int TargetID { get; set; }

        private int Id { get; set; }

        private double Temperature { get; set; }

        private double Pressure { get; set; }

        private double TargetHeight { get; set; }

        private string Serial { get; set; }

        public Van(int id, int targetID, double targetHeight, string serial)
        {
            Id = id;
            TargetID = targetID;
            TargetHeight = targetHeight;
            Serial = serial;
        }

        /// <summary>
        /// Temperature and Pressure are not constructor arguments, so they are copied separately.
        /// The constructor leaves them at 0.
        /// </summary>
        public Van Clone()
        {
            return new Van(Id, TargetID, TargetHeight, Serial)
            {
                Temperature = Temperature,
                Pressure = Pressure
            };
        }

        object ICloneable.Clone() => Clone();
    }
}
