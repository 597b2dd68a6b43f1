using System;
using System.Collections.Generic;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Defines functions and properties for all components of a stations.
    /// </summary>
    public interface ISpatialImage
    {
        /// <summary>
        /// Gets the list of types of properties attached to this instance.
        /// </summary>
        /// <value>
        /// The property types.
        /// </value>
        IEnumerable<Type> ListPropertyTypes { get; }

        /// <summary>
        /// Calculates the pixel position of any given point in 3D space.
        /// </summary>
        /// <param name="x">
        /// The x position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="y">
        /// The x y position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="z">
        /// The x z position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="normalizedColumn">
        /// The column position the point projection. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position the point projection. This position is normalized between 0 and 1. 
        /// </param>
        void PointToPixel(double x, double y, double z, out double normalizedColumn, out double normalizedRow);

        /// <summary>
        /// Calculates the pixel position of any given point in 3D space.
        /// </summary>
        /// <param name="x">
        /// The x position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="y">
        /// The x y position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="z">
        /// The x z position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="normalizedColumn">
        /// The column position the point projection. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position the point projection. This position is normalized between 0 and 1. 
        /// </param>
        void PointToPixelExtrapolated(double x, double y, double z, out double normalizedColumn, out double normalizedRow);

        /// <summary>
        /// Calculates the point position within the provided distance for any given point in the image.
        /// </summary>
        /// <param name="normalizedColumn">
        /// The column position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="distanceToSubjectInMeter">
        /// The distance to the point in meter.
        /// </param>
        /// <param name="x">
        /// The x position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="y">
        /// The x y position of the point. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="z">
        /// The x z position of the point. The origin being the instrument, must be in meter.
        /// </param>
        void PixelToPoint(
            double normalizedColumn, 
            double normalizedRow, 
            double distanceToSubjectInMeter, 
            out double x, 
            out double y, 
            out double z);

        /// <summary>
        /// Calculates the direction and the position of the given pixel.
        /// </summary>
        /// <param name="normalizedColumn">
        /// The column position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="lensPosX">
        /// The x position of the lens. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="lensPosY">
        /// The y position of the lens. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="lensPosZ">
        /// The z position of the lens. The origin being the instrument, must be in meter.
        /// </param>
        /// <param name="pixelDirX">
        /// The x position of the pixel direction. The origin being the lens.
        /// </param>
        /// <param name="pixelDirY">
        /// The y position of the pixel direction. The origin being the lens.
        /// </param>
        /// <param name="pixelDirZ">
        /// The z position of the pixel direction. The origin being the lens.
        /// </param>
        void PixelToDirection(
            double normalizedColumn,
            double normalizedRow,
            out double lensPosX,
            out double lensPosY,
            out double lensPosZ,
            out double pixelDirX,
            out double pixelDirY,
            out double pixelDirZ);

        /// <summary>
        /// Calculates the horizontal and vertical angle for any given pixel.
        /// </summary>
        /// <param name="normalizedColumn">
        /// The column position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="distanceToSubject">
        /// The distance to the point in meter.
        /// </param>
        /// <param name="ha">
        /// The horizontal angle from the positive y axis measured counterclockwise in radians. 
        /// </param>
        /// <param name="va">
        /// The vertical angle from the positive z axis in radians. 
        /// </param>
        void PixelToAngles(
            double normalizedColumn, 
            double normalizedRow, 
            double distanceToSubject,             
            out double ha, 
            out double va);

        /// <summary>
        /// Gets the principal point pixel position of the camera.
        /// </summary>
        /// <param name="normalizedColumn">
        /// The column position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        void PrincipalPointPixel(out double normalizedColumn, out double normalizedRow);

        /// <summary>
        /// Calculates the pixel position of the telescope aiming point.
        /// </summary>
        /// <param name="normalizedColumn">
        /// The column position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        void GetTelescopeBeam(
            out double normalizedColumn,
            out double normalizedRow);

        /// <summary>
        /// Calculates the pixel position of the telescope aiming point for the given slope distance.
        /// </summary>
        /// <param name="normalizedColumn">
        /// The column position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        /// <param name="normalizedRow">
        /// The row position of the point in the image. This position is normalized between 0 and 1. 
        /// </param>
        void GetTelescopeBeam(
            out double normalizedColumn,
            out double normalizedRow,
            double slopeDistance);       

        /// <summary>
        /// Gets the horizontal field of view in radian.
        /// </summary>
        double HorizontalFieldOfViewInRadian();
        
        /// <summary>
        /// Gets the vertical field of view in radian.
        /// </summary>
        double VerticalFieldOfViewInRadian();

        /// <summary>
        /// Gets the property of the specified type.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the attached <see cref="ISpatialImagingProperty"/>.
        /// </typeparam>
        /// <returns>
        /// The instance of the <see cref="ISpatialImagingProperty"/>
        /// </returns>
        T GetProperty<T>() where T : ISpatialImagingProperty;
    }
}
