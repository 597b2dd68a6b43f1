using System;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Defines the distortion of the inner camera parameters (inner orientation).
    /// </summary>
    public class IntrinsicDistortionProperty : IIntrinsicDistortionProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntrinsicDistortionProperty"/> class.
        /// </summary>
        /// <param name="type">
        /// Type of used lens type.
        /// </param>
        /// <param name="angularMagnification">
        /// Angular magnification of the lens:
        /// vertical image size /2 / atan /0.5 * VerticalFieldOfViewInRadians).
        /// </param>
        /// <param name="symmetric2">
        /// The model coefficient for second order radial distortion.
        /// </param>
        /// <param name="symetric4">
        /// The model coefficient for fourth order radial distortion.
        /// </param>
        /// <param name="symmetric6">
        /// The model coefficient for sixth order radial distortion.
        /// </param>
        /// <param name="symmetric8">
        /// The model coefficient for eighth order radial distortion.
        /// </param>
        /// <param name="asymmetricRow">
        /// The model coefficient for nth order asymmetric distortion.
        /// </param>
        /// <param name="asymmetricCol">
        /// The model coefficient for nth order asymmetric distortion.
        /// </param>
        public IntrinsicDistortionProperty(
            LensType type,
            double angularMagnification,
            double symmetric2, 
            double symetric4, 
            double symmetric6,
            double symmetric8,
            double asymmetricRow,
            double asymmetricCol)
        {
            // Only the magnification is validated here; the public setter below can still assign
            // zero or a negative value afterwards.
            if (angularMagnification <= 0)
                throw new ArgumentOutOfRangeException("angularMagnification", "Must be positive and different from zero.");

            // The distortion coefficients are accepted unchecked, so zero, negative and non-finite
            // values are all stored as given.
            Lens = type;
            AngularMagnification = angularMagnification;
            Symmetric2 = symmetric2;
            Symmetric4 = symetric4;
            Symmetric6 = symmetric6;
            Symmetric8 = symmetric8;
            AsymmetricRow = asymmetricRow;
            AsymmetricCol = asymmetricCol;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="IntrinsicDistortionProperty"/> class.
        /// </summary>
        public IntrinsicDistortionProperty()
            :
                this(LensType.Rectilinear, 1d, 0d, 0d, 0d, 0d, 0d, 0d) 
        {
        }

        #region Our properties

        /// <summary>
        /// Gets or sets the type of lens.
        /// </summary>
        public LensType Lens { get; set; }

        /// <summary>
        /// Angular magnification of the lens:
        /// vertical image size /2 / atan /0.5 * VerticalFieldOfViewInRadians).
        /// </summary>
        public double AngularMagnification { get; set; }        

        /// <summary>
        /// The model coefficient for second order radial distortion.
        /// </summary>
        public double Symmetric2 { get; set; }

        /// <summary>
        /// The model coefficient for fourth order radial distortion.
        /// </summary>
        public double Symmetric4 { get; set; }

        /// <summary>
        /// The model coefficient for sixth order radial distortion.
        /// </summary>
        public double Symmetric6 { get; set; }

        /// <summary>
        /// The model coefficient for eighth order radial distortion.
        /// </summary>
        public double Symmetric8 { get; set; }

        /// <summary>
        /// The model coefficient for nth order asymmetric distortion.
        /// </summary>
        public double AsymmetricRow { get; set; }

        /// <summary>
        /// The model coefficient for nth order asymmetric distortion.
        /// </summary>
        public double AsymmetricCol { get; set; }
       
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The lens type is written with its enum name, and the other values use invariant
            // culture. The field order matches the constructor arguments.
            return string.Join(
                ", ",
                new string[]
                {
                    Lens.ToString(),
                    AngularMagnification.ToString(CultureInfo.InvariantCulture),
                    Symmetric2.ToString(CultureInfo.InvariantCulture),
                    Symmetric4.ToString(CultureInfo.InvariantCulture),
                    Symmetric6.ToString(CultureInfo.InvariantCulture),
                    Symmetric8.ToString(CultureInfo.InvariantCulture),
                    AsymmetricRow.ToString(CultureInfo.InvariantCulture),
                    AsymmetricCol.ToString(CultureInfo.InvariantCulture)
                });
        }
    }
}
