using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Northwoods.Go.Instruments {
  /// <summary>
  /// This interface is for accessing the graduations of a <see cref="GraduatedScale"/>.
  /// It is primarily used internally by the instrument classes that use graduated scales.
  /// </summary>
  public partial interface IGraduatedScale {
    /// <summary>
    /// This is the lower bound of the scale as a number, regardless of orientation.
    /// </summary>
    double Minimum { get; set; }
    /// <summary>
    /// This is the upper bound of the scale as a number, regardless of orientation.
    /// </summary>
    double Maximum { get; set; }
    /// <summary>
    /// This is the difference between <see cref="Maximum"/> and <see cref="Minimum"/>.
    /// </summary>
    double Range { get; }

    /// <summary>
    /// This method computes the point on the plane corresponding to the specified number on the scale.
    /// </summary>
    /// <param name="val">a number on the scale</param>
    /// <returns>The point in document coordinates corresponding to the given number</returns>
    /// <remarks>
    /// <para>
    /// If you want to do anything with the point returned, you are likely to need to transform
    /// document coordinates to view coordinates by calling
    /// <see cref="GoView.DocPosToViewPos(PointF)"/>
    /// or possibly also by calling <see cref="GoView.CalculatePPM()"/>, depending on whether
    /// you need to work with screen coordinates or transformed document coordinates that may be different
    /// when the view is being printed or exported.
    /// </para>
    /// <para>
    /// If you want to compute the inverse of this operation, that is to map a point on the plane
    /// back to a number on the scale, see <see cref="GetValueAtPoint(PointF)" />.
    /// </para>
    /// </remarks>
    PointF GetPointForValue(double val);

    /// <summary>
    /// This method computes the number on the scale corresponding to the specified point on the plane.
    /// </summary>
    /// <param name="p">a point in document coordinates</param>
    /// <returns>The number on the scale corresponding to the given point.</returns>
    /// <remarks>
    /// <para>
    /// If you have a point expressed in view coordinates, you will want to use the
    /// document point returned by calling <see cref="GoView.ViewPosToDocPos(PointF)"/>
    /// to get a point in document coordinates.
    /// </para>
    /// <para>
    /// If you want to compute the inverse of this operation, that is to map a number
    /// on the scale back to a point on the plane, see <see cref="GetPointForValue(double)"/>.
    /// </para>
    /// </remarks>
    double GetValueAtPoint(PointF p);

    /// <summary>
    /// Return whether an arbitrary line between p1 and p2 intersects anywhere
    /// on the scale, and return the scale value where the intersection occurs.
    /// Any line crossing the scale is considered to intersect it, regardless of length.
    /// </summary>
    bool IntersectionWithLine(PointF p1, PointF p2, out double val);
  } // interface IGraduatedScale
} // namespace
