namespace GpsMapsNMEA.Geometry
{
   /// <summary>
   /// Represents a point in the 3D physical space.
   /// </summary>
   class Point3D
   {
      /// <summary>
      /// The X coordinate.
      /// </summary>
      double _x;

      public double X
      {
         get { return _x; }
      }

      /// <summary>
      /// The Y coordinate.
      /// </summary>
      double _y;

      public double Y
      {
         get { return _y; }
      }

      /// <summary>
      /// The Z coordinate.
      /// </summary>
      double _z;

      public double Z
      {
         get { return _z; }
      }

      /// <summary>
      /// Default constructor, the coordinates are zero.
      /// </summary>
      public Point3D()
      {
      }

      /// <summary>
      /// Constructor with coordinates.
      /// </summary>
      public Point3D(double x, double y, double z)
      {
         _x = x;
         _y = y;
         _z = z;
      }

      /// <summary>
      /// Copy constructor, takes the coordinates of an existing point.
      /// </summary>
      public Point3D(Point3D p)
         : this(p.X, p.Y, p.Z)
      {
      }

      /// <summary>
      /// The difference of two points, component by component.
      /// </summary>
      public static Point3D operator -(Point3D a, Point3D b)
      {
         return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
      }
   }
}
