/*
 * Checks NE284 decoding (GetDataTable_284_200, VL logs) and NE286 decoding (GetDataTable_28X, AA
 * logs), along with their PDF reports. Record builds the 45-character layout with step 0 as the
 * single character at 12 and steps 1 to 3 at 18, 22 and 26, each 012 by default. Log adds the LOG
 * start line and an 18-character trailer carrying END and the code, the count at 6 and a
 * five-character firmware at 12. Steps reads Step_0 to Step_3 in order.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Data_Collection.Tests
{
    public class Ne28XTests
    {
        // One NE284/NE286 record (45 characters): index, hour, day and step 0, then the fields a rule needs.
        static string Record(string index, string hour, string day, string step0, params (int, string)[] fields) =>
            Ui.Put(45, new[] { (0, index), (3, "00"), (6, hour), (9, day), (12, step0), (13, "3"), (15, "26"), (18, "012"), (22, "012"), (26, "012"),
                (30, "400"), (34, "000"), (38, "03069") }.Concat(fields).ToArray());

        static string Log(string code, string firmware, params string[] records) =>
            "LOG  \r\n" + string.Concat(records) + Ui.Put(18, (0, "END" + code), (6, records.Length.ToString("00000")), (12, firmware));

        static object[] Steps(DataRow row) => new[] { "Step_0", "Step_1", "Step_2", "Step_3" }.Select(c => row[c]).ToArray();

        [Fact]
        public void SavePdfWritesTheNe284Report()
        {
            var texts = Ui.SavePdf("ne284-vl.log");
            Assert.Contains("Battery Charger mod.  NE284", texts);
            Assert.Contains("FIRMWARE: 02110", texts);
            Assert.Contains("Total Charge Counter: 3", texts);
            // The first record row comes after the page 2 marker, so the table begins on the
            // second page.
            Assert.True(texts.IndexOf("<page 2>") < texts.IndexOf("03"));
            Assert.Equal("03|08:30|15/03/26|0h 6m|1h 0m|2h 0m|0h 30m|O.K.|56.40|30.00|ALG1", Ui.Row(texts, "03", 11));
            Assert.Equal("02|22:10|12/03/26|0h 0m|2h 30m|1h 40m|53.58|20.00|ALG2|X", Ui.Row(texts, "02", 10));
            // The rows hold 11, 10 and 8 texts because 03 shows step 0 and three more steps, 02
            // step 0 and two more, and 01 only step 0.
            Assert.Equal("01|07:05|10/03/26|0h 9m|54.99|10.00|ALG4|X", Ui.Row(texts, "01", 8));
        }

        [Fact]
        public void SavePdfWritesTheNe286Report()
        {
            var texts = Ui.SavePdf("ne286-aa.log");
            Assert.Contains("Battery Charger mod.  NE286", texts);
            Assert.Contains("FIRMWARE: 01300", texts);
            Assert.Contains("Total Charge Counter: 2", texts);
            Assert.True(texts.IndexOf("<page 2>") < texts.IndexOf("02"));
            Assert.Equal("02|09:45|14/05/26|0h 20m|1h 0m|0h 30m|O.K.|57.81|40.00|ALG4", Ui.Row(texts, "02", 10));
            Assert.Equal("01|13:15|10/05/26|0h 45m|0h 30m|0h 10m|55.70|4.00|ALG3", Ui.Row(texts, "01", 9));
        }

        [Fact]
        public void Ne284ShowsAsManyStepsAsTheDayCharacterCounts()
        {
            // With day characters <5, 85 and 45, records 04 to 02 show three, two and one steps
            // after step 0, each 012 reading 1h 0m. Record 01, with 05, shows none, not even step
            // 0.
            var rows = Ui.Decode("GetDataTable_284_200", Log("VL", "02110",
                Record("04", "08", "<5", "0"), Record("03", "08", "85", "0"), Record("02", "08", "45", "0"), Record("01", "08", "05", "0")));
            Assert.Equal(new object[] { "0h 0m ", "1h 0m ", "1h 0m ", "1h 0m " }, Steps(rows[0]));
            Assert.Equal(new object[] { "0h 0m ", "1h 0m ", "1h 0m ", DBNull.Value }, Steps(rows[1]));
            Assert.Equal(new object[] { "0h 0m ", "1h 0m ", DBNull.Value, DBNull.Value }, Steps(rows[2]));
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value }, Steps(rows[3]));
        }

        [Fact]
        public void Ne286StepsCountFiveMinuteUnitsByTheirFlagsAnd255IsNoData()
        {
            // With hour <8 and day =5, record 02 reads its 012 steps 1 and 2 as 1h 0m and its step
            // 0 of 4 as 20 minutes, and 255 at 26 makes step 3 DBNull. Record 01's step 0 of ? is
            // DBNull, 255 at 22 hides step 2, and its unflagged steps show 12 minutes.
            var rows = Ui.Decode("GetDataTable_28X", Log("AA", "01300",
                Record("02", "<8", "=5", "4", (26, "255")), Record("01", "08", "15", "?", (22, "255"))));
            Assert.Equal(new object[] { "0h 20m ", "1h 0m ", "1h 0m ", DBNull.Value }, Steps(rows[0]));
            Assert.Equal(new object[] { DBNull.Value, "0h 12m ", DBNull.Value, "0h 12m " }, Steps(rows[1]));
        }

        [Fact]
        public void AtMost50RecordsAreReportedWithTheHeadingEvery28Rows()
        {
            // The test sets textBox1 directly instead of downloading, so the report is built from
            // this log alone.
            using (var form = new Form1())
            {
                form.Show();
                // Each record shows ALG2 once, so 50 ALG2 texts mean the 51 records were cut to
                // 50. A heading every 28 rows puts rows 1 to 28 under the first Index heading and
                // rows 29 to 50 under a second, two in all.
                var records = Enumerable.Range(1, 51).Select(i => Record((i % 100).ToString("00"), "08", "15", "0")).ToArray();
                Ui.Get<TextBox>(form, "textBox1").Text = Log("AA", "01300", records);
                var texts = Ui.SavePdf(form);
                Assert.Equal(50, texts.Count(t => t == "ALG2"));
                Assert.Equal(2, texts.Count(t => t == "Index"));
            }
        }
    }
}
