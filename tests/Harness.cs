using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Data_Collection.Tests
{
    // The charger stand-in (stubs/charger.py) on /dev/ttyUSB9, holding one memory file.
    sealed class Charger : IDisposable
    {
        public static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public const string Port = "/dev/ttyUSB9";
        public readonly Process Process;
        public readonly string Memory;

        public Charger(string memory)
        {
            Memory = File.ReadAllText(Path.Combine(Root, "stubs", memory), Encoding.GetEncoding(28591));
            Process = Process.Start(new ProcessStartInfo("python3", $"stubs/charger.py stubs/{memory}") { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardError = true });
            Process.StandardError.ReadLine();   // it says so once the port is there
        }

        public void Dispose()
        {
            Process.Start("kill", Process.Id.ToString()).WaitForExit();
            Process.WaitForExit();
        }
    }

    static class Ui
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Get<T>(Form1 form, string name) => (T)typeof(Form1).GetField(name, Private).GetValue(form);

        // Runs a handler as its button does; for buttons that are disabled until a later step.
        public static void Click(Form1 form, string handler) => typeof(Form1).GetMethod(handler, Private).Invoke(form, new object[] { form, EventArgs.Empty });

        public static bool WaitFor(Func<bool> done, int ms = 15000)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.ElapsedMilliseconds > ms) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        // A shown window with the port open on the charger stand-in and, if asked, its memory downloaded.
        public static Form1 Connected(Charger charger, bool download = true)
        {
            var form = new Form1();
            form.Show();
            Get<ComboBox>(form, "comboBox1").Text = Charger.Port;
            Get<Button>(form, "button3").PerformClick();
            if (download)
            {
                Get<Button>(form, "button10").PerformClick();
                WaitFor(() => Get<TextBox>(form, "textBox1").Text.Length >= charger.Memory.Length);
            }
            return form;
        }

        // Does the click and, as a user would, reads and closes the message box it shows.
        public static string AnswerMessageBox(Action click)
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return;
                timer.Stop();
                text = box.Text + ": " + box.GetType().GetField("msgbox_text", Private).GetValue(box);
                box.Close();
            };
            timer.Start();
            click();
            WaitFor(() => text != null);
            timer.Stop();
            return text;
        }

        // Does the click and answers the save dialog it opens with the path, as a user would.
        public static void AnswerSaveDialog(Form1 form, Button button, string path)
        {
            var dialog = Get<SaveFileDialog>(form, "saveFileDialog1");
            var dialogForm = (Form)typeof(CommonDialog).GetField("form", Private).GetValue(dialog);
            File.Delete(path);   // else the dialog asks whether to overwrite it
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (!dialogForm.Visible) return;
                timer.Stop();
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog)).PerformClick();
            };
            timer.Start();
            button.PerformClick();
        }

        // Downloads the memory and saves it as a PDF; returns the texts the report draws, in order.
        public static List<string> SavePdf(string memory)
        {
            using (var charger = new Charger(memory))
            using (var form = Connected(charger))
                return SavePdf(form);
        }

        public static List<string> SavePdf(Form1 form)
        {
            string path = Path.Combine(Path.GetTempPath(), "report.pdf");
            AnswerSaveDialog(form, Get<Button>(form, "button9"), path);
            return PdfTexts(path);
        }

        // A log text as the charger sends it, for the decoders' rules: fields put at their positions.
        public static string Put(int length, params (int at, string value)[] fields)
        {
            var text = new StringBuilder(new string(' ', length));
            foreach (var (at, value) in fields)
                text.Remove(at, value.Length).Insert(at, value);
            return text.ToString();
        }

        // Runs a decoder on the text as if it had been downloaded; returns its table's rows.
        // modello_302 is 24, as button9_Click sets it for a BA log.
        public static System.Data.DataRowCollection Decode(string decoder, string text)
        {
            using (var form = new Form1())
            {
                Get<TextBox>(form, "textBox1").Text = text;
                typeof(Form1).GetField("modello_302", Private).SetValue(form, 24);
                return ((System.Data.DataTable)typeof(Form1).GetMethod(decoder, Private).Invoke(form, null)).Rows;
            }
        }

        public static List<string> PdfTexts(string path)
        {
            var reader = new iTextSharp.text.pdf.PdfReader(path);
            var texts = new List<string>();
            for (int page = 1; page <= reader.NumberOfPages; page++)
            {
                texts.Add("<page " + page + ">");
                string content = Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page));
                foreach (Match m in Regex.Matches(content, @"\(((?:\\.|[^\\)])*)\)Tj"))
                    if (m.Groups[1].Value.Trim() != "") texts.Add(m.Groups[1].Value.Replace("\\(", "(").Replace("\\)", ")"));
            }
            return texts;
        }

        // The cells of one table row, from its index cell on.
        public static string Row(List<string> texts, string index, int cells) => string.Join("|", texts.Skip(texts.IndexOf(index)).Take(cells));
    }
}
