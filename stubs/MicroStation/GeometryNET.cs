// Stand-in for MicroStation's Bentley.GeometryNET: only the members RoadWidth calls, with real math.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bentley.GeometryNET
{
    public struct DPoint3d
    {
        public double X, Y, Z;

        public DPoint3d(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }
    }

    public struct DVector3d
    {
        public double X, Y, Z;

        internal DVector3d(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        public DVector3d(DPoint3d start, DPoint3d end) : this(end.X - start.X, end.Y - start.Y, end.Z - start.Z)
        {
        }

        internal double Magnitude => Math.Sqrt(X * X + Y * Y + Z * Z);

        public Angle AngleXY => Angle.FromRadians(Math.Atan2(Y, X));

        // Signed angle in the XY plane from this vector to other, positive counterclockwise.
        public Angle AngleToXY(DVector3d other)
        {
            return Angle.FromRadians(Math.Atan2(X * other.Y - Y * other.X, X * other.X + Y * other.Y));
        }

        public bool TryScaleToLength(double length, out DVector3d result, out double originalLength)
        {
            originalLength = Magnitude;
            if (originalLength == 0)
            {
                result = this;
                return false;
            }
            double f = length / originalLength;
            result = new DVector3d(X * f, Y * f, Z * f);
            return true;
        }
    }

    public struct DSegment3d
    {
        public DPoint3d StartPoint { get; set; }

        public DPoint3d EndPoint { get; set; }

        public DSegment3d(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            StartPoint = new DPoint3d(x0, y0, z0);
            EndPoint = new DPoint3d(x1, y1, z1);
        }

        public double Length => new DVector3d(StartPoint, EndPoint).Magnitude;

        public double LengthXY => Math.Sqrt(Math.Pow(EndPoint.X - StartPoint.X, 2) + Math.Pow(EndPoint.Y - StartPoint.Y, 2));

        public DPoint3d PointAtFraction(double f)
        {
            return new DPoint3d(StartPoint.X + f * (EndPoint.X - StartPoint.X), StartPoint.Y + f * (EndPoint.Y - StartPoint.Y), StartPoint.Z + f * (EndPoint.Z - StartPoint.Z));
        }
    }

    public struct DPlane3d
    {
        internal DPoint3d Origin;

        public DVector3d Normal;

        public DPlane3d(DPoint3d origin, DVector3d normal)
        {
            Origin = origin; Normal = normal;
        }

        // Where the segment's line meets the plane: fraction along the segment (NaN when parallel) and the point.
        public static bool Intersect(DPlane3d plane, DSegment3d segment, out double fraction, out DPoint3d point)
        {
            DVector3d n = plane.Normal;
            DVector3d d = new DVector3d(segment.StartPoint, segment.EndPoint);
            DVector3d w = new DVector3d(segment.StartPoint, plane.Origin);
            double denominator = n.X * d.X + n.Y * d.Y + n.Z * d.Z;
            fraction = denominator == 0 ? double.NaN : (n.X * w.X + n.Y * w.Y + n.Z * w.Z) / denominator;
            point = segment.PointAtFraction(fraction);
            return !double.IsNaN(fraction);
        }
    }

    public struct DMatrix3d
    {
        internal double[] M;

        internal DMatrix3d(double xx, double xy, double xz, double yx, double yy, double yz, double zx, double zy, double zz)
        {
            M = new[] { xx, xy, xz, yx, yy, yz, zx, zy, zz };
        }

        public static DMatrix3d XYRotation(Angle angle)
        {
            double c = Math.Cos(angle.Radians), s = Math.Sin(angle.Radians);
            return new DMatrix3d(c, -s, 0, s, c, 0, 0, 0, 1);
        }
    }

    public struct Angle
    {
        internal double Radians { get; private set; }

        public double Degrees => Radians * 180 / Math.PI;

        public static Angle PI => FromRadians(Math.PI);

        internal static Angle FromRadians(double radians)
        {
            return new Angle { Radians = radians };
        }

        public static Angle operator *(Angle a, double f) => FromRadians(a.Radians * f);

        public static Angle operator +(Angle a, Angle b) => FromRadians(a.Radians + b.Radians);
    }

    public class CurvePrimitive
    {
        internal List<DPoint3d> Points;

        internal CurvePrimitive(IEnumerable<DPoint3d> points)
        {
            Points = points.ToList();
        }

        internal IEnumerable<DSegment3d> Segments => Points.Skip(1).Select((p, i) => new DSegment3d { StartPoint = Points[i], EndPoint = p });

        public bool TryGetLine(out DSegment3d segment)
        {
            segment = Segments.First();
            // The kind of a primitive here comes only from its point count: two points make a line
            // and more make a line string. MicroStation's primitive keeps the type it was made
            // with, so a two-point line string there answers TryGetLineString rather than
            // TryGetLine.
            return Points.Count == 2;
        }

        // Fills points for a line string; leaves the list empty for anything else.
        public bool TryGetLineString(List<DPoint3d> points)
        {
            points.Clear();
            if (Points.Count > 2)
            {
                points.AddRange(Points);
            }
            return points.Count > 0;
        }
    }

    public class CurveVector : List<CurvePrimitive>
    {
        public CurvePrimitive GetPrimitive(int index)
        {
            return this[index];
        }

        // Length-weighted centroid of the wire.
        public bool WireCentroid(out double length, out DPoint3d centroid)
        {
            var segments = this.SelectMany(p => p.Segments).ToList();
            length = segments.Sum(s => s.Length);
            double x = 0, y = 0, z = 0;
            foreach (DSegment3d s in segments)
            {
                DPoint3d m = s.PointAtFraction(0.5);
                x += m.X * s.Length; y += m.Y * s.Length; z += m.Z * s.Length;
            }
            centroid = length == 0 ? segments[0].StartPoint : new DPoint3d(x / length, y / length, z / length);
            return length > 0;
        }
    }
}
