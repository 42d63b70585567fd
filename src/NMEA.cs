/*
 * Parses GPS receiver sentences of the $GPRMC form into a running state of time, latitude,
 * longitude, speed and bearing. ReadSentence first checks the trailing two-digit hex checksum
 * through IsValid and GetChecksum. It then splits the body on commas and walks the tokens, using
 * the NMEA_PARAMETER row for that sentence to decide how each position is read. Parsed values stay
 * in private fields between calls, so the date and time of day in _last_time are merged across
 * sentences. The Latitude, Longitude and Speedkmh properties report whatever the latest handled
 * fields left behind, and NewPosition tells whether the last call touched a coordinate field.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace GpsMapsNMEA
{
   /// <summary>
   /// Read and interpret NMEA data for gps receivers
   /// </summary>
   class NMEA
   {
      /// <summary>
      /// provides an indicator whether or not we have seen a new position in parsing of NMEA sentence
      /// </summary>
      public bool _new_position = false;

      /// <summary>
      /// the possible types of the NMEA fields
      /// </summary>
      enum DataType
      {
         /// <summary>
         /// These values name field meanings only; the position of each field inside a sentence is
         /// given by the NMEA_PARAMETER row, not by the enum number.
         /// </summary>
         SENTENCE = 0,
         HOUR,
         LATITUDE,
         LATITUDE_HEMISPHERE,
         LONGITUDE,
         LONGITUDE_HEMISPHERE,
         FIX_QUALITY,
         NB_SATELLITES,
         HORIZONTAL_DILUTION,
         ALTITUDE_SEA,
         ALTITUDE_SEA_UNIT,
         HEIGHT_GEOID,
         HEIGHT_GEOID_UNIT,
         SECONDS_DGPS_UPDATE,
         DGPS_STATION_ID,
         PRN,
         FIX_SELECTION,
         FIX,
         NUMBER_OF_SENTENCES,
         SENTENCE_NUMBER,
         PDOP,
         VERTICAL_DILUTION,
         ELEVATION,
         AZIMUTH,
         SNR,
         STATUS,
         SPEED,
         TRACK_ANGLE,
         DATE,
         MAGNETIC_VARIATION,
         MAGNETIC_VARIATION_DIRECTION,
         MODE_INDICATOR
      }

      /// <summary>
      /// Mirrors _new_position, which ReadSentence clears on entry and sets when it handles any
      /// latitude or longitude field.
      /// </summary>
      public bool NewPosition
      {
         get { return _new_position; }
      }

      /// <summary>
      /// the NMEA sentences we can recognise
      /// </summary>
      string[] NMEA_SENTENCE = { "$GPRMC" };

      /// <summary>
      /// the NMEA data container
      /// each sentence has a set of fields
      /// each field has a specific type
      /// </summary>
      DataType[][] NMEA_PARAMETER = {
                       //0=GPRMC
                       new DataType[] {  DataType.SENTENCE,
                                         DataType.HOUR,
                                         DataType.STATUS,
                                         DataType.LATITUDE,
                                         DataType.LATITUDE_HEMISPHERE,
                                         DataType.LONGITUDE,
                                         DataType.LONGITUDE_HEMISPHERE,
                                         DataType.SPEED,
                                         DataType.TRACK_ANGLE,
                                         DataType.DATE,
                                         DataType.MAGNETIC_VARIATION,
                                         DataType.MAGNETIC_VARIATION_DIRECTION,
                                         DataType.MODE_INDICATOR
                       },
                    };

      /// <summary>
      /// DateTime placeholder
      /// </summary>
      DateTime _last_time = DateTime.MinValue;

      /// <summary>
      /// latitude value of last position
      /// </summary>
      double _last_latitude;

      /// <summary>
      /// longitude value of last position
      /// </summary>
      double _last_longitude;

      /// <summary>
      /// bearing value of last movement
      /// </summary>
      double _last_bearing;

      /// <summary>
      /// speed value of last movement
      /// </summary>
      double _last_speed;

      public NMEA()
      {

      }

      /// <summary>
      /// Processes a given NMEA sentence and extracts its data content
      /// </summary>
      /// <param name="sentence">the given NMEA sentence</param>
      /// <returns>true if the NMEA sentence could successfully be processed and more valuable position information is still available</returns>
      public bool ReadSentence(string sentence)
      {
         // Cleared first so that a rejected or non-position sentence never reports the previous
         // call's position as new.
         _new_position = false;

         //strip off the checksum for now
         if (!IsValid(sentence))
            return false;

         // IsValid has already required exactly two characters after the first '*', so IndexOf
         // finds it here; the body keeps the sentence name as token 0.
         string sentence_body = sentence.Substring(0, sentence.IndexOf("*"));
         string[] tokens = sentence_body.Split(',');
         // A fixed '.' decimal separator makes parsing independent of the current culture, which
         // could otherwise expect a comma and misread values such as 4807.038.
         NumberFormatInfo decimal_info = new NumberFormatInfo();
         decimal_info.NumberDecimalSeparator = ".";
         decimal_info.NumberGroupSeparator = ",";
         decimal_info.NumberGroupSizes = new int[] { 3 };

         // Index i ties each recognised sentence name to the row of field types with the same
         // index in NMEA_PARAMETER.
         for (int i = 0; i < NMEA_SENTENCE.Length; i++)
         {
            // Sentences with fewer fields pass, but ones with more tokens than the row has types
            // (13 for $GPRMC) are rejected, which keeps NMEA_PARAMETER[i][j] in range below.
            if ((tokens[0] == NMEA_SENTENCE[i]) && (tokens.Length <= NMEA_PARAMETER[i].Length))
            {
               // Starts at 1 because token 0 is the sentence name already matched above.
               for (int j = 1; j < tokens.Length; j++)
               {
                  switch (NMEA_PARAMETER[i][j])
                  {
                     case DataType.SENTENCE:
                        break;
                     case DataType.MAGNETIC_VARIATION:
                        break;
                     case DataType.ALTITUDE_SEA:
                        if (tokens[j].Length > 0)
                           double.Parse(tokens[j], decimal_info);
                        break;
                     case DataType.DATE:
                        {
                           // The field is ddmmyy: characters 0-1 give the day, 2-3 the month and
                           // 4-5 a two-digit year added to 2000, while the time of day set earlier
                           // from the HOUR field is carried over.
                           _last_time = new DateTime(2000 + Convert.ToInt32(tokens[j].Substring(4, 2)),
                                                 Convert.ToInt32(tokens[j].Substring(2, 2)),
                                                 Convert.ToInt32(tokens[j].Substring(0, 2)),
                                                 _last_time.Hour,
                                                 _last_time.Minute,
                                                 _last_time.Second,
                                                 _last_time.Millisecond
                                                 );
                           break;
                        }
                     case DataType.FIX:
                        if (tokens[j].Equals("1"))
                           return false;
                        break;
                     case DataType.FIX_QUALITY:
                        if (tokens[j].Length == 0 || tokens[j].Equals("0"))
                           return false;
                        break;
                     case DataType.HEIGHT_GEOID:
                        if (tokens[j].Length > 0)
                           double.Parse(tokens[j], decimal_info);
                        break;
                     case DataType.HOUR:
                        // A six-character field is hhmmss; lengths other than 6 or 9 leave
                        // _last_time unchanged. In $GPRMC this field precedes DATE, so the time is
                        // first set on the previous sentence's date (year 1 on the first call) and
                        // DATE then replaces the date.
                        if (tokens[j].Length == 6)
                        {
                           _last_time = new DateTime(_last_time.Year,
                                                 _last_time.Month,
                                                 _last_time.Day,
                                                 Convert.ToInt32(tokens[j].Substring(0, 2)),
                                                 Convert.ToInt32(tokens[j].Substring(2, 2)),
                                                 Convert.ToInt32(tokens[j].Substring(4, 2)),
                                                 _last_time.Millisecond
                                                 );
                        }
                        else
                        {
                           // The nine-character form hhmmss.ss has hundredths at characters 7-8;
                           // multiplying by 10 gives milliseconds, so 123519.50 becomes 12:35:19
                           // and 500 ms.
                           if (tokens[j].Length == 9)
                              _last_time = new DateTime(_last_time.Year,
                                                    _last_time.Month,
                                                    _last_time.Day,
                                                    Convert.ToInt32(tokens[j].Substring(0, 2)),
                                                    Convert.ToInt32(tokens[j].Substring(2, 2)),
                                                    Convert.ToInt32(tokens[j].Substring(4, 2)),
                                                    Convert.ToInt32(tokens[j].Substring(7, 2)) * 10
                                                    );
                        }
                        break;
                     case DataType.LATITUDE:
                        // An empty latitude ends the call with false, but fields handled earlier
                        // in the sentence, such as the time, have already been updated.
                        if (tokens[j].Length == 0)
                           return false;
                        _new_position = true;
                        double minutes = double.Parse(tokens[j], decimal_info);
                        // The field is ddmm.mmmm: for 4807.038, Math.Floor(48.07038) gives 48
                        // degrees and 4807.038 % 100 gives 7.038 minutes, so the result is 48 +
                        // 7.038/60 ≈ 48.1173 decimal degrees.
                        _last_latitude = (minutes % 100) / 60 + Math.Floor(minutes / 100);
                        break;
                     case DataType.LATITUDE_HEMISPHERE:
                        _new_position = true;
                        // Any value other than N, including an empty field, stores a negative
                        // latitude; -Math.Abs gives a negative value whatever sign was stored.
                        if (!tokens[j].Equals("N"))
                           _last_latitude = -Math.Abs(_last_latitude);
                        break;
                     case DataType.LONGITUDE:
                        _new_position = true;
                        double longminutes = double.Parse(tokens[j], decimal_info);
                        // Same conversion as latitude with three degree digits: 01131.000 gives 11
                        // + 31/60 ≈ 11.5167 degrees.
                        _last_longitude = (longminutes % 100) / 60 + Math.Floor(longminutes / 100);
                        break;
                     case DataType.LONGITUDE_HEMISPHERE:
                        _new_position = true;
                        // Any value other than E stores a negative longitude, so west comes out as
                        // negative degrees.
                        if (!tokens[j].Equals("E"))
                           _last_longitude = -Math.Abs(_last_longitude);
                        break;
                     case DataType.SPEED:
                        // An empty speed field keeps the previous value; the raw field is stored
                        // and converted only in Speedkmh.
                        if (tokens[j].Length > 0)
                           _last_speed = double.Parse(tokens[j], decimal_info);
                        break;
                     case DataType.STATUS:
                        // V in the status field ends the call with false; because STATUS precedes
                        // the coordinates in $GPRMC, the stored position is left as it was.
                        if (tokens[j].Equals("V"))
                           return false;
                        break;
                     case DataType.TRACK_ANGLE:
                        // An empty track angle keeps the previous bearing.
                        if (tokens[j].Length > 0)
                           _last_bearing = double.Parse(tokens[j], decimal_info);
                        break;
                     default:
                        break;
                  }
               }
               // Reached once every token has been handled without an early return.
               return true;
            }
         }
         // Reached when the name matches no recognised sentence or the sentence has too many
         // fields.
         return false;
      }

      public bool IsValid(string sentence)
      {
         // The text after the first '*' must be exactly two characters; with no '*', IndexOf
         // returns -1, so the whole sentence is measured and anything longer than two characters
         // is rejected.
         if (sentence.Substring(sentence.IndexOf("*") + 1).Length != 2)
            return false;
         // The comparison is case-sensitive against the uppercase hex from GetChecksum, so a
         // lowercase checksum such as a3 fails.
         return (sentence.Substring(sentence.IndexOf("*") + 1) == GetChecksum(sentence));
      }

      public string GetChecksum(string sentence)
      {
         //initial value is zero so that the first checksum calculation will be OR instead of XOR
         int checksum = 0;
         // XORs the low byte of every character before the first '*', skipping any '$'; since 0
         // XOR c equals c, the first-character branch gives the same result as plain XOR. For a
         // body of AB the result is 0x41 ^ 0x42 = 0x03.
         foreach (char c in sentence)
         {
            if (c == '*')
               break;
            switch (c)
            {
               case '$':
                  //just skip
                  break;
               default:
                  if (checksum == 0)
                     checksum = c & 0xff;
                  else
                     checksum ^= c & 0xff;
                  break;
            }
         }
         // Each term is masked to one byte, so the value stays within 0-255 and X2 always yields
         // two uppercase hex digits, the length IsValid expects.
         return checksum.ToString("X2");
      }

      /// <summary>
      /// Signed decimal degrees, negative south of the equator; zero until a sentence with a
      /// latitude has been read.
      /// </summary>
      public double Latitude
      {
         get { return _last_latitude; }
      }

      public double Longitude
      {
         get { return _last_longitude; }
      }

      public double Speedkmh
      {
         // The speed field is taken as knots, and 1.852 converts knots to km/h, so 10 knots reads
         // as 18.52.
         get { return _last_speed * 1.852; }
      }
   }
}
