/*
 * Checks NE302 logs (codes BA, BB, BD and BF here), decoded by GetDataTable_ENDBA and saved as PDF
 * and text files. Record builds the 99-character layout: a three-digit index at 3; start minute,
 * hour and dd/mm/yy date at 7, 10 and 13; steps at 22 to 34; voltage at 38; field 42, which sets
 * step units and profile; and date-time groups at 56 and 71. Log adds the LOG line and a
 * 91-character trailer with END and the code, the count at 8 and 302 at its end.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Data_Collection.Tests
{
    public class Ne302Tests
    {
        // One NE302 record (99 characters): index and start, then the fields a rule needs.
        static string Record(string index, string minute, string hour, string date, params (int, string)[] fields) =>
            Ui.Put(99, new[] { (3, index), (7, minute), (10, hour), (13, date), (22, "000"), (26, "000"), (30, "000"), (34, "000"),
                (38, "100"), (42, "000"), (46, "000"), (50, "00000"), (56, "00"), (59, "00"), (62, "00/00/00"),
                (71, "00"), (74, "00"), (77, "00/00/00"), (86, "00000"), (92, "100"), (96, "000") }.Concat(fields).ToArray());

        static string Log(string code, params string[] records) =>
            "LOG\r\n" + string.Concat(records) + Ui.Put(91, (0, "END" + code), (8, records.Length.ToString("00000")), (14, "001207"),
                (21, "00000"), (27, "00000"), (33, "00000"), (39, "00000"), (45, "100"), (49, "100"), (88, "302"));

        [Fact]
        public void SavePdfWritesTheBaReport()
        {
            var texts = Ui.SavePdf("ne302-ba.log");
            Assert.Contains("Battery Charger mod. NE302   Firmware Release:   1207", texts);
            Assert.Contains("Total Charge Counter: 3", texts);
            Assert.Contains("Total Overdischarge Counter: 2", texts);
            Assert.Contains("Total Completed Charge Counter: 1", texts);
            Assert.Contains("Smallest battery voltage before Start: 22.49Volt", texts);
            Assert.Contains("Service Info: A212345B367890C4S01", texts);
            // Rows 003 and 002 begin with a period text that the last row, 001, lacks, so in 001
            // the profile is the fourth text rather than the fifth.
            Assert.Equal("003|1d 01h 50m|08:30|15/03/26|5|25.30|1:00|2:00|0:45|X|45.50|A1B", Ui.Row(texts, "003", 12));
            Assert.Equal("002|1d 03h 50m|22:10|12/03/26|2|23.89|0:30|1:35|12.34|X|X|000|06:40|14/03/26", Ui.Row(texts, "002", 14));
            Assert.Equal("001|07:05|10/03/26|8|28.11|1:40|0:50|1:00|0:00|0.99|X|C3D|18:20|11/03/26|2h 15m|21.08|X", Ui.Row(texts, "001", 17));
        }

        [Fact]
        public void SaveTxtWritesTheBaRecordsWithThePdfsProfiles()
        {
            // This saves the same download through button4 as text: a timestamp line, a heading
            // line starting C1, C2, and one line per record.
            string path = Path.Combine(Path.GetTempPath(), "report.txt");
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger))
                Ui.AnswerSaveDialog(form, Ui.Get<Button>(form, "button4"), path);
            var lines = File.ReadAllLines(path);
            Assert.Equal(5, lines.Length);
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d:\d\d$", lines[0]);
            Assert.StartsWith("C1 ,C2   ,C3", lines[1]);
            Assert.Equal("003 08:30:15/03/26  5 ,25.38V,01:00,02:00,00:45,04:15, X ,045.50A,   ,   ,   ,   ,   ,   ,112,00:00:00/00/00 ", lines[2]);
            // Characters from 19 on in each record's first comma field are the profile, giving 5,
            // 2 and 8, the same values the PDF rows show.
            Assert.Equal(new[] { " 5 ", " 2 ", " 8 " }, lines.Skip(2).Select(l => l.Split(',')[0].Substring(19)));
        }

        [Fact]
        public void ProfilesTakeSixteenGroupsOnlyForBfAndBe()
        {
            using (var form = new Form1())
            {
                form.Show();
                var text = Ui.Get<TextBox>(form, "textBox1");
                // Under BF, record 002 with 013 at 42 reports profile 16 and record 001 with 006
                // reports 11; the same fields under BA give 8 and 3. Split index 4 or 3 allows for
                // 002's period text, which 001 lacks.
                text.Text = Log("BF", Record("002", "00", "09", "20/04/26", (42, "013")), Record("001", "00", "09", "18/04/26", (42, "006")));
                var bf = Ui.SavePdf(form);
                Assert.Equal(new[] { "16", "11" }, new[] { Ui.Row(bf, "002", 5).Split('|')[4], Ui.Row(bf, "001", 4).Split('|')[3] });
                text.Text = Log("BA", Record("002", "00", "09", "20/04/26", (42, "013")), Record("001", "00", "09", "18/04/26", (42, "006")));
                var ba = Ui.SavePdf(form);
                Assert.Equal(new[] { "8", "3" }, new[] { Ui.Row(ba, "002", 5).Split('|')[4], Ui.Row(ba, "001", 4).Split('|')[3] });
            }
        }

        [Fact]
        public void EachCodeChoosesItsVoltageDivider()
        {
            using (var form = new Form1())
            {
                form.Show();
                foreach (var (code, volts) in new[] { ("BA", "28.11"), ("BB", "14.05"), ("BD", "56.37") })
                {
                    // A voltage field of 200 at 38 reports 28.11 under BA, 14.05 under BB and
                    // 56.37 under BD, so the trailer code alone picks the divider.
                    Ui.Get<TextBox>(form, "textBox1").Text = Log(code, Record("001", "00", "09", "20/04/26", (38, "200")));
                    Assert.Equal(volts, Ui.Row(Ui.SavePdf(form), "001", 5).Split('|')[4]);
                }
            }
        }

        [Fact]
        public void StepsCountFiveMinuteUnitsByTheirBitAnd255IsNoData()
        {
            // With 240 at 42, record 002's 012 steps count twelve five-minute units, 1:00; record
            // 001, with 000, shows them as 0:12. A 255 means no data: at 34 it blanks Step_3, and
            // at 92 it blanks Lowest, whose default 100 reads 14.05 under BA.
            var rows = Ui.Decode("GetDataTable_ENDBA", Log("BA",
                Record("002", "00", "09", "20/04/26", (42, "240"), (22, "012"), (26, "012"), (30, "012"), (34, "255"), (92, "255")),
                Record("001", "00", "09", "18/04/26", (42, "000"), (22, "012"), (26, "012"), (30, "012"), (34, "012"))));
            Assert.Equal(new object[] { "1:00", "1:00", "1:00", DBNull.Value, DBNull.Value }, new[] { "Step_0", "Step_1", "Step_2", "Step_3", "Lowest" }.Select(c => rows[0][c]));
            Assert.Equal(new object[] { "0:12", "0:12", "0:12", "0:12", "14.05" }, new[] { "Step_0", "Step_1", "Step_2", "Step_3", "Lowest" }.Select(c => rows[1][c]));
        }

        [Fact]
        public void LastPeriodBorrowsADayShowsErrorOnTheSameDayAndZeroBeforeTheReference()
        {
            // Record 004's 2d 02h 45m runs from 22:30 on 10/04, taken from 003's group at 56, to
            // 01:15 on 13/04, borrowing an hour and a day. Record 003's reference, 09:00 on 10/04
            // from 002's group at 71, falls after its own 08:00 start on the same day and gives
            // Error. Record 002's reference, 10:00 on 12/04, falls after its 07:00 start on 09/04
            // and gives zero.
            var rows = Ui.Decode("GetDataTable_ENDBA", Log("BA",
                Record("004", "15", "01", "13/04/26"),
                Record("003", "00", "08", "10/04/26", (56, "30"), (59, "22"), (62, "10/04/26")),
                Record("002", "00", "07", "09/04/26", (71, "00"), (74, "09"), (77, "10/04/26")),
                Record("001", "00", "07", "08/04/26", (56, "00"), (59, "10"), (62, "12/04/26"))));
            // Record 001 has no record after it, so its Last_period is DBNull.
            Assert.Equal(new object[] { "2d 02h 45m", "Error", "0d 00h 00m", DBNull.Value }, rows.Cast<System.Data.DataRow>().Select(r => r["Last_period"]));
        }

        [Fact]
        public void AtMost280RecordsAreDecoded()
        {
            // 281 records with three-digit indices go in and 280 rows come out.
            var records = Enumerable.Range(1, 281).Select(i => Record(i.ToString("000"), "00", "09", "20/04/26")).ToArray();
            Assert.Equal(280, Ui.Decode("GetDataTable_ENDBA", Log("BA", records)).Count);
        }
    }
}
