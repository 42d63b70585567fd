using System;
using System.Globalization;

namespace GpsMapsNMEA
{
   /// <summary>
   /// Reads the NMEA sentences of a GPS receiver from standard input and prints each new position
   /// </summary>
   static class Program
   {
      /// <summary>
      /// Hands each line to NMEA.ReadSentence and prints latitude, longitude and speed in km/h
      /// for every sentence that gives a new position, until the end of the input.
      /// </summary>
      public static void Main()
      {
         NMEA nmea = new NMEA();
         string line;
         while ((line = Console.ReadLine()) != null)
         {
            if (nmea.ReadSentence(line) && nmea.NewPosition)
               Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}",
                                               nmea.Latitude, nmea.Longitude, nmea.Speedkmh));
         }
      }
   }
}
