/*
 * Bundles measurement values for logging and printing into one object with getter-only properties
 * set once by the constructor.
 */
using System.Collections.Generic;
using TrigLevelling.Enums;

namespace TrigLevelling.Models
{
    /// <summary>
    /// Immutable snapshot of measurement state for logging and printing
    /// </summary>
    public sealed class MeasurementSnapshot
    {
        // Measurement data for logging
        public List<double> AnglesDifferences { get; }
        /// <summary>
        /// All values are fixed at construction, because every property has only a getter.
        /// </summary>
        public double DistCriteria { get; }
        public Observation PrintObservation { get; }
        public double CorrectedDistanceVan1 { get; }
        public double CorrectedDistanceVan2 { get; }
        public double CurrentDist { get; }
        
        // Corrected values for logging
        public double LogHeight { get; }
        public double LogDist { get; }
        
        // Environmental data
        public string Temperature { get; }
        public Direction Direction { get; }
        /// <summary>
        /// Kept as the plain integer the caller passes.
        /// </summary>
        public int SignedFromVan { get; }
        
        public MeasurementSnapshot(
            List<double> anglesDifferences,
            double distCriteria,
            Observation printObservation,
            double correctedDistanceVan1,
            double correctedDistanceVan2,
            double currentDist,
            double logHeight,
            double logDist,
            string temperature,
            Direction direction,
            int signedFromVan)
        {
            // The list is stored as passed, not copied, so later changes the caller makes to it
            // show through this property.
            AnglesDifferences = anglesDifferences;
            DistCriteria = distCriteria;
            PrintObservation = printObservation;
            CorrectedDistanceVan1 = correctedDistanceVan1;
            CorrectedDistanceVan2 = correctedDistanceVan2;
            CurrentDist = currentDist;
            LogHeight = logHeight;
            LogDist = logDist;
            Temperature = temperature;
            Direction = direction;
            SignedFromVan = signedFromVan;
        }
    }
}
