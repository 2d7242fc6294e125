/*
 * Checks Form1's NE244 decoders, GetDataTable_244 for VL logs and GetDataTable_244_AE for AE logs,
 * through PDF reports from the charger process and through Ui.Decode on built logs. Record fills
 * the 45-character layout and splits a nine-digit steps string into three three-digit step fields.
 * Log adds the start text each code expects and an 18-character END trailer carrying the count and
 * a firmware. Steps reads the three step columns in order; DBNull means a step the decoder leaves
 * out.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Data_Collection.Tests
{
    /// <summary>
    /// Record places "012012012" as 012 at 18, 22 and 26; entries in fields overwrite the defaults
    /// at the same place, as (34, "064") replaces 000.
    /// </summary>
    public class Ne244Tests
    {
        // One NE244 record (45 characters): index, hour, day and steps 1-3, then the fields a rule needs.
        static string Record(string index, string hour, string day, string steps, params (int, string)[] fields) =>
            Ui.Put(45, new[] { (0, index), (3, "00"), (6, hour), (9, day), (12, "05"), (15, "26"), (18, steps.Substring(0, 3)), (22, steps.Substring(3, 3)),
                (26, steps.Substring(6, 3)), (30, "300"), (34, "000"), (38, "03069") }.Concat(fields).ToArray());

        // VL logs start with 7 unread characters, AE logs with INVDT at 1.
        static string Log(string code, params string[] records) =>
            (code == "AE" ? "*INVDT\n" : "LOG  \r\n") + string.Concat(records) + Ui.Put(18, (0, "END" + code), (6, records.Length.ToString("00000")), (13, "3104"));

        static object[] Steps(DataRow row) => new[] { "Step_1", "Step_2", "Step_3" }.Select(c => row[c]).ToArray();

        [Fact]
        public void SavePdfWritesTheVlReport()
        {
            var texts = Ui.SavePdf("ne244-vl.log");
            Assert.Contains("Battery Charger mod.  NE244", texts);
            Assert.Contains("FIRMWARE: 3104", texts);
            Assert.Contains("Total Charge Counter: 3", texts);
            // Row 02 has 8 texts because only its first step is shown, while rows 03 and 01 show
            // all three steps; only 03 shows O.K.
            Assert.Equal("03|08:30|15/03/26|1h 0m|0h 30m|0h 0m|O.K.|24.50|20.00|ALG1", Ui.Row(texts, "03", 10));
            Assert.Equal("02|22:10|12/03/26|2h 30m|22.86|10.00|ALG2|X", Ui.Row(texts, "02", 8));
            Assert.Equal("01|07:05|10/03/26|4h 15m|0h 0m|0h 20m|23.68|5.00|ALG4|X", Ui.Row(texts, "01", 10));
        }

        [Fact]
        public void SavePdfWritesTheAeReport()
        {
            var texts = Ui.SavePdf("ne244-ae.log");
            Assert.Contains("Battery Charger mod.  NE244", texts);
            Assert.Contains("FIRMWARE: 4210", texts);
            Assert.Contains("Total Charge Counter: 2", texts);
            // In the AE report row 01 has no O.K. text, so it is one text shorter than row 02.
            Assert.Equal("02|09:45|14/05/26|1h 0m|0h 20m|0h 30m|O.K.|25.31|40.00|ALG4", Ui.Row(texts, "02", 10));
            Assert.Equal("01|13:15|10/05/26|0h 45m|2h 30m|0h 10m|24.91|10.00|ALG3", Ui.Row(texts, "01", 9));
        }

        [Fact]
        public void AeStepsCountFiveMinuteUnitsByTheirFlags()
        {
            // Record 03's hour p8 and day q4 still decode as 08:00 on 14/05/26, yet they flag its
            // first and third steps. A flagged 012 counts twelve five-minute units, 60 minutes,
            // shown as 1h 0m. Record 02's day ±4 flags only step 2, and unflagged steps show 12
            // minutes.
            var rows = Ui.Decode("GetDataTable_244_AE", Log("AE",
                Record("03", "p8", "q4", "012012012"), Record("02", "08", "\u00B1" + "4", "012012012"), Record("01", "08", "14", "012012012")));
            Assert.Equal(new object[] { "1h 0m ", "0h 12m ", "1h 0m " }, Steps(rows[0]));
            Assert.Equal(new object[] { "0h 12m ", "1h 0m ", "0h 12m " }, Steps(rows[1]));
            Assert.Equal(new object[] { "0h 12m ", "0h 12m ", "0h 12m " }, Steps(rows[2]));
            Assert.Equal("08:00", rows[0]["Start_time"]);
            Assert.Equal("14/05/26", rows[0]["Start_date"]);
        }

        [Fact]
        public void Steps2And3ShowWhenTheyHoldTimeOrTheChargeCompleted()
        {
            // In VL each step unit is five minutes, so 004 shows as 0h 20m. Record 04 hides steps
            // 2 and 3 when both are zero. Record 03 is the same but has 064 at 34, and shows them
            // as 0h 0m. Record 02 shows step 2 at zero because step 3 holds time, and 01 hides
            // step 3 alone.
            var vl = Ui.Decode("GetDataTable_244", Log("VL", Record("04", "08", "14", "004000000"), Record("03", "08", "14", "004000000", (34, "064")),
                Record("02", "08", "14", "004000004"), Record("01", "08", "14", "004004000")));
            Assert.Equal(new object[] { "0h 20m ", DBNull.Value, DBNull.Value }, Steps(vl[0]));
            Assert.Equal(new object[] { "0h 20m ", "0h 0m ", "0h 0m " }, Steps(vl[1]));
            Assert.Equal(new object[] { "0h 20m ", "0h 0m ", "0h 20m " }, Steps(vl[2]));
            Assert.Equal(new object[] { "0h 20m ", "0h 20m ", DBNull.Value }, Steps(vl[3]));
            // In AE an unflagged 004 is four minutes. A 255 in steps 2 and 3 stays hidden until
            // 064 is at 34, and then reads as 255 minutes, 4h 15m.
            var ae = Ui.Decode("GetDataTable_244_AE", Log("AE", Record("02", "08", "14", "004255255"), Record("01", "08", "14", "004255255", (34, "064"))));
            Assert.Equal(new object[] { "0h 4m ", DBNull.Value, DBNull.Value }, Steps(ae[0]));
            Assert.Equal(new object[] { "0h 4m ", "4h 15m ", "4h 15m " }, Steps(ae[1]));
        }

        [Fact]
        public void VlAndAeScaleCurrentDifferently()
        {
            // The same record gives 10.00 amperes under VL and 20.00 under AE.
            Assert.Equal("10.00", Ui.Decode("GetDataTable_244", Log("VL", Record("01", "08", "14", "004000000")))[0]["Ampere"]);
            Assert.Equal("20.00", Ui.Decode("GetDataTable_244_AE", Log("AE", Record("01", "08", "14", "004000000")))[0]["Ampere"]);
        }

        [Fact]
        public void AtMost50RecordsAreDecoded()
        {
            // 51 records go in and 50 rows come out; i % 100 keeps each index two characters wide.
            var records = Enumerable.Range(1, 51).Select(i => Record((i % 100).ToString("00"), "08", "14", "004000000")).ToArray();
            Assert.Equal(50, Ui.Decode("GetDataTable_244", Log("VL", records)).Count);
        }
    }
}
