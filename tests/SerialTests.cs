/*
 * Drives Form1 over a serial link to the charger process on /dev/ttyUSB9: search, open, download,
 * info, clock setting and erase. Each test starts the Charger before the form so the port exists.
 * Ui.Connected opens the port with button3 and, unless told not to, downloads with button10 and
 * waits until textBox1 holds the whole memory. Replies land in textBox1, so most tests poll it
 * with Ui.WaitFor, and disposing the Charger kills the process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Data_Collection.Tests
{
    public class SerialTests
    {
        [Fact]
        public void SearchComListsTheCharger()
        {
            using (new Charger("ne302-ba.log"))
            using (var form = new Form1())
            {
                form.Show();
                // button2 fills comboBox1 with the ports it finds; /dev/ttyUSB9 is there because
                // the charger process is running.
                Ui.Get<Button>(form, "button2").PerformClick();
                Assert.Contains(Charger.Port, Ui.Get<ComboBox>(form, "comboBox1").Items.Cast<string>());
            }
        }

        [Fact]
        public void OpenPortEnablesDownloadAndSetDateTime()
        {
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger, download: false))
            {
                // label1 shows the port name, two spaces and OPEN, and the download and
                // set-date-time buttons are enabled once the port opens.
                Assert.Equal(Charger.Port + "  OPEN", Ui.Get<Label>(form, "label1").Text);
                Assert.True(Ui.Get<Button>(form, "button10").Enabled);
                Assert.True(Ui.Get<Button>(form, "button12").Enabled);
            }
        }

        [Fact]
        public void OpenPortWithNothingChosenOrAMissingPortSaysSo()
        {
            using (var form = new Form1())
            {
                form.Show();
                // AnswerMessageBox returns the box title, a colon and the box text; with no port
                // chosen the text is Choose Serial Port.
                string message = Ui.AnswerMessageBox(() => Ui.Get<Button>(form, "button3").PerformClick());
                Assert.Equal("Serial Port FAIL  : Choose Serial Port  ", message);
                Ui.Get<ComboBox>(form, "comboBox1").Text = "/dev/ttyUSB8";
                message = Ui.AnswerMessageBox(() => Ui.Get<Button>(form, "button3").PerformClick());
                // For a port that does not exist the text is the system error No such file or
                // directory. The form stays as it was: label1 empty and download disabled.
                Assert.Equal("Serial Port FAIL  : No such file or directory", message);
                Assert.Equal("", Ui.Get<Label>(form, "label1").Text);
                Assert.False(Ui.Get<Button>(form, "button10").Enabled);
            }
        }

        [Fact]
        public void DownloadBringsTheMemoryAndEnablesTheSaves()
        {
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger))
            {
                // The downloaded text matches the memory file character for character, and Charger
                // reads that file as ISO-8859-1.
                Assert.Equal(charger.Memory, Ui.Get<TextBox>(form, "textBox1").Text);
                Assert.Equal("DOWNLOAD COMPLETE !!!", Ui.Get<Label>(form, "label2").Text);
                Assert.True(Ui.Get<Button>(form, "button9").Enabled);
                Assert.True(Ui.Get<Button>(form, "button4").Enabled);
            }
        }

        [Fact]
        public void DownloadWithNoReplyFailsAfterTenSeconds()
        {
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger, download: false))
            {
                // SIGSTOP leaves the port open but the charger silent, so the download waits for a
                // reply that never comes. The 9 to 14 second range leaves room around ten seconds
                // for the 100 ms box polling and UI work.
                Process.Start("kill", "-STOP " + charger.Process.Id).WaitForExit();
                var clock = Stopwatch.StartNew();
                string message = Ui.AnswerMessageBox(() => Ui.Get<Button>(form, "button10").PerformClick());
                // SIGCONT lets the charger process run again so that the kill in Dispose can end
                // it; a stopped process keeps that signal pending.
                Process.Start("kill", "-CONT " + charger.Process.Id).WaitForExit();
                Assert.Equal("Download Failed: Serial Port Problem", message);
                Assert.InRange(clock.Elapsed.TotalSeconds, 9, 14);
                // After the failure the progress bar is hidden and textBox1 is left empty.
                Assert.False(Ui.Get<ProgressBar>(form, "progressBar1").Visible);
                Assert.Equal("", Ui.Get<TextBox>(form, "textBox1").Text);
            }
        }

        [Fact]
        public void InfoShowsTheChargersClockAndFirmware()
        {
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger, download: false))
            {
                var text = Ui.Get<TextBox>(form, "textBox1");
                Ui.Get<Button>(form, "button5").PerformClick();
                Assert.True(Ui.WaitFor(() => text.Text.EndsWith("\r\n")));
                // Info through button5 answers with the charger's time and date as HH:mm dd/MM/yy,
                // then FW 001207 and a line end.
                Assert.Matches(@"^\d\d:\d\d \d\d/\d\d/\d\d FW 001207\r\n$", text.Text);
            }
        }

        [Fact]
        public void SetDateTimeSetsTheChargersClockToNow()
        {
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger, download: false))
            {
                var text = Ui.Get<TextBox>(form, "textBox1");
                // Writing RQDT straight to the port first sets a clock far from now, so the later
                // check can pass only if button12 sent the current time.
                Ui.Get<System.IO.Ports.SerialPort>(form, "serialPort1").Write("RQDT0000010100\r\n");   // 01/01/00 00:00
                Assert.True(Ui.WaitFor(() => text.Text == "DATE TIME SET\r\n"));
                Ui.Get<Button>(form, "button12").PerformClick();
                // The expected time is taken right after the click in the same HH:mm dd/MM/yy form
                // as the info reply, which must begin with it.
                string sent = DateTime.Now.ToString("HH:mm dd/MM/yy");
                Assert.True(Ui.WaitFor(() => text.Text == "DATE TIME SET\r\n"));
                Ui.Get<Button>(form, "button5").PerformClick();
                Assert.True(Ui.WaitFor(() => text.Text.EndsWith("\r\n")));
                Assert.StartsWith(sent, text.Text);
            }
        }

        [Fact]
        public void EraseMemoryLeavesNoRecords()
        {
            using (var charger = new Charger("ne302-ba.log"))
            using (var form = Ui.Connected(charger, download: false))
            {
                var text = Ui.Get<TextBox>(form, "textBox1");
                // Ui.Click calls the handler directly because button11 is not enabled at this
                // step.
                Ui.Click(form, "button11_Click");
                Assert.True(Ui.WaitFor(() => text.Text == "MEMORY ERASED\r\n"));
                Ui.Get<Button>(form, "button10").PerformClick();
                // The trailer ends with 302 and a line end, so that ending marks a complete
                // download.
                Assert.True(Ui.WaitFor(() => text.Text.EndsWith("302\r\n")));
                int end = charger.Memory.IndexOf("END");
                // An erased memory downloads as LOG, the trailer up to its count, a count of 00000
                // and the rest of the trailer. Substring(end, 8) keeps END, the code and the
                // characters before the count at 8, and end + 13 resumes after the count's five
                // digits.
                Assert.Equal("LOG\r\n" + charger.Memory.Substring(end, 8) + "00000" + charger.Memory.Substring(end + 13), text.Text);
            }
        }
    }
}
