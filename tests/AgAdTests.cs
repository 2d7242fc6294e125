/*
 * Checks the ENDAG and ENDAD decoders of Form1 in two ways: through whole PDF reports made from
 * memories the charger process serves, and through Ui.Decode on logs built here. Record lays out
 * one fixed-width record from defaults plus the fields a rule needs. Log wraps records between the
 * *INVDT start and an END trailer whose five-digit count matches the records passed. Each rule
 * test then reads single columns from the rows the decoder returns.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Data_Collection.Tests
{
    /// <summary>
    /// Record moves every position down by one, so a field given as (62, "00") lands at index 61 of
    /// the 86 characters; fields passed in overwrite the defaults at the same place because Put
    /// applies them in order.
    /// </summary>
    public class AgAdTests
    {
        // One ENDAG/ENDAD record (86 characters), field k at k - 1: index, start, then the fields a rule needs.
        static string Record(string index, string hour, string day, params (int k, string value)[] fields) =>
            Ui.Put(86, new[] { (2, index), (5, "00"), (8, hour), (11, day), (14, "?"), (15, "4"), (17, "26"), (20, "255"), (24, "255"), (28, "255"),
                (32, "200"), (36, "000"), (40, "00000"), (47, "00"), (50, "00"), (53, "00/00/00"), (62, "00"), (65, "00"), (68, "00/00/00"),
                (77, "00000"), (84, "255") }.Concat(fields).Select(f => (f.Item1 - 1, f.Item2)).ToArray());

        /// <summary>
        /// The trailer follows a CRLF after the records and is 51 characters: END plus the code at
        /// 0 and the record count at 6, so three records write 00003.
        /// </summary>
        static string Log(string code, params string[] records) =>
            "*INVDT" + string.Concat(records) + "\r\n" + Ui.Put(51, (0, "END" + code), (6, records.Length.ToString("00000")));

        /// <summary>
        /// Cells reads the named columns in the order given, so one assert compares several values
        /// of a row.
        /// </summary>
        static object[] Cells(DataRow row, params string[] columns) => columns.Select(c => row[c]).ToArray();

        [Fact]
        public void SavePdfWritesTheAgReport()
        {
            // SavePdf runs the whole path: the charger process serves endag.log, the form
            // downloads it, and the report's texts come back in drawing order.
            var texts = Ui.SavePdf("endag.log");
            Assert.Contains("Battery Charger mod.  ZBCO1208", texts);
            Assert.Contains("FIRMWARE:  1208", texts);
            Assert.Contains("Total Charge Counter: 3", texts);
            Assert.Contains("Total Overdischarge Counter: 2", texts);
            Assert.Contains("Total Completed Charge Counter: 1", texts);
            Assert.Contains("Smallest battery voltage during discharge: 12.25Volt", texts);
            Assert.Contains("Smallest battery voltage before Start: 14.70Volt", texts);
            // Row counts drawn texts, not columns, so 15 covers separate texts such as 0h and 30m;
            // rows 03 and 02 begin with a period text, while row 01, the last, has none.
            Assert.Equal("03|3g 13h 30m|08:30|15/03/26|0h|30m|2h 0m|0h|45m|O.K.|16.33|60.00|ALG1|15:10|14/03/26", Ui.Row(texts, "03", 15));
            // Row 02 ends with the texts 2h 30m and 12.25, the same 12.25 that the
            // smallest-discharge-voltage line reports.
            Assert.Equal("02|1g 15h 25m|22:10|12/03/26|0h|30m|1h 0m|0h|20m|15.52|20.00|ALG2|X|19:00|11/03/26|2h 30m|12.25", Ui.Row(texts, "02", 17));
            Assert.Equal("01|07:05|10/03/26|0h 9m|0h|50m|1h 0m|0h|50m|17.15|10.00|ALG4|X|06:45|11/03/26", Ui.Row(texts, "01", 15));
        }

        [Fact]
        public void SavePdfTitlesTheAdReportByItsFirmware()
        {
            var texts = Ui.SavePdf("endad.log");
            Assert.Contains("Battery Charger mod.  ZBCO2411", texts);
            Assert.Contains("FIRMWARE: 08123", texts);
            Assert.Contains("Total Charge Counter: 2", texts);
            Assert.Equal("02|2g 9h 30m|09:20|09/04/26|0h|20m|0h|15m|O.K.|35.25|40.00|ALG3|07:00|09/04/26", Ui.Row(texts, "02", 14));
        }

        [Fact]
        public void ADischargeEndingOnTheHourIsShown()
        {
            foreach (var decoder in new[] { "GetDataTable_ENDAG", "GetDataTable_ENDAD" })
            {
                // decoder.Substring(16) takes the code from the method name: GetDataTable_ENDAG
                // gives AG, so each decoder reads a log with its own END trailer.
                var row = Ui.Decode(decoder, Log(decoder.Substring(16), Record("01", "19", "11", (62, "00"), (65, "19"), (68, "11/03/26"))))[0];
                // A discharge end at 19:00 keeps its zero minute, and both decoders show it.
                Assert.Equal(new object[] { "19:00", "11/03/26" }, Cells(row, "Time_discharge", "Date_discharge"));
            }
        }

        [Fact]
        public void LastPeriodRunsFromTheDischargeEndElseTheMainsDisconnection()
        {
            // Going by these results, fields 47, 50 and 53 hold a mains-disconnection minute, hour
            // and date, and 62, 65 and 68 a discharge end. Record 03's 4g 1h 45m runs from 02's
            // discharge end, 06:15 on the 11th, to 03's start, 08:00 on the 15th. Record 02's 1g
            // 15h 15m runs from 01's mains disconnection, 06:45 on the 11th, to 22:00 on the 12th,
            // because 01 has no discharge end.
            var rows = Ui.Decode("GetDataTable_ENDAG", Log("AG",
                Record("03", "08", "15"),
                Record("02", "22", "12", (47, "30"), (50, "20"), (53, "10/04/26"), (62, "15"), (65, "06"), (68, "11/04/26")),
                Record("01", "07", "10", (47, "45"), (50, "06"), (53, "11/04/26"))));
            // Record 01 has no record after it to measure from, so its Last_period is DBNull.
            Assert.Equal(new object[] { "4g 1h 45m", "1g 15h 15m", DBNull.Value }, rows.Cast<DataRow>().Select(r => r["Last_period"]));
        }

        [Fact]
        public void AgAndAdScaleVoltagesDifferently()
        {
            // The same raw record decodes to 16.33 volts under AG and 28.20 under AD, so each
            // decoder applies its own scale.
            Assert.Equal("16.33", Ui.Decode("GetDataTable_ENDAG", Log("AG", Record("01", "08", "15")))[0]["Voltage"]);
            Assert.Equal("28.20", Ui.Decode("GetDataTable_ENDAD", Log("AD", Record("01", "08", "15")))[0]["Voltage"]);
        }

        [Fact]
        public void AtMost24RecordsAreDecoded()
        {
            // i % 100 formatted as 00 keeps each index two characters wide; 25 records go in and
            // 24 rows come out.
            var records = Enumerable.Range(1, 25).Select(i => Record((i % 100).ToString("00"), "08", "15")).ToArray();
            Assert.Equal(24, Ui.Decode("GetDataTable_ENDAG", Log("AG", records)).Count);
        }
    }
}
