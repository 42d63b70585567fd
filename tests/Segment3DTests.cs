/*
 * Checks Segment3D: Delta is P2 minus P1 per component, ends given as points are copied, and a
 * default segment starts at the origin with a settable P2.
 */
using GpsMapsNMEA.Geometry;
using Xunit;

namespace GpsMapsNMEA.Tests
{
   public class Segment3DTests
   {
      [Fact]
      public void DeltaIsP2MinusP1()
      {
         // (4,6,2) minus (1,2,3) gives (3,4,-1).
         Point3D delta = new Segment3D(1, 2, 3, 4, 6, 2).Delta;
         Assert.Equal(new[] { 3.0, 4.0, -1.0 }, new[] { delta.X, delta.Y, delta.Z });
      }

      [Fact]
      public void EndsAreCopiedFromPointsAndZeroWhenEmpty()
      {
         Point3D p1 = new Point3D(1, 1, 1);
         Segment3D segment = new Segment3D(p1, new Point3D(2, 3, 4));
         Assert.NotSame(p1, segment.P1);
         Point3D delta = segment.Delta;
         Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { delta.X, delta.Y, delta.Z });

         Segment3D empty = new Segment3D();
         empty.P2 = new Point3D(5, 0, 0);
         Assert.Equal(5.0, empty.Delta.X);
         Assert.Equal(0.0, empty.P1.Y);
      }
   }
}
