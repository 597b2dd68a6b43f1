/*
 * Holds one angle reading taken by a Van instrument, together with its face. The values are
 * private and are set only by the constructor or copied by Clone.
 */
using System;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace TrigLevelling.Models
{
    public class Measure : ICloneable
    {
        private Van _van;

        public Measure()
        {
        }

        public Measure(Van totalstation, double horizontalAngle, double verticalAngle, InstrumentFace face)
        {
            VerticalAngle = verticalAngle;
            // Distance starts at -1 for a reading that has angles only.
            Distance = -1;
            _van = totalstation;
            HorizontalAngle = horizontalAngle;
            Face = face;
        }

        private double Distance { get; set; }

        private double HorizontalAngle { get; set; }

        private double VerticalAngle { get; set; }
        private InstrumentFace Face { get; set; }

        /// <summary>
        /// The Van is cloned too, so the copy shares no instrument object. A null Van from the
        /// parameterless constructor stays null.
        /// </summary>
        public Measure Clone()
        {
            return new Measure()
            {
                _van = _van?.Clone(),
                Distance = Distance,
                HorizontalAngle = HorizontalAngle,
                VerticalAngle = VerticalAngle,
                Face = Face,
            };
        }

        object ICloneable.Clone() => Clone();
    }
}
