/*
 * Checks the NMEA parser with xUnit: checksum validation, conversion of RMC position and speed
 * fields, refusal of sentences that give no new position, and Program.Main end to end with
 * redirected console streams. Each test builds its own NMEA instance.
 */
using System;
using System.IO;
using Xunit;

namespace GpsMapsNMEA.Tests
{
   public class NMEATests
   {
      /// <summary>
      /// A valid RMC sentence with checksum 6A; its fields give 48 deg 07.038 min N, 11 deg 31.000
      /// min E and 22.4 knots.
      /// </summary>
      const string Fix = "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A";

      [Fact]
      public void ChecksumIsTheXorBetweenDollarAndStar()
      {
         NMEA nmea = new NMEA();
         Assert.Equal("6A", nmea.GetChecksum(Fix));
         Assert.True(nmea.IsValid(Fix));
      }

      /// <summary>
      /// Refused in order: wrong checksum, lowercase hex digit, a third character after the star,
      /// and no star at all.
      /// </summary>
      [Theory]
      [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6B")]
      [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6a")]
      [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A0")]
      [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W")]
      public void IsValidRefusesAnyOtherChecksum(string sentence)
      {
         Assert.False(new NMEA().IsValid(sentence));
      }

      [Fact]
      public void ReadSentenceSetsThePosition()
      {
         NMEA nmea = new NMEA();
         Assert.True(nmea.ReadSentence(Fix));
         Assert.True(nmea.NewPosition);
         // Degrees and minutes become decimal degrees: 48 + 7.038/60 = 48.1173 and 11 + 31.000/60
         // = 11.516667; 22.4 knots times 1.852 gives 41.4848 km/h.
         Assert.Equal(48.1173, nmea.Latitude, 4);
         Assert.Equal(11.516667, nmea.Longitude, 6);
         Assert.Equal(41.4848, nmea.Speedkmh, 6);
      }

      [Fact]
      public void EmptySpeedAndTrackAngleAreSkipped()
      {
         NMEA nmea = new NMEA();
         // Empty speed and track fields still count as a fix, and the speed stays 0.
         Assert.True(nmea.ReadSentence("$GPRMC,123519,A,4807.038,N,01131.000,E,,,230394,003.1,W*66"));
         Assert.True(nmea.NewPosition);
         Assert.Equal(48.1173, nmea.Latitude, 4);
         Assert.Equal(0.0, nmea.Speedkmh);
      }

      [Fact]
      public void SouthAndWestAreNegative()
      {
         NMEA nmea = new NMEA();
         Assert.True(nmea.ReadSentence("$GPRMC,225446,A,3351.650,S,07036.250,W,010.0,090.0,191194,020.3,E*74"));
         // S and W negate the value: 33 + 51.650/60 = 33.8608333 and 70 + 36.250/60 = 70.6041667.
         Assert.Equal(-33.8608333, nmea.Latitude, 6);
         Assert.Equal(-70.6041667, nmea.Longitude, 6);
      }

      /// <summary>
      /// Wrong checksum, a GGA sentence, an RMC with extra fields, status V with empty fields, and
      /// an empty latitude.
      /// </summary>
      [Theory]
      [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6B")]
      [InlineData("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47")]
      [InlineData("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W,A,X*73")]
      [InlineData("$GPRMC,225450,V,,,,,,,191194,,*30")]
      [InlineData("$GPRMC,225446,A,,N,07036.250,W,010.0,090.0,191194,020.3,E*70")]
      public void ReadSentenceRefusesWithNoNewPosition(string sentence)
      {
         NMEA nmea = new NMEA();
         // Reading a valid fix first means the assertion below shows that a refused sentence
         // clears NewPosition.
         nmea.ReadSentence(Fix);
         Assert.False(nmea.ReadSentence(sentence));
         Assert.False(nmea.NewPosition);
      }

      [Fact]
      public void ProgramPrintsEachNewPosition()
      {
         TextReader stdin = Console.In;
         TextWriter stdout = Console.Out;
         StringWriter output = new StringWriter();
         try
         {
            Console.SetIn(new StringReader(Fix + "\n$GPRMC,225450,V,,,,,,,191194,,*30\n"
               + "$GPRMC,225446,A,3351.650,S,07036.250,W,010.0,090.0,191194,020.3,E*74\n"));
            Console.SetOut(output);
            Program.Main();
         }
         finally
         {
            // Restored in finally so that a failing Main still leaves later tests with the real
            // console.
            Console.SetIn(stdin);
            Console.SetOut(stdout);
         }
         string[] lines = output.ToString().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
         // The V sentence prints nothing, so three inputs give two lines; TrimEnd drops a carriage
         // return that WriteLine may leave before the split newline.
         Assert.Equal(2, lines.Length);
         Assert.StartsWith("48.1173 11.516666", lines[0]);
         Assert.EndsWith(" 41.4848", lines[0].TrimEnd());
         Assert.StartsWith("-33.860833", lines[1]);
      }
   }
}
