namespace GpsMapsNMEA.Geometry
{
   /// <summary>
   /// Represents a segment in the 3Dphysical space.
   /// </summary>
   class Segment3D
   {
      /// <summary>
      /// The first end of the segment.
      /// </summary>
      Point3D _p1;

      /// <summary>
      /// Setting P1 stores the given reference as is; unlike the constructor, no new Point3D is
      /// built from it.
      /// </summary>
      public Point3D P1
      {
         get { return _p1; }
         set { _p1 = value; }
      }

      /// <summary>
      /// The second end of the segment.
      /// </summary>
      Point3D _p2;

      /// <summary>
      /// Setting P2 stores the given reference as is, just like P1.
      /// </summary>
      public Point3D P2
      {
         get { return _p2; }
         set { _p2 = value; }
      }

      /// <summary>
      /// Calculates the difference between the two ends of the segment.
      /// </summary>
      public Point3D Delta
      {
         // Points from P1 to P2, so swapping the ends reverses the sign of every component.
         get { return P2 - P1; }
      }

      /// <summary>
      /// Default constructor, the coordinates of the points are zero.
      /// </summary>
      public Segment3D()
      {
         _p1 = new Point3D();
         _p2 = new Point3D();
      }

      /// <summary>
      /// Constructor with coordinates, use coordinates to build a new instance.
      /// </summary>
      public Segment3D(double x1, double y1, double z1, double x2, double y2, double z2)
      {
         _p1 = new Point3D(x1, y1, z1);
         _p2 = new Point3D(x2, y2, z2);
      }

      /// <summary>
      /// Constructor with objects, use existing object to build a new instance.
      /// </summary>
      public Segment3D(Point3D p1, Point3D p2)
      {
         // Each end is built as a new Point3D from the argument instead of storing the caller's
         // reference.
         _p1 = new Point3D(p1);
         _p2 = new Point3D(p2);
      }
   }
}
