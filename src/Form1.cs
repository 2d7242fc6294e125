/*
 * Talks to a battery charger's data logger over the serial port and turns its text dump into PDF
 * or text reports. Command buttons write short ASCII commands. Replies arrive on the port's event
 * thread and SetText marshals them into textBox1, where the first "END" completes a download;
 * timer1 gives up after about ten silent seconds. On a PDF save, button9_Click reads the tag
 * letters after the first "END" and calls one report writer, which calls a GetDataTable_ method
 * that slices fixed-width records out of the same text. The fields modello_302, mod_16_alg and
 * modello_286 carry the chosen variant from button9_Click into those methods, so button9_Click
 * must set them first.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.IO.Ports;
using System.Threading;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Data;
using System.Text;

namespace Data_Collection
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // InitializeComponent creates serialPort1 and every other control, so it must run
            // before the port is handed on or configured below.
            InitializeComponent();
            // serialPort1 is passed on only after the designer has set its 57600 baud rate and
            // hooked serialPort1_DataReceived to it.
            MonoSerialEvents.Start(serialPort1);
            serialPort1.Encoding = Encoding.GetEncoding(28591);   // Latin-1: bytes above 127 (the NE244 AE step flags) arrive as they are
        }

        /// <summary>
        /// This form is the one Program.Main passes to Application.Run, so closing it ends the
        /// message loop and the program.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)  // Close button
        {
            this.Close();   // Close the window 
        }

        /// <summary>
        /// Fills comboBox1 with the names SerialPort.GetPortNames reports and selects the last of
        /// them. Items are appended on every click and never cleared, so a second click lists each
        /// port twice. With no ports found, the box keeps whatever it already showed.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)  // Search COM Ports
        {
            // GetPortNames lists only the ports present at this moment, so a port that appears
            // later needs another click.
            foreach (string s in System.IO.Ports.SerialPort.GetPortNames())  // obtains all serial port names
            {
                comboBox1.Items.Add(s);         // add a serial port to list
                comboBox1.Text = s;
            }
        }
        private void button3_Click(object sender, EventArgs e)  // Opens the serial port
        {
            // PortName cannot be changed while the port is open, so an open port is closed first;
            // the new name below can then take effect.
            if (serialPort1.IsOpen)                 // se la porta era già aperta la chiude e riapre
            { serialPort1.Close(); }
            // Text holds whatever the user typed or the name button2_Click selected. An empty box
            // only shows the error message, and the port stays closed.
            if (comboBox1.Text != "")
            {
                // The port is known to be closed here, so this assignment does not throw.
                serialPort1.PortName = comboBox1.Text;
                // 57600 baud comes from the designer. A port that is missing or in use is reported,
                // and the port stays closed.
                try { serialPort1.Open(); }          // open serial port
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                { MessageBox.Show(ex.Message, "Serial Port FAIL  ", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                // IsOpen is tested again because a failed Open is only reported in the catch
                // above. The port stays closed in that case, and only the else branch runs.
                if (serialPort1.IsOpen)              // if port is open ...
                {
                    // label1 is the only visible sign of which port is in use.
                    label1.Text = comboBox1.Text + "  OPEN";  //Serial Port Open
                    // Download and Set Date Time become usable only now, because their handlers
                    // write to the port at once. Erase Memory stays disabled until button9_Click
                    // has run.
                    button10.Enabled = true;
                    button12.Enabled = true;
                }
                else                                // if port is not open
                {
                    label1.Text = "";               // port not open
                }
            }
            else
            {
                MessageBox.Show("Choose Serial Port  ", "Serial Port FAIL  ", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void button4_Click(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// SerialPort raises DataReceived on a worker thread, not on the UI thread, so the text
        /// goes through SetText, which marshals it. ReadExisting returns the characters buffered so
        /// far, decoded as Latin-1 (set in the constructor). A chunk can therefore end in the
        /// middle of a record, or of "END".
        /// </summary>
        void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            string tempString = serialPort1.ReadExisting();
            SetText(tempString);
            // Zeroing lb_timeout restarts the silence count that timer1_Tick checks, so the
            // ten-second limit runs from the last chunk, not from the start of the download.
            lb_timeout = 0;
        }
        /// <summary>
        /// Has the same signature as SetText, so that Invoke can call SetText back on the UI
        /// thread.
        /// </summary>
        private delegate void SetTextCallback(string text);
        private void SetText(string text)       // Write Text in textBox1
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.

            if (textBox1.InvokeRequired)
            {
                // Invoke blocks the serial thread until the UI thread has run SetText with this
                // text, so chunks are appended in the order they arrived.
                SetTextCallback d = new SetTextCallback(SetText);
                this.Invoke(d, new object[] { text });
            }
            else
            {
                // AppendText adds the chunk at the end of the box. The whole text is then
                // searched, not just this chunk, so an "END" split across two chunks is still
                // found when its second part arrives.
                textBox1.AppendText(text);
                // Any "END" anywhere in the box counts. button10_Click empties the box before a
                // download, so text from an earlier dump cannot complete a new download at once.
                int index = textBox1.Text.IndexOf("END");
                if (index != -1)    // Image Complete
                {
                    // The save buttons are enabled only here, because every report reader locates
                    // its fields relative to an "END" in the text.
                    button9.Enabled = true;
                    button4.Enabled = true;
                    // The progress message becomes the completion message. progressBar1 is hidden
                    // and set to 0, so the next download starts its bar from the beginning.
                    label2.Text = "DOWNLOAD COMPLETE !!!";
                    progressBar1.Visible = false;
                    // Stopping timer1 here keeps timer1_Tick from reporting a failure after a
                    // complete dump. Chunks that arrive after "END" run this block again and only
                    // repeat the same settings.
                    timer1.Enabled = false;
                    progressBar1.Value = 0;
                    lb_timeout = 0;
                }
            }
        }
        private void ThreadProcSafe()       // Sends the received data to the textbox
        {
            string tempString = serialPort1.ReadExisting();
            SetText(tempString);
            lb_timeout = 0;
        }



        private void button7_Click(object sender, EventArgs e)
        {

        }

        private void button8_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// lb_timeout counts timer1 ticks since the last received chunk. The serial handlers,
        /// button12_Click, completion in SetText and the timeout branch of timer1_Tick all reset it
        /// to 0. At 50 ms per tick, the limit of 200 in timer1_Tick is about ten seconds without
        /// data.
        /// </summary>
        int lb_timeout;
        /// <summary>
        /// modello_302 is 48, 24 or 12 and picks the divisor that elenco_righe_ne302 and
        /// GetDataTable_ENDBA apply to battery voltages. When mod_16_alg is 1, GetDataTable_ENDBA
        /// decodes sixteen profile types instead of eight. button9_Click sets both fields before it
        /// calls the writer that reads them.
        /// </summary>
        int modello_302; int mod_16_alg;
        /// <summary>
        /// modello_286 is 0 or 1. It tells elenco_righe_ne28X which model line to print and which
        /// of the two table builders to call.
        /// </summary>
        int modello_286;

        /// <summary>
        /// Asks for a PDF file name, then picks a report writer from the trailer that follows the
        /// first "END" in the text. Every writer reopens saveFileDialog1.FileName itself, so the
        /// chosen name must stay untouched until the writer returns.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)      // SAVE (*.PDF)
        {
            label2.Text = "";               // delete the message "Download in progress"
            label2.Visible = false;         // delete the message "Download in progress"
            saveFileDialog1.Filter = "PDF files|*.pdf";     // it allows to select only .pdf files
            // The suggested name carries the PC's day, month, two-digit year and 24-hour time down
            // to the second, so consecutive saves get distinct names.
            saveFileDialog1.FileName = "Log" + DateTime.Now.ToString("_dd_MM_yy_HH_mm_ss");  // suggested file name
            if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)      // shows the saveFileDialog...
            {
                // The text is copied into a char array so the fixed offsets below can be indexed
                // directly.
                int l = textBox1.Text.Length;                   // lunghezza stringa del file
                char[] tempString = new char[l];
                for (int i = 0; i < l; i++)                    //CONVERTO TEXT BOX IN CHAR ARRAY
                {
                    tempString[i] = textBox1.Text[i];
                }
                // elenco_eventi holds the 16 characters that start at this "END". Positions 3 and
                // 4 are the two tag letters, and position 13 separates the two ENDVL variants.
                // With no "END" in the text, or fewer than 16 characters from it, this copy throws
                // IndexOutOfRangeException before any file is created.
                int ind = textBox1.Text.IndexOf("END");
                char[] elenco_eventi = new char[16];

                for (int i = 0; i < 16; i++)
                {
                    elenco_eventi[i] = tempString[ind + i];
                }
                // Erase Memory is unlocked before the writer runs and whatever the tag is, so it
                // stays enabled even if the writer throws or no tag matches.
                button11.Enabled = true;
                // mod_16_alg is cleared on every save and set again only by the ENDBF and ENDBE
                // cases, so an earlier sixteen-profile save does not carry over into this one.
                mod_16_alg = 0;
                // The tests are not chained with else, but each letter pair is different, and
                // ENDVL is split by whether position 13 is '2'. At most one writer therefore runs.
                // For example, "ENDBF" sets modello_302 to 24 and mod_16_alg to 1, then calls
                // elenco_righe_ne302. A tag that matches none of the pairs writes no file.
                if (elenco_eventi[3] == 'B' && elenco_eventi[4] == 'D')            // scrive le righe ENDBD
                { modello_302 = 48; elenco_righe_ne302(); }
                if (elenco_eventi[3] == 'B' && elenco_eventi[4] == 'F')            // scrive le righe ENDBF
                {
                    modello_302 = 24; mod_16_alg = 1; elenco_righe_ne302();     // Algoritmi da 13 a 16
                }
                if (elenco_eventi[3] == 'B' && elenco_eventi[4] == 'E')            // scrive le righe ENDBE
                {
                    modello_302 = 12; mod_16_alg = 1; elenco_righe_ne302();     // Algoritmi da 13 a 16
                }
                if (elenco_eventi[3] == 'B' && elenco_eventi[4] == 'A')            // scrive le righe ENDBA
                { modello_302 = 24; elenco_righe_ne302(); }
                if (elenco_eventi[3] == 'B' && elenco_eventi[4] == 'B')            // scrive le righe ENDBB
                { modello_302 = 12; elenco_righe_ne302(); }
                if (elenco_eventi[3] == 'A' && elenco_eventi[4] == 'D')            // scrive le righe ENDAD
                { elenco_righe_ENDAD(); }
                if (elenco_eventi[3] == 'A' && elenco_eventi[4] == 'G')            // scrive le righe ENDAG
                { elenco_righe_ENDAG(); }
                // A '2' at position 13 sends ENDVL to elenco_righe_ne28X with modello_286 = 0. Any
                // other character there sends it to elenco_righe_ne244 on the next line.
                if (elenco_eventi[3] == 'V' && elenco_eventi[4] == 'L' && elenco_eventi[13] == '2')            //scrive le righe ENDVL NE284
                { modello_286 = 0; elenco_righe_ne28X(); }
                if (elenco_eventi[3] == 'V' && elenco_eventi[4] == 'L' && elenco_eventi[13] != '2')            // scrive le righe ENDVL NE244
                { elenco_righe_ne244(); }
                if (elenco_eventi[3] == 'A' && elenco_eventi[4] == 'A')            // scrive le righe ENDAA
                { modello_286 = 1; elenco_righe_ne28X(); }
                if (elenco_eventi[3] == 'A' && elenco_eventi[4] == 'E')            // scrive le righe ENDAE
                { elenco_righe_ne244(); }
            }
        }

        /// <summary>
        /// Writes the landscape PDF for the ENDVL-with-'2' and ENDAA dumps: a first page with
        /// firmware and the charge counter, then a table built by GetDataTable_284_200 or
        /// GetDataTable_28X according to modello_286. The trailer fields are read at fixed
        /// distances from the end of the text, not from "END", so the dump has to end with its
        /// trailer.
        /// </summary>
        private void elenco_righe_ne28X()       // scrive l'elenco righe in PDF per 284 e 286
        {
            int i;

            int l = textBox1.Text.Length;                   // lunghezza stringa del file
            char[] tempString = new char[l];

            for (i = 0; i < l; i++)                    //CONVERTO TEXT BOX IN CHAR ARRAY
            {
                tempString[i] = textBox1.Text[i];
            }
            // fw holds the five characters just before the last one, l-6 to l-2. A text shorter
            // than six characters makes this throw before the file is created.
            char[] fw = new char[5];
            for (i = 0; i < 5; i++)
            {
                fw[i] = tempString[l - 6 + i];
            }
            // FileMode.Create replaces any existing file with the chosen name. The stream is
            // released only by the fs.Close at the end of this method.
            FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create);      // creates PDF file
            // A4.Rotate gives a landscape page. The margins are, in order, left 10, right 10, top
            // 35 and bottom 15 points.
            Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 35, 15);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            // This writer and elenco_righe_ne244 attach PDFFooter_1; the other writers attach
            // PDFFooter.
            PDFFooter_1 footer = new PDFFooter_1();                 // Instatiate it.
            // The page event is attached before Open, so it is already in place for the first
            // page.
            writer.PageEvent = footer;
            document.Open();
            // cf is the 10-point body font used for the counters and headings. bf12 is 16-point
            // bold and is used here only for a blank spacer line.
            iTextSharp.text.Font cf = iTextSharp.text.FontFactory.GetFont("Arial", 10, BaseColor.BLACK);
            iTextSharp.text.Font bf12 = iTextSharp.text.FontFactory.GetFont("Arial", 16, iTextSharp.text.Font.BOLD, BaseColor.BLACK);

            // The report title is a centred 36-point bold italic paragraph.
            Paragraph p1 = new Paragraph("Data Collection Vers.3.06", FontFactory.GetFont("Arial", 36, iTextSharp.text.Font.BOLDITALIC, BaseColor.BLACK));
            p1.Alignment = Element.ALIGN_CENTER;
            document.Add(p1);
            document.Add(new Phrase("               \r\n", bf12));
            document.Add(new Phrase("               \r\n", cf));
            // modello_286 comes from button9_Click. Any value other than 0 or 1 would print no
            // model line.
            if (modello_286 == 1)
                document.Add(new Paragraph("Battery Charger mod.  NE286", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));

            if (modello_286 == 0)
                document.Add(new Paragraph("Battery Charger mod.  NE284", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            document.Add(new Paragraph("FIRMWARE: " + new string(fw), cf));    //Versione FIRMWARE
            // Date and Time show the PC's clock when the PDF is written, not values from the dump.
            document.Add(new Paragraph("Date: " + DateTime.Now.ToString("dd/MM/yy"), cf));
            document.Add(new Paragraph("Time: " + DateTime.Now.ToString("HH:mm:ss"), cf));
            document.Add(new Phrase("\r\n", cf));
            // mem_pos reads the five digits from l-12 to l-8 by subtracting '0' from each: "00037"
            // gives 3 * 10 + 7 = 37. A non-digit gives a value outside the digit range rather than
            // an error; a space, for example, counts as -16 in its place.
            int mem_pos = (tempString[l - 12] - '0') * 10000 + (tempString[l - 11] - '0') * 1000 + (tempString[l - 10] - '0') * 100 + (tempString[l - 9] - '0') * 10 + (tempString[l - 8] - '0');
            document.Add(new Phrase("Total Charge Counter: " + mem_pos.ToString(), cf));                // Visualizza memoria occupata
            // The table starts on a new page, so the title and counter stand alone on the first
            // page.
            document.NewPage();
            document.Add(new Phrase("", cf));
            // Sixteen columns match the sixteen DataTable columns of both builders. The widths are
            // relative: 113 units spread over 820 points, so the 5-unit Index column is about 36
            // points wide.
            PdfPTable table = new PdfPTable(16);
            table.TotalWidth = 820;     //820 area stampabile DX OR 560 for portrait
            // With LockedWidth set, iTextSharp takes TotalWidth as the absolute width instead of a
            // percentage of the page.
            table.LockedWidth = true;
            table.SetWidths(new int[16] { 5, 7, 11, 9, 9, 9, 9, 6, 9, 11, 8, 4, 4, 4, 4, 4 });
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            DataTable dt;


            // GetDataTable_284_200 serves modello_286 = 0, and GetDataTable_28X every other value.
            if (modello_286 == 0)
            { dt = GetDataTable_284_200(); }
            else
            { dt = GetDataTable_28X(); }

            // h counts data rows. Whenever h is a multiple of 28, a row of rotated headings is
            // added first, so headings appear before rows 0, 28, 56 and so on.
            int h = 0;
            for (i = 0; i < dt.Rows.Count; i++)
            {
                if ((h % 28) == 0)
                {
                    // The 16 heading cells fill exactly one table row because the table has 16
                    // columns. Their order must follow the DataTable's column order, since data
                    // cells are matched to headings only by position.
                    PdfPCell cell = new PdfPCell(new Phrase(new Chunk("Index", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    // Rotation 90 turns the heading text to run vertically, so long titles fit the
                    // narrow columns.
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start time of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start date of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 0 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 1 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 2 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 3 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Completed charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery Voltage before start", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Ampere*Hour", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Type charging profile", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Temperature", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery not connected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Output Short Circuit", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Timeout", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Charger", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);
                }
                // One cell per DataTable column. A column the builder never set holds DBNull,
                // whose ToString is empty, so the cell prints blank.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Each data cell is centred and gets its own 10-point Arial font from
                    // FontFactory.
                    PdfPCell celle = new PdfPCell(new Phrase(new Chunk(dt.Rows[i][j].ToString(), FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    celle.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    if (j == 20)
                    { celle.Border = PdfPCell.NO_BORDER; }
                    table.AddCell(celle);
                }
                if (((h % 28) == 0) && (h > 0))
                {
                    document.NewPage();
                }
                h++;
            }
            // The table is added only after all rows are built, and iTextSharp breaks it across as
            // many pages as it needs.
            document.Add(table);
            document.Add(Chunk.NEWLINE);
            document.Add(Chunk.NEWLINE);
            // Closing the document writes the last page and the PDF trailer. It must come before
            // the stream is closed, or the file would be left incomplete.
            document.Close();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes the landscape PDF for the ENDVL dumps without '2' and for ENDAE dumps. Like
        /// elenco_righe_ne28X, it reads its trailer from the end of the text, here a
        /// sixteen-character block that starts 18 characters before the end. It builds its
        /// 15-column table with GetDataTable_244_AE or GetDataTable_244.
        /// </summary>
        private void elenco_righe_ne244()       // scrive l'elenco righe in PDF per 244
        {
            int i;

            int l = textBox1.Text.Length;                   // lunghezza stringa del file
            char[] tempString = new char[l];

            for (i = 0; i < l; i++)                    //CONVERTO TEXT BOX IN CHAR ARRAY
            {
                tempString[i] = textBox1.Text[i];
            }
            // fw is the four characters from l-5 to l-2, one fewer than the firmware read in
            // elenco_righe_ne28X.
            char[] fw = new char[4];
            for (i = 0; i < 4; i++)
            {
                fw[i] = tempString[l - 5 + i];
            }
            // The file is replaced if it exists and is released only by the fs.Close at the end,
            // as in elenco_righe_ne28X.
            FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create);      // creates PDF file
            Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 35, 15);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            PDFFooter_1 footer = new PDFFooter_1();                 // Instatiate it.
            writer.PageEvent = footer;
            document.Open();
            iTextSharp.text.Font cf = iTextSharp.text.FontFactory.GetFont("Arial", 10, BaseColor.BLACK);
            iTextSharp.text.Font bf12 = iTextSharp.text.FontFactory.GetFont("Arial", 16, iTextSharp.text.Font.BOLD, BaseColor.BLACK);

            Paragraph p1 = new Paragraph("Data Collection Vers.3.06", FontFactory.GetFont("Arial", 36, iTextSharp.text.Font.BOLDITALIC, BaseColor.BLACK));
            p1.Alignment = Element.ALIGN_CENTER;
            document.Add(p1);
            document.Add(new Phrase("               \r\n", bf12));
            document.Add(new Phrase("               \r\n", cf));
            // modello copies characters l-18 to l-3. When the text ends 18 characters after "END",
            // it lines up with elenco_eventi in button9_Click: indexes 3 and 4 are the tag
            // letters, and index 13 is the same character as fw[0].
            char[] modello = new char[16];
            for (i = 0; i < 16; i++)
            {
                modello[i] = tempString[l - 18 + i];
            }
            // The model lines are chosen from the tag letters. AA adds one line, and the if/else
            // below adds another according to V, L and a '2' at index 13.
            if (modello[3] == 'A' && modello[4] == 'A')
            {
                document.Add(new Paragraph("Battery Charger mod.  NE286", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            }

            if (modello[3] == 'V' && modello[4] == 'L' && modello[13] == '2')
            {
                document.Add(new Paragraph("Battery Charger mod.  NE284", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            }
            else
            {
                document.Add(new Paragraph("Battery Charger mod.  NE244", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            }
            document.Add(new Phrase("", cf));
            document.Add(new Phrase("", cf));
            document.Add(new Phrase("", cf));
            document.Add(new Paragraph("FIRMWARE: " + new string(fw), cf));    //Versione FIRMWARE
            document.Add(new Phrase("", cf));
            document.Add(new Paragraph("Date: " + DateTime.Now.ToString("dd/MM/yy"), cf));
            document.Add(new Paragraph("Time: " + DateTime.Now.ToString("HH:mm:ss"), cf));
            document.Add(new Phrase("\r\n", cf));
            // The same five-digit counter as in elenco_righe_ne28X, from l-12 to l-8. Digits are
            // taken by subtracting '0', so "00128" gives 128.
            int mem_pos = (tempString[l - 12] - '0') * 10000 + (tempString[l - 11] - '0') * 1000 + (tempString[l - 10] - '0') * 100 + (tempString[l - 9] - '0') * 10 + (tempString[l - 8] - '0');
            document.Add(new Phrase("Total Charge Counter: " + mem_pos.ToString(), cf));                // Visualizza memoria occupata
            document.NewPage();
            document.Add(new Phrase("", cf));
            // Fifteen columns, because the two builders used here have no Step_0. The relative
            // widths total 104 units spread over 820 points.
            PdfPTable table = new PdfPTable(15);
            table.TotalWidth = 820;     //820 area stampabile DX OR 560 for portrait
            table.LockedWidth = true;
            table.SetWidths(new int[15] { 5, 7, 11, 9, 9, 9, 6, 9, 11, 8, 4, 4, 4, 4, 4 });
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            DataTable dt;


            // Only an AE tag at modello[3..4] switches to GetDataTable_244_AE, which locates its
            // records from "INVDT" and "ENDAE" instead of from the end of the text.
            if (modello[3] == 'A' && modello[4] == 'E')
            { dt = GetDataTable_244_AE(); }
            else
            { dt = GetDataTable_244(); }

            // Headings repeat before every 28th row, exactly as in elenco_righe_ne28X.
            int h = 0;
            for (i = 0; i < dt.Rows.Count; i++)
            {
                if ((h % 28) == 0)
                {
                    // These 15 headings must stay in step with the column order of both
                    // GetDataTable_244 and GetDataTable_244_AE.
                    PdfPCell cell = new PdfPCell(new Phrase(new Chunk("Index", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start time of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start date of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 1 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 2 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 3 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Completed charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery Voltage before start", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Ampere*Hour", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Type charging profile", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Temperature", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery not connected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Output Short Circuit", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Timeout", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Charger", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);
                }
                // Steps the builder left unset are DBNull and print as empty cells.
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    PdfPCell celle = new PdfPCell(new Phrase(new Chunk(dt.Rows[i][j].ToString(), FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    celle.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    if (j == 20)
                    { celle.Border = PdfPCell.NO_BORDER; }
                    table.AddCell(celle);
                }
                if (((h % 28) == 0) && (h > 0))
                {
                    document.NewPage();
                }
                h++;
            }
            // The whole table is added at once, and iTextSharp paginates it.
            document.Add(table);
            document.Add(Chunk.NEWLINE);
            document.Add(Chunk.NEWLINE);
            // The document is closed before the writer and the stream, so the PDF is complete when
            // the file is released.
            document.Close();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes the PDF for an ENDAG dump: a first page with firmware and counters read at fixed
        /// offsets after the "ENDAG" tag, then a 24-column table from GetDataTable_ENDAG. Unlike
        /// the ne28X and ne244 writers, it locates every trailer field from the tag itself, so text
        /// after the trailer does not shift the fields.
        /// </summary>
        private void elenco_righe_ENDAG()
        {
            int i;


            int l = textBox1.Text.Length;                   // lunghezza stringa del file
            char[] tempString = new char[l];
            for (i = 0; i < l; i++)                    //CONVERTO TEXT BOX IN CHAR ARRAY
            {
                tempString[i] = textBox1.Text[i];
            }

            // ind is the first "ENDAG". If the tag is missing, ind is -1, and the reads land near
            // the start of the text instead of throwing, as long as the text is long enough.
            int ind = textBox1.Text.IndexOf("ENDAG");
            char[] fw = new char[5];
            // The firmware is the five characters from ENDAG+13 to ENDAG+17.
            for (i = 0; i < 5; i++)
            {
                fw[i] = tempString[ind + 13 + i];
            }

            // Leading zeros become spaces: "00123" prints as "  123" and "01203" as " 1203". fw[1]
            // is looked at only when fw[0] is '0', so "10203" stays as it is.
            if (fw[0] == '0')
            {
                if (fw[1] == '0')
                {
                    fw[1] = ' ';
                }
                fw[0] = ' ';
            }



            // The file is released when this method ends, also when a trailer shorter than the
            // reads below (up to END+50) makes one throw.
            using FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create);      // creates PDF file
            // Landscape A4 with the same margins as the other writers.
            Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 35, 15);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            PDFFooter footer = new PDFFooter();                 // Instatiate it.
            writer.PageEvent = footer;
            document.Open();
            iTextSharp.text.Font cf = iTextSharp.text.FontFactory.GetFont("Arial", 10, BaseColor.BLACK);
            iTextSharp.text.Font bf12 = iTextSharp.text.FontFactory.GetFont("Arial", 16, iTextSharp.text.Font.BOLD, BaseColor.BLACK);

            document.AddAuthor("Mario Rossi");
            document.AddCreator("Data ");
            document.AddKeywords("PDF tutorial education");
            document.AddSubject("Document subject - Data Collection");
            document.AddTitle("The document title - Data logger of battery charger");
            // The first page carries, in order, the title, spacer lines, the fixed model line, the
            // firmware, and the PC's current date and time.
            Paragraph p1 = new Paragraph("Data Collection Vers.3.06", FontFactory.GetFont("Arial", 36, iTextSharp.text.Font.BOLDITALIC, BaseColor.BLACK));
            p1.Alignment = Element.ALIGN_CENTER;
            document.Add(p1);
            document.Add(new Phrase(" \r\n", bf12));
            document.Add(new Phrase(" \r\n", cf));
            document.Add(new Paragraph(" \r\n", FontFactory.GetFont("Arial", 12, BaseColor.BLACK)));
            document.Add(new Paragraph("Battery Charger mod.  ZBCO1208", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            document.Add(new Paragraph("FIRMWARE: " + new string(fw), cf));    //Versione FIRMWARE
            document.Add(new Paragraph("Date: " + DateTime.Now.ToString("dd/MM/yy"), cf));
            document.Add(new Paragraph("Time: " + DateTime.Now.ToString("HH:mm:ss"), cf));
            document.Add(new Phrase("\r\n", cf));
            // The search is repeated on unchanged text, so ind gets the same position as before.
            ind = textBox1.Text.IndexOf("ENDAG");
            // The counters are digit groups at fixed offsets from ENDAG, each digit converted by
            // subtracting '0'. Total charges are at +6..+10, overdischarges at +26..+30 and
            // completed charges at +19..+23, all five digits.
            int mem_pos = (tempString[ind + 6] - '0') * 10000 + (tempString[ind + 7] - '0') * 1000 + (tempString[ind + 8] - '0') * 100 + (tempString[ind + 9] - '0') * 10 + (tempString[ind + 10] - '0');
            int mem_pos_1 = (tempString[ind + 26] - '0') * 10000 + (tempString[ind + 27] - '0') * 1000 + (tempString[ind + 28] - '0') * 100 + (tempString[ind + 29] - '0') * 10 + (tempString[ind + 30] - '0');
            document.Add(new Phrase("Total Charge Counter: " + mem_pos.ToString(), cf));                // Visualizza memoria occupata
            // Phrases carry no line break, so these runs of spaces push the next counter along the
            // same line. The "\r\n" phrases start new lines.
            document.Add(new Phrase("                                                                  ", cf));
            document.Add(new Phrase("                                                                    ", cf));
            document.Add(new Phrase(new Chunk("Total Overdischarge Counter: " + mem_pos_1.ToString(), cf)));
            int cont_ok = (tempString[ind + 19] - '0') * 10000 + (tempString[ind + 20] - '0') * 1000 + (tempString[ind + 21] - '0') * 100 + (tempString[ind + 22] - '0') * 10 + (tempString[ind + 23] - '0');
            // ab_ok is a decimal, so the scaled value keeps its fraction. A raw "180" at +48..+50
            // becomes 180 * 1316 / 16116 ≈ 14.70, and ToString("N") formats it with the current
            // culture's separators and decimal places.
            decimal ab_ok = (tempString[ind + 48] - '0') * 100 + (tempString[ind + 49] - '0') * 10 + (tempString[ind + 50] - '0');
            ab_ok = (ab_ok * 1316) / 16116;
            document.Add(new Phrase("\r\n", cf));
            document.Add(new Phrase("Total Completed Charge Counter: " + cont_ok.ToString(), cf));
            document.Add(new Phrase("                                                          ", cf));
            document.Add(new Phrase("                                                          ", cf));
            document.Add(new Phrase(new Chunk("Smallest battery voltage during discharge: " + ab_ok.ToString("N") + "Volt", cf)));
            // The overtemperature (+33..+35) and timeout (+38..+40) alarm counters are three
            // digits, not five like the charge counters.
            int cont_t = (tempString[ind + 33] - '0') * 100 + (tempString[ind + 34] - '0') * 10 + (tempString[ind + 35] - '0');
            document.Add(new Paragraph("Total Alarm Overtemperature Counter: " + cont_t.ToString(), cf));
            int cont_nc = (tempString[ind + 38] - '0') * 100 + (tempString[ind + 39] - '0') * 10 + (tempString[ind + 40] - '0');
            document.Add(new Paragraph("Total Alarm Timeout Counter: " + cont_nc.ToString(), cf));
            // The minimum before start, at +43..+45, uses the same 1316/16116 scale as the minimum
            // during discharge.
            decimal ab = (tempString[ind + 43] - '0') * 100 + (tempString[ind + 44] - '0') * 10 + (tempString[ind + 45] - '0');
            ab = (ab * 1316) / 16116;
            document.Add(new Paragraph("Smallest battery voltage before Start: " + ab.ToString("N") + "Volt", cf));
            document.Add(new Phrase("", cf));
            // 24 columns of 187 width units in all. Column 19, only 2 units wide, is an empty
            // separator between the charge fields and the discharge fields; it is drawn without
            // borders in both the heading row and the data rows.
            PdfPTable table = new PdfPTable(24);
            table.TotalWidth = 820;     //820 area stampabile DX OR 560 for portrait
            table.LockedWidth = true;
            table.SetWidths(new int[24] { 5, 16, 7, 11, 8, 8, 8, 8, 6, 9, 11, 8, 4, 4, 4, 4, 4, 7, 11, 2, 7, 11, 16, 8 });
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            // GetDataTable_ENDAG reads the text again on its own. Nothing computed above is passed
            // to it.
            DataTable dt = GetDataTable_ENDAG();
            // The table begins on a new page after the summary.
            document.NewPage();

            // Headings repeat before every 28th row, as in the other writers.
            int h = 0;
            for (i = 0; i < dt.Rows.Count; i++)
            {
                if ((h % 28) == 0)
                {
                    PdfPCell cell = new PdfPCell(new Phrase(new Chunk("Index", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // This heading sits over Last_period, which GetDataTable_ENDAG fills for every
                    // record except the last.
                    cell = new PdfPCell(new Phrase(new Chunk("Last period before charging", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start time of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start date of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 0 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 1 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 2 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 3 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Completed charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery Voltage before start", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Ampere*Hour", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Type charging profile", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Temperature", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery not connected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Output Short Circuit", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Timeout", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Charger", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // The mains-disconnect time and date headings sit over Time_disco and
                    // Date_disco.
                    cell = new PdfPCell(new Phrase(new Chunk("Time of main disconnected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date of main disconnected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // An empty, borderless heading for the separator column.
                    cell = new PdfPCell(new Phrase(new Chunk("", cf)));
                    cell.Rotation = 90;
                    cell.Border = PdfPCell.NO_BORDER;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // The last four headings cover the discharge-end time and date, the total
                    // discharge time and the lowest voltage.
                    cell = new PdfPCell(new Phrase(new Chunk("Time end of discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date end of discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Total time discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Lowest battery voltage", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);
                }
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    PdfPCell celle = new PdfPCell(new Phrase(new Chunk(dt.Rows[i][j].ToString(), FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    celle.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    // Column 19 is Vuoto, which the builder never sets. Removing its border keeps
                    // the separator invisible.
                    if (j == 19)
                    { celle.Border = PdfPCell.NO_BORDER; }
                    table.AddCell(celle);
                }
                if (((h % 28) == 0) && (h > 0))
                {
                    document.NewPage();
                }
                h++;
            }
            // The table is added once after the loop, and iTextSharp splits it across pages.
            document.Add(table);
            document.Add(Chunk.NEWLINE);
            document.Add(Chunk.NEWLINE);
            // Document.Close finishes the PDF. The using declaration also releases fs if anything
            // above throws.
            document.Close();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes the PDF for an ENDAD dump in the same layout as elenco_righe_ENDAG. Here the
        /// model line depends on the firmware, the voltages use the 966/6851 scale and the rows
        /// come from GetDataTable_ENDAD.
        /// </summary>
        private void elenco_righe_ENDAD()
        {
            int i;


            int l = textBox1.Text.Length;                   // lunghezza stringa del file
            char[] tempString = new char[l];
            for (i = 0; i < l; i++)                    //CONVERTO TEXT BOX IN CHAR ARRAY
            {
                tempString[i] = textBox1.Text[i];
            }
            // The firmware is read 13 characters after "ENDAD", or after "ENDAG" when the text has
            // no "ENDAD".
            int ind = textBox1.Text.IndexOf("ENDAD");
            if (ind == -1)
            {
                ind = textBox1.Text.IndexOf("ENDAG");
            }
            char[] fw = new char[5];
            for (i = 0; i < 5; i++)
            {
                fw[i] = tempString[ind + 13 + i];
            }
            // The file is released when this method ends, also when a trailer shorter than the
            // reads below (up to END+50) makes one throw.
            using FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create);      // creates PDF file
            Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 35, 15);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            PDFFooter footer = new PDFFooter();                 // Instatiate it.
            writer.PageEvent = footer;
            document.Open();
            iTextSharp.text.Font cf = iTextSharp.text.FontFactory.GetFont("Arial", 10, BaseColor.BLACK);
            iTextSharp.text.Font bf12 = iTextSharp.text.FontFactory.GetFont("Arial", 16, iTextSharp.text.Font.BOLD, BaseColor.BLACK);

            document.AddAuthor("Mario Rossi");
            document.AddCreator("Data ");
            document.AddKeywords("PDF tutorial education");
            document.AddSubject("Document subject - Data Collection");
            document.AddTitle("The document title - Data logger of battery charger");
            Paragraph p1 = new Paragraph("Data Collection Vers.3.06", FontFactory.GetFont("Arial", 36, iTextSharp.text.Font.BOLDITALIC, BaseColor.BLACK));
            p1.Alignment = Element.ALIGN_CENTER;
            document.Add(p1);
            document.Add(new Phrase(" \r\n", bf12));
            document.Add(new Phrase(" \r\n", cf));
            document.Add(new Paragraph(" \r\n", FontFactory.GetFont("Arial", 12, BaseColor.BLACK)));
            // The second firmware character picks one of three model lines: '8', '1', or anything
            // else. Zeros in the firmware are not replaced by spaces here, unlike in
            // elenco_righe_ENDAG.
            if (fw[1] == '8')
            {
                document.Add(new Paragraph("Battery Charger mod.  ZBCO2411", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            }

            if (fw[1] == '1')
            {
                document.Add(new Paragraph("Battery Charger mod.  ZBCO2415", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            }
            if (fw[1] != '1' && fw[1] != '8')
            {
                document.Add(new Paragraph("Battery Charger mod. NE186", FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            }
            // The firmware is printed exactly as read, five characters starting at the tag plus
            // 13.
            document.Add(new Paragraph("FIRMWARE: " + new string(fw), cf));    //Versione FIRMWARE
            document.Add(new Paragraph("Date: " + DateTime.Now.ToString("dd/MM/yy"), cf));
            document.Add(new Paragraph("Time: " + DateTime.Now.ToString("HH:mm:ss"), cf));
            document.Add(new Phrase("\r\n", cf));
            // The counter offsets from the tag are the same as in elenco_righe_ENDAG.
            ind = textBox1.Text.IndexOf("ENDAD");
            int mem_pos = (tempString[ind + 6] - '0') * 10000 + (tempString[ind + 7] - '0') * 1000 + (tempString[ind + 8] - '0') * 100 + (tempString[ind + 9] - '0') * 10 + (tempString[ind + 10] - '0');
            int mem_pos_1 = (tempString[ind + 26] - '0') * 10000 + (tempString[ind + 27] - '0') * 1000 + (tempString[ind + 28] - '0') * 100 + (tempString[ind + 29] - '0') * 10 + (tempString[ind + 30] - '0');
            document.Add(new Phrase("Total Charge Counter: " + mem_pos.ToString(), cf));                // Visualizza memoria occupata
            document.Add(new Phrase("                                                                  ", cf));
            document.Add(new Phrase("                                                                    ", cf));
            document.Add(new Phrase(new Chunk("Total Overdischarge Counter: " + mem_pos_1.ToString(), cf)));
            int cont_ok = (tempString[ind + 19] - '0') * 10000 + (tempString[ind + 20] - '0') * 1000 + (tempString[ind + 21] - '0') * 100 + (tempString[ind + 22] - '0') * 10 + (tempString[ind + 23] - '0');
            decimal ab_ok = (tempString[ind + 48] - '0') * 100 + (tempString[ind + 49] - '0') * 10 + (tempString[ind + 50] - '0');
            // The minimum voltages use 966/6851 here. A raw "200" gives 200 * 966 / 6851 ≈ 28.20.
            ab_ok = (ab_ok * 966) / 6851;
            document.Add(new Phrase("\r\n", cf));
            document.Add(new Phrase("Total Completed Charge Counter: " + cont_ok.ToString(), cf));
            document.Add(new Phrase("                                                          ", cf));
            document.Add(new Phrase("                                                          ", cf));
            document.Add(new Phrase(new Chunk("Smallest battery voltage during discharge: " + ab_ok.ToString("N") + "Volt", cf)));
            // The two alarm counters are three digits, at +33..+35 and +38..+40, as in the ENDAG
            // layout.
            int cont_t = (tempString[ind + 33] - '0') * 100 + (tempString[ind + 34] - '0') * 10 + (tempString[ind + 35] - '0');
            document.Add(new Paragraph("Total Alarm Overtemperature Counter: " + cont_t.ToString(), cf));
            int cont_nc = (tempString[ind + 38] - '0') * 100 + (tempString[ind + 39] - '0') * 10 + (tempString[ind + 40] - '0');
            document.Add(new Paragraph("Total Alarm Timeout Counter: " + cont_nc.ToString(), cf));
            decimal ab = (tempString[ind + 43] - '0') * 100 + (tempString[ind + 44] - '0') * 10 + (tempString[ind + 45] - '0');
            ab = (ab * 966) / 6851;
            document.Add(new Paragraph("Smallest battery voltage before Start: " + ab.ToString("N") + "Volt", cf));
            document.Add(new Phrase("", cf));
            // Same 24-column widths and separator column as the ENDAG table, since
            // GetDataTable_ENDAD has the same columns in the same order.
            PdfPTable table = new PdfPTable(24);
            table.TotalWidth = 820;     //820 area stampabile DX OR 560 for portrait
            table.LockedWidth = true;
            table.SetWidths(new int[24] { 5, 16, 7, 11, 8, 8, 8, 8, 6, 9, 11, 8, 4, 4, 4, 4, 4, 7, 11, 2, 7, 11, 16, 8 });
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            // GetDataTable_ENDAD re-reads the text on its own.
            DataTable dt = GetDataTable_ENDAD();
            document.NewPage();

            // Rows go straight into the table, and the headings still repeat before every 28th
            // row.
            int h = 0;
            for (i = 0; i < dt.Rows.Count; i++)
            {
                if ((h % 28) == 0)
                {
                    PdfPCell cell = new PdfPCell(new Phrase(new Chunk("Index", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Last period before charging", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start time of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Start date of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 0 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 1 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 2 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Step 3 elapsed time", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Completed charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery Voltage before start", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Ampere*Hour", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Type charging profile", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Temperature", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery not connected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Output Short Circuit", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Timeout", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Alarm Charger", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Time of main disconnected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date of main disconnected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("", cf)));
                    cell.Rotation = 90;
                    cell.Border = PdfPCell.NO_BORDER;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Time end of discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date end of discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Total time discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Lowest battery voltage", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);
                }
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    PdfPCell celle = new PdfPCell(new Phrase(new Chunk(dt.Rows[i][j].ToString(), FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    celle.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                    // Column 19 is the empty Vuoto separator.
                    if (j == 19)
                    { celle.Border = PdfPCell.NO_BORDER; }
                    table.AddCell(celle);
                }
                h++;
            }
            document.Add(table);
            document.Add(Chunk.NEWLINE);
            document.Add(Chunk.NEWLINE);
            // The document is closed first, then the writer and the stream, so the PDF is complete
            // before the file is released.
            document.Close();
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Writes the PDF for the ENDBA, ENDBB, ENDBD, ENDBE and ENDBF dumps. Firmware, model
        /// digits, counters and service characters come from fixed offsets after the first "END".
        /// Voltages are scaled by the divisor modello_302 selects, and the 27-column table comes
        /// from GetDataTable_ENDBA, which also depends on mod_16_alg. button9_Click therefore sets
        /// both fields before calling this method.
        /// </summary>
        private void elenco_righe_ne302()   // scrive l'elenco righe in PDF per 302
        {
            int i;


            int l = textBox1.Text.Length;                   // lunghezza stringa del file
            // The first "END" in the text is the anchor for every field below. With none, ind is
            // -1 and the offsets are read from near the start of the text.
            int ind = textBox1.Text.IndexOf("END");
            char[] tempString = new char[l];
            for (i = 0; i < l; i++)                    //CONVERTO TEXT BOX IN CHAR ARRAY
            {
                tempString[i] = textBox1.Text[i];
            }
            char[] fw = new char[6];
            // Six firmware characters, from END+14 to END+19. Leading zeros become spaces, as in
            // elenco_righe_ENDAG.
            for (i = 0; i < 6; i++)
            {
                fw[i] = tempString[ind + 14 + i];
            }

            if (fw[0] == '0')
            {
                if (fw[1] == '0')
                {
                    fw[1] = ' ';
                }
                fw[0] = ' ';
            }

            // Only the first three of the six slots are filled, from END+88 to END+90. They are
            // printed right after the fixed prefix of the model line.
            char[] modello_1 = new char[6];
            for (i = 0; i < 3; i++)
            {
                modello_1[i] = tempString[ind + 88 + i];
            }

            // Replaces any file of that name. The stream is released by fs.Close at the end.
            FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create);      // creates PDF file per 302
            Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 10, 10, 35, 15);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);
            PDFFooter footer = new PDFFooter();                 // Instatiate it.
            writer.PageEvent = footer;
            document.Open();
            // fi8 is an 8-point font, used for a spacer and for the narrow Disconnected battery
            // heading. cf is the 10-point font for the other text and all data cells.
            iTextSharp.text.Font fi8 = iTextSharp.text.FontFactory.GetFont("Arial", 8, BaseColor.BLACK);
            iTextSharp.text.Font cf = iTextSharp.text.FontFactory.GetFont("Arial", 10, BaseColor.BLACK);

            document.AddAuthor("Mario Rossi");
            document.AddCreator("Data ");
            document.AddKeywords("PDF tutorial education");
            document.AddSubject("Document subject - Data Collection");
            document.AddTitle("The document title - Data logger of battery charger");
            // The title is 24 points here, smaller than the 36 points of the other writers.
            Paragraph p1 = new Paragraph("Data Collection Vers.3.06", FontFactory.GetFont("Arial", 24, iTextSharp.text.Font.BOLDITALIC, BaseColor.BLACK));
            p1.Alignment = Element.ALIGN_CENTER;
            document.Add(p1);
            document.Add(new Phrase("\r\n", fi8));
            // The model digits and the firmware share one 16-point line.
            document.Add(new Paragraph("Battery Charger mod. NE" + new string(modello_1) + "   Firmware Release: " + new string(fw), FontFactory.GetFont("Arial", 16, BaseColor.BLACK)));
            document.Add(new Phrase("\r\n", cf));
            // Download Date is the PC's clock when the PDF is written.
            document.Add(new Paragraph("Download Date: " + DateTime.Now.ToString("dd/MM/yy") + "    " + DateTime.Now.ToString("HH:mm:ss"), cf));
            document.Add(new Phrase("\r\n", cf));
            // Service Info is 19 characters taken in this fixed order from offsets between END+53
            // and END+86 and printed as they stand, without conversion.
            char[] Info_tec = new char[] { tempString[ind + 63], tempString[ind + 64], tempString[ind + 76], tempString[ind + 77], tempString[ind + 78], tempString[ind + 79], tempString[ind + 80], tempString[ind + 66], tempString[ind + 67], tempString[ind + 82], tempString[ind + 83], tempString[ind + 84], tempString[ind + 85], tempString[ind + 86], tempString[ind + 69], tempString[ind + 70], tempString[ind + 53], tempString[ind + 54], tempString[ind + 55] };

            // The counters are five digits each: total charges at END+8..+12 (the same digits
            // GetDataTable_ENDBA uses as its record count), overdischarges at END+27..+31 and
            // completed charges at END+21..+25.
            int mem_pos = (tempString[ind + 8] - '0') * 10000 + (tempString[ind + 9] - '0') * 1000 + (tempString[ind + 10] - '0') * 100 + (tempString[ind + 11] - '0') * 10 + (tempString[ind + 12] - '0');
            int mem_pos_1 = (tempString[ind + 27] - '0') * 10000 + (tempString[ind + 28] - '0') * 1000 + (tempString[ind + 29] - '0') * 100 + (tempString[ind + 30] - '0') * 10 + (tempString[ind + 31] - '0');
            document.Add(new Phrase("Total Charge Counter: " + mem_pos.ToString(), cf));                // Visualizza memoria occupata
            document.Add(new Phrase("                                                                  ", cf));
            document.Add(new Phrase("                                                                    ", cf));
            document.Add(new Phrase(new Chunk("Total Overdischarge Counter: " + mem_pos_1.ToString(), cf)));
            document.Add(new Phrase("\r\n", cf));
            int cont_ok = (tempString[ind + 21] - '0') * 10000 + (tempString[ind + 22] - '0') * 1000 + (tempString[ind + 23] - '0') * 100 + (tempString[ind + 24] - '0') * 10 + (tempString[ind + 25] - '0');
            // ab_ok is first read from END+49..+51.
            decimal ab_ok = (tempString[ind + 49] - '0') * 100 + (tempString[ind + 50] - '0') * 10 + (tempString[ind + 51] - '0');
            // For modello_302 = 48 the digits are re-read with ind moved back by 4, which means
            // from END+45..+47. Each divisor is applied after multiplying by 1000: a raw 200 gives
            // 56.37 for 48, 28.11 for 24 and 14.05 for 12.
            if (modello_302 == 48)
            {
                ind = ind - 4;
                ab_ok = (tempString[ind + 49] - '0') * 100 + (tempString[ind + 50] - '0') * 10 + (tempString[ind + 51] - '0');
                ab_ok = (ab_ok * 1000) / 3548;
                // ind must be restored, because cont_t, cont_nc and ab below are read at offsets
                // from the plain "END" position.
                ind = ind + 4;
            }
            if (modello_302 == 24)
            {
                ab_ok = (ab_ok * 1000) / 7115;
            }
            if (modello_302 == 12)
            {
                ab_ok = (ab_ok * 1000) / 14230;
            }
            document.Add(new Phrase("Total Completed Charge Counter: " + cont_ok.ToString(), cf));
            document.Add(new Phrase("                                                          ", cf));
            document.Add(new Phrase("                                                          ", cf));
            document.Add(new Phrase(new Chunk("Smallest battery voltage during discharge: " + ab_ok.ToString("N") + "Volt", cf)));
            document.Add(new Phrase("\r\n", cf));
            // The alarm counters are five digits in this layout: overtemperature at END+33..+37
            // and timeout at END+39..+43.
            int cont_t = (tempString[ind + 33] - '0') * 10000 + (tempString[ind + 34] - '0') * 1000 + (tempString[ind + 35] - '0') * 100 + (tempString[ind + 36] - '0') * 10 + (tempString[ind + 37] - '0');
            document.Add(new Phrase("Total Alarm Overtemperature Counter: " + cont_t.ToString(), cf));
            document.Add(new Phrase("\r\n", cf));
            int cont_nc = (tempString[ind + 39] - '0') * 10000 + (tempString[ind + 40] - '0') * 1000 + (tempString[ind + 41] - '0') * 100 + (tempString[ind + 42] - '0') * 10 + (tempString[ind + 43] - '0');
            document.Add(new Phrase("Total Alarm Timeout Counter: " + cont_nc.ToString(), cf));
            document.Add(new Phrase("\r\n", cf));
            // The minimum before start, at END+45..+47, gets the same divisor. With any other
            // modello_302 value, both voltages would print unscaled.
            decimal ab = (tempString[ind + 45] - '0') * 100 + (tempString[ind + 46] - '0') * 10 + (tempString[ind + 47] - '0');
            if (modello_302 == 48)
            {
                ab = (ab * 1000) / 3548;
            }
            if (modello_302 == 24)
            {
                ab = (ab * 1000) / 7115;
            }
            if (modello_302 == 12)
            {
                ab = (ab * 1000) / 14230;
            }
            document.Add(new Phrase("Smallest battery voltage before Start: " + ab.ToString("N") + "Volt", cf));
            document.Add(new Phrase("\r\n", cf));
            document.Add(new Phrase("\r\n", cf));
            // Service Info is printed as its own paragraph after the voltages.
            document.Add(new Paragraph("Service Info: " + new string(Info_tec), cf));
            document.Add(new Phrase("\r\n", cf));
            // 27 columns of 195 width units. Column 21 is the borderless separator, and column 1,
            // Last_period, is right-aligned in the data rows.
            PdfPTable table = new PdfPTable(27);
            table.TotalWidth = 820;     //820 area stampabile DX OR 560 for portrait
            table.LockedWidth = true;
            table.SetWidths(new int[27] { 5, 18, 8, 12, 4, 9, 7, 7, 7, 7, 4, 11, 4, 4, 4, 4, 4, 4, 6, 8, 12, 2, 8, 12, 12, 8, 4 });
            table.HorizontalAlignment = Element.ALIGN_LEFT;
            // GetDataTable_ENDBA depends on modello_302 and mod_16_alg, which must already hold
            // this dump's values.
            DataTable dt = GetDataTable_ENDBA();
            // The table starts on its own page after the summary.
            document.NewPage();

            // Headings repeat before every 32nd row here, not every 28th as in the other writers.
            int h = 0;
            for (i = 0; i < dt.Rows.Count; i++)
            {
                if ((h % 32) == 0)
                {
                    PdfPCell cell = new PdfPCell(new Phrase(new Chunk("Index", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // The heading texts here contain "\r\n", so each wraps onto two or three lines
                    // inside its rotated cell.
                    cell = new PdfPCell(new Phrase(new Chunk("Last period \r\nbefore charging", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Time \r\nstart of charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date \r\nstart of charge\r\n(dd/mm/yy)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // This heading sits over the Type column, which holds the profile number that
                    // GetDataTable_ENDBA decodes.
                    cell = new PdfPCell(new Phrase(new Chunk("Ref. Dip-Switch", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Battery Voltage \r\nbefore start (V)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Elapsed time \r\nPhase 0 (h:mm)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Elapsed time \r\nPhase 1 (h:mm)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Elapsed time \r\nPhase 2 (h:mm)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Elapsed time \r\nPhase 3 (h:mm)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Completed charge", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Ampere hours\r\ncharged", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // This heading sits over Not_connected and uses the 8-point font.
                    cell = new PdfPCell(new Phrase(new Chunk("Disconnected battery", fi8)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Short Circuit", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Timeout", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // OverCurrent and OverVoltage head Alarm_I (status bit 2) and Alarm_V (status
                    // bit 32).
                    cell = new PdfPCell(new Phrase(new Chunk("OverCurrent", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("OverVoltage", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // OverTemperature heads the Temperature column, status bit 128.
                    cell = new PdfPCell(new Phrase(new Chunk("OverTemperature", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // Service Data heads the Temper column, which holds three raw characters per
                    // record.
                    cell = new PdfPCell(new Phrase(new Chunk("Service Data", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // Next come the time and date of mains disconnection, then the borderless
                    // separator, then the discharge-end time and date, the total discharge time
                    // and the lowest voltage.
                    cell = new PdfPCell(new Phrase(new Chunk("Time of main \r\ndisconnected", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date of main \r\ndisconnected\r\n(dd/mm/yy)", cf)));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("", cf)));
                    cell.Rotation = 90;
                    cell.Border = PdfPCell.NO_BORDER;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Time \r\nend of discharge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Date \r\nend of discharge\r\n(dd/mm/yy)", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Total time \r\ndischarge", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(new Chunk("Lowest battery \r\nvoltage (V)", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);

                    // Inhibit Active heads O_Discharge, the flag from status bit 1.
                    cell = new PdfPCell(new Phrase(new Chunk("Inhibit Active", FontFactory.GetFont("Arial", 10, BaseColor.BLACK))));
                    cell.Rotation = 90;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    table.AddCell(cell);
                }
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // Data cells use cf. Column 1 (Last_period) is right-aligned and the others
                    // are centred. Column 21 is the Vuoto separator and gets no border.
                    PdfPCell celle = new PdfPCell(new Phrase(new Chunk(dt.Rows[i][j].ToString(), cf)));
                    if (j != 1)
                    { celle.HorizontalAlignment = PdfPCell.ALIGN_CENTER; }
                    else
                    { celle.HorizontalAlignment = PdfPCell.ALIGN_RIGHT; }
                    if (j == 21)
                    { celle.Border = PdfPCell.NO_BORDER; }
                    table.AddCell(celle);
                }
                h++;
            }
            // The table is added once and paginated by iTextSharp.
            document.Add(table);
            document.Add(Chunk.NEWLINE);
            document.Add(Chunk.NEWLINE);
            // Document.Close finishes the PDF before the writer and the stream are released.
            document.Close();
            writer.Close();
            fs.Close();

        }
        private void proprieta_del_pdf()
        {

        }

        /// <summary>
        /// Builds the sixteen-column table for elenco_righe_ne28X when modello_286 is 0. Records
        /// are 45 characters long and start 7 characters into the text. The record count is read
        /// from the trailer at the end of the text and capped at 50. Each field is a fixed slice of
        /// its record, and some characters carry extra flag bits above their digit bits.
        /// </summary>
        private DataTable GetDataTable_284_200()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            DataColumn colIndex = new DataColumn("Index", typeof(string));
            // Columns are added in the order of the PDF headings. Cells are placed by position, so
            // this order is what ties the table to the headings in elenco_righe_ne28X.
            mDataTable.Columns.Add(colIndex);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            DataColumn colArg3 = new DataColumn("Step_0", typeof(string));
            mDataTable.Columns.Add(colArg3);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);

            DataColumn colArg10 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            DataColumn colArg15 = new DataColumn("Alarm", typeof(string));
            mDataTable.Columns.Add(colArg15);


            int l = textBox1.Text.Length;                  // lunghezza stringa del file
            char[] tempString = new char[l];
            // The array keeps the original length, so its last 7 slots stay '\0'. After l is
            // reduced below, tempString[l - 12] is the same character as the unshifted text's [l -
            // 12], which means the trailer digits that elenco_righe_ne28X prints as its counter.
            for (int i = 0; i < l - 7; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + 7];          // salta i primi 7 caratteri
            }
            l = l - 7;

            // num_oper is the five-digit record count. Capping it at 50 bounds the reads to 50 *
            // 45 = 2250 characters of records.
            int num_oper = (tempString[l - 12] - '0') * 10000 + (tempString[l - 11] - '0') * 1000 + (tempString[l - 10] - '0') * 100 + (tempString[l - 9] - '0') * 10 + (tempString[l - 8] - '0');
            if (num_oper > 50) num_oper = 50;
            // Record w starts at 45 * w, so for w = 2 the index digits are tempString[90] and
            // tempString[91].
            for (int w = 0; w < num_oper; w++)
            {
                // An IndexOutOfRangeException inside one record drops only that row, and the loop
                // goes on with the next w.
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();
                    // The two index characters are copied as they stand.
                    char[] indice_ev = new char[] { tempString[0 + 45 * w], tempString[1 + 45 * w] };
                    myDataRow["Index"] = new string(indice_ev);

                    // The hour tens are the low two bits of position 6 and the units are position
                    // 7, so '1' and '4' give 14; bits above the low two in position 6 do not
                    // change the hour. Minutes are plain digits at 3 and 4, tens first.
                    int ora_in = ((tempString[6 + 45 * w] & 3) * 10) + (tempString[7 + 45 * w] - '0');
                    int min_in = (((tempString[3 + 45 * w] - '0') * 10) + tempString[4 + 45 * w] - '0');
                    // The keys "Start_Time" and "Start_Date" differ from the column names
                    // "Start_time" and "Start_date" only in case. DataRow's name lookup falls back
                    // to a case-insensitive match, so they fill those columns.
                    myDataRow["Start_Time"] = ora_in.ToString("D2") + ":" + min_in.ToString("D2");

                    // The day tens are the low two bits of position 9, and bits 8 and 4 of that
                    // character are the step count nu_com. The character '9' (0x39) gives tens 1
                    // and nu_com 2.
                    int dd_in = (((tempString[9 + 45 * w] & 3) * 10) + tempString[10 + 45 * w] - '0');
                    // The month is the single digit at position 13, padded to two digits below.
                    int mm_in = (tempString[13 + 45 * w] - '0');
                    // The year is two digits at 15 and 16. The date prints as dd/mm/yy, with each
                    // part padded to two digits.
                    int yy_in = (((tempString[15 + 45 * w] - '0') * 10) + tempString[16 + 45 * w] - '0');
                    int nu_com = (tempString[9 + 45 * w] & 12) >> 2;
                    myDataRow["Start_Date"] = dd_in.ToString("D2") + "/" + mm_in.ToString("D2") + "/" + yy_in.ToString("D2");

                    // The low two bits of the three status digits select the profile name: 3 is
                    // ALG1, 2 ALG4, 1 ALG3 and 0 ALG2. A status of "070" gives 70 & 3 = 2, so
                    // ALG4.
                    int tipo_ALG = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0')) & 3;
                    if (tipo_ALG == 3) myDataRow["Type"] = "ALG1"; if (tipo_ALG == 2) myDataRow["Type"] = "ALG4";
                    if (tipo_ALG == 1) myDataRow["Type"] = "ALG3"; if (tipo_ALG == 0) myDataRow["Type"] = "ALG2";

                    // Step 0 is the low nibble of position 12, in minutes from 0 to 15. It is
                    // shown when nu_com is above zero or the value itself is non-zero; a '7'
                    // prints "0h 7m ".
                    int fase0 = (tempString[12 + 45 * w] & 15);
                    if ((nu_com > 0) | (fase0 != 0)) myDataRow["Step_0"] = (fase0 / 60).ToString() + "h " + (fase0 % 60).ToString() + "m ";

                    // Steps 1 to 3 are three digits in 5-minute units: "024" is 24 * 5 = 120
                    // minutes and prints "2h 0m ". nu_com decides how many of them are shown, and
                    // steps not shown stay DBNull and print blank.
                    int fase1 = (((tempString[18 + 45 * w] - '0') * 100) + ((tempString[19 + 45 * w] - '0') * 10) + (tempString[20 + 45 * w] - '0')) * 5;
                    if (nu_com >= 1) myDataRow["Step_1"] = (fase1 / 60).ToString() + "h " + (fase1 % 60).ToString() + "m ";

                    int fase2 = (((tempString[22 + 45 * w] - '0') * 100) + ((tempString[23 + 45 * w] - '0') * 10) + (tempString[24 + 45 * w] - '0')) * 5;
                    if (nu_com >= 2) myDataRow["Step_2"] = (fase2 / 60).ToString() + "h " + (fase2 % 60).ToString() + "m ";

                    int fase3 = (((tempString[26 + 45 * w] - '0') * 100) + ((tempString[27 + 45 * w] - '0') * 10) + (tempString[28 + 45 * w] - '0')) * 5;
                    if (nu_com >= 3) myDataRow["Step_3"] = (fase3 / 60).ToString() + "h " + (fase3 % 60).ToString() + "m ";

                    // stato holds the same three status digits as tipo_ALG, unmasked. Bit 64 marks
                    // a completed charge, and the bits tested further down mark the alarms.
                    int stato = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0'));
                    myDataRow["Completed"] = ' ';
                    if ((stato & 64) == 64) myDataRow["Completed"] = "O.K.";

                    decimal v_bat;
                    // The three raw digits at 30 to 32 are scaled by 966/6851 in decimal, so "200"
                    // shows as 28.20.
                    v_bat = ((tempString[30 + 45 * w] - '0') * 100) + ((tempString[31 + 45 * w] - '0') * 10) + (tempString[32 + 45 * w] - '0');
                    {
                        v_bat = (v_bat * 966) / 6851;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }

                    float i_carica;//leggo dato minutaggio
                    // The five raw digits at 38 to 42 are scaled by 20/3069 as a float: "03069"
                    // gives 20.00.
                    i_carica = ((tempString[38 + 45 * w] - '0') * 10000) + ((tempString[39 + 45 * w] - '0') * 1000) + ((tempString[40 + 45 * w] - '0') * 100) + ((tempString[41 + 45 * w] - '0') * 10) + (tempString[42 + 45 * w] - '0');
                    {
                        i_carica = (i_carica * 20) / 3069;
                        myDataRow["Ampere"] = i_carica.ToString("N");
                    }
                    // Each alarm column holds a space or 'X' taken from one status bit: 128
                    // temperature, 4 not connected, 8 short circuit, 16 timeout and 32 charger
                    // alarm. For status 70, bits 64 and 4 are set, so the row is marked completed
                    // with Not_connected flagged.
                    myDataRow["Temperature"] = ' ';
                    if ((stato & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm"] = ' ';
                    if ((stato & 32) == 32) myDataRow["Alarm"] = 'X';

                    // Only a record read without an exception reaches this Add.
                    mDataTable.Rows.Add(myDataRow);
                }
                catch (IndexOutOfRangeException e)
                {
                    e.GetBaseException();
                }
            };
            // AcceptChanges only marks the rows as unchanged. The caller just reads the rows.
            mDataTable.AcceptChanges();
            return mDataTable;
        }

        /// <summary>
        /// Builds the same sixteen columns as GetDataTable_284_200 from the same 45-character
        /// records, for elenco_righe_ne28X when modello_286 is 1. Only the step times are decided
        /// differently: each step carries its own unit flag and a value that means no data, instead
        /// of a shared step count.
        /// </summary>
        private DataTable GetDataTable_28X()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            // The column names and order are the same as in GetDataTable_284_200, since
            // elenco_righe_ne28X prints either table under the same headings.
            DataColumn colIndex = new DataColumn("Index", typeof(string));
            mDataTable.Columns.Add(colIndex);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            DataColumn colArg3 = new DataColumn("Step_0", typeof(string));
            mDataTable.Columns.Add(colArg3);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);

            DataColumn colArg10 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            DataColumn colArg15 = new DataColumn("Alarm", typeof(string));
            mDataTable.Columns.Add(colArg15);


            int l = textBox1.Text.Length;                  // lunghezza stringa del file
            char[] tempString = new char[l];
            // The same 7-character shift and trailer count as in GetDataTable_284_200, capped at
            // 50 records.
            for (int i = 0; i < l - 7; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + 7];          // salta i primi 7 caratteri
            }
            l = l - 7;

            int num_oper = (tempString[l - 12] - '0') * 10000 + (tempString[l - 11] - '0') * 1000 + (tempString[l - 10] - '0') * 100 + (tempString[l - 9] - '0') * 10 + (tempString[l - 8] - '0');
            if (num_oper > 50) num_oper = 50;
            for (int w = 0; w < num_oper; w++)
            {
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();
                    char[] indice_ev = new char[] { tempString[0 + 45 * w], tempString[1 + 45 * w] };
                    myDataRow["Index"] = new string(indice_ev);

                    // Hour, minutes and date are decoded exactly as in GetDataTable_284_200. The
                    // &3 masks keep the flag bits of positions 6 and 9 out of the hour and the
                    // day.
                    int ora_in = ((tempString[6 + 45 * w] & 3) * 10) + (tempString[7 + 45 * w] - '0');
                    int min_in = (((tempString[3 + 45 * w] - '0') * 10) + tempString[4 + 45 * w] - '0');
                    myDataRow["Start_Time"] = ora_in.ToString("D2") + ":" + min_in.ToString("D2");

                    int dd_in = (((tempString[9 + 45 * w] & 3) * 10) + tempString[10 + 45 * w] - '0');
                    int mm_in = (tempString[13 + 45 * w] - '0');
                    int yy_in = (((tempString[15 + 45 * w] - '0') * 10) + tempString[16 + 45 * w] - '0');

                    // These are bits of the hour-tens character (6) and the day-tens character
                    // (9). Bit 8 of position 6 scales step 0, bit 4 of position 6 step 1, bit 8 of
                    // position 9 step 2 and bit 4 of position 9 step 3, each to 5-minute units.
                    int fase0_tipo1 = (tempString[6 + 45 * w] & 8);
                    int fase0_tipo2 = (tempString[6 + 45 * w] & 4);
                    int fase1_tipo1 = (tempString[9 + 45 * w] & 8);
                    int fase1_tipo2 = (tempString[9 + 45 * w] & 4);
                    myDataRow["Start_Date"] = dd_in.ToString("D2") + "/" + mm_in.ToString("D2") + "/" + yy_in.ToString("D2");

                    int tipo_ALG = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0')) & 3;
                    if (tipo_ALG == 3) myDataRow["Type"] = "ALG1"; if (tipo_ALG == 2) myDataRow["Type"] = "ALG4";
                    if (tipo_ALG == 1) myDataRow["Type"] = "ALG3"; if (tipo_ALG == 0) myDataRow["Type"] = "ALG2";
                    int fase0_tempo;
                    // A step-0 nibble of 15 means no value. Otherwise the nibble is minutes, or
                    // 5-minute units when bit 8 of position 6 is set. With position 6 = '9' (bit 8
                    // set) and a nibble of 3, Step_0 reads "0h 15m ".
                    int fase0_tempo1 = (tempString[12 + 45 * w] & 15);
                    int fase1_tempo;
                    int fase2_tempo;
                    int fase3_tempo;
                    // Only the nibble value 15 suppresses step 0. A 0 still prints "0h 0m ".
                    if (fase0_tempo1 != 15)
                    {
                        if ((fase0_tipo1 & 8) == 8)
                        {
                            fase0_tempo = 5 * fase0_tempo1;
                        }
                        else
                        {
                            fase0_tempo = fase0_tempo1;
                        }
                        myDataRow["Step_0"] = (fase0_tempo / 60).ToString() + "h " + (fase0_tempo % 60).ToString() + "m ";
                    }
                    // For steps 1 to 3 a raw 255 means no data. A raw "090" prints "1h 30m "
                    // without its flag and 450 minutes, "7h 30m ", with it.
                    int fase1_tempo1 = (((tempString[18 + 45 * w] - '0') * 100) + ((tempString[19 + 45 * w] - '0') * 10) + (tempString[20 + 45 * w] - '0'));

                    // The no-data test is made on the raw value before scaling.
                    if (fase1_tempo1 != 255)
                    {
                        if ((fase0_tipo2 & 4) == 4)
                        {
                            fase1_tempo = 5 * fase1_tempo1;
                        }
                        else
                        {
                            fase1_tempo = fase1_tempo1;
                        }
                        myDataRow["Step_1"] = (fase1_tempo / 60).ToString() + "h " + (fase1_tempo % 60).ToString() + "m ";
                    }
                    int fase2_tempo1 = (((tempString[22 + 45 * w] - '0') * 100) + ((tempString[23 + 45 * w] - '0') * 10) + (tempString[24 + 45 * w] - '0'));
                    if (fase2_tempo1 != 255)
                    {
                        if ((fase1_tipo1 & 8) == 8)
                        {
                            fase2_tempo = 5 * fase2_tempo1;
                        }
                        else
                        {
                            fase2_tempo = fase2_tempo1;
                        }
                        myDataRow["Step_2"] = (fase2_tempo / 60).ToString() + "h " + (fase2_tempo % 60).ToString() + "m ";
                    }
                    int fase3_tempo1 = (((tempString[26 + 45 * w] - '0') * 100) + ((tempString[27 + 45 * w] - '0') * 10) + (tempString[28 + 45 * w] - '0'));
                    if (fase3_tempo1 != 255)
                    {
                        if ((fase1_tipo2 & 4) == 4)
                        {
                            fase3_tempo = 5 * fase3_tempo1;
                        }
                        else
                        {
                            fase3_tempo = fase3_tempo1;
                        }
                        myDataRow["Step_3"] = (fase3_tempo / 60).ToString() + "h " + (fase3_tempo % 60).ToString() + "m ";
                    }

                    // Status, voltage, current and alarm flags use the same bits and scales as in
                    // GetDataTable_284_200.
                    int stato = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0'));
                    myDataRow["Completed"] = ' ';
                    if ((stato & 64) == 64) myDataRow["Completed"] = "O.K.";

                    decimal v_bat;
                    v_bat = ((tempString[30 + 45 * w] - '0') * 100) + ((tempString[31 + 45 * w] - '0') * 10) + (tempString[32 + 45 * w] - '0');
                    {
                        v_bat = (v_bat * 966) / 6851;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }

                    float i_carica;//leggo dato minutaggio
                    i_carica = ((tempString[38 + 45 * w] - '0') * 10000) + ((tempString[39 + 45 * w] - '0') * 1000) + ((tempString[40 + 45 * w] - '0') * 100) + ((tempString[41 + 45 * w] - '0') * 10) + (tempString[42 + 45 * w] - '0');
                    {
                        i_carica = (i_carica * 20) / 3069;
                        myDataRow["Ampere"] = i_carica.ToString("N");
                    }
                    myDataRow["Temperature"] = ' ';
                    if ((stato & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm"] = ' ';
                    if ((stato & 32) == 32) myDataRow["Alarm"] = 'X';

                    mDataTable.Rows.Add(myDataRow);
                }
                catch (IndexOutOfRangeException e)
                {
                    e.GetBaseException();
                }
            };
            mDataTable.AcceptChanges();
            return mDataTable;
        }

        /// <summary>
        /// Builds the fifteen-column table for elenco_righe_ne244 when the trailer is not AE. The
        /// 45-character records start 7 characters in, as in the two builders before, but there is
        /// no Step_0 column, and the voltage scale depends on the trailer letters.
        /// </summary>
        private DataTable GetDataTable_244()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            // The same columns as the sixteen-column builders without Step_0. elenco_righe_ne244
            // prints 15 headings to match.
            DataColumn colIndex = new DataColumn("Index", typeof(string));
            mDataTable.Columns.Add(colIndex);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);

            DataColumn colArg10 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            DataColumn colArg15 = new DataColumn("Alarm", typeof(string));
            mDataTable.Columns.Add(colArg15);


            int l = textBox1.Text.Length;                  // lunghezza stringa del file
            char[] tempString = new char[l];
            for (int i = 0; i < l - 7; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + 7];          // salta i primi 7 caratteri
            }
            l = l - 7;

            // The count comes from the same trailer digits as in the other shifted builders and is
            // capped at 50.
            int num_oper = (tempString[l - 12] - '0') * 10000 + (tempString[l - 11] - '0') * 1000 + (tempString[l - 10] - '0') * 100 + (tempString[l - 9] - '0') * 10 + (tempString[l - 8] - '0');
            if (num_oper > 50) num_oper = 50;
            // modello is read with the reduced l, so index k is the original text's [length - 18 +
            // k], the same block that elenco_righe_ne244 reads.
            char[] modello = new char[16];
            for (int i = 0; i < 16; i++)
            {
                modello[i] = tempString[l - 18 + i];
            }
            for (int w = 0; w < num_oper; w++)
            {
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();
                    char[] indice_ev = new char[] { tempString[0 + 45 * w], tempString[1 + 45 * w] };
                    myDataRow["Index"] = new string(indice_ev);

                    int ora_in = ((tempString[6 + 45 * w] & 3) * 10) + (tempString[7 + 45 * w] - '0');
                    int min_in = (((tempString[3 + 45 * w] - '0') * 10) + tempString[4 + 45 * w] - '0');
                    myDataRow["Start_Time"] = ora_in.ToString("D2") + ":" + min_in.ToString("D2");

                    // The day is decoded as in the other builders. The month here takes its tens
                    // from the low two bits of position 12, so two-digit months are possible.
                    int dd_in = (((tempString[9 + 45 * w] & 3) * 10) + tempString[10 + 45 * w] - '0');
                    // The month tens use the low two bits of position 12.
                    int mm_in = (((tempString[12 + 45 * w] & 3) * 10) + tempString[13 + 45 * w] - '0');
                    int yy_in = (((tempString[15 + 45 * w] - '0') * 10) + tempString[16 + 45 * w] - '0');

                    myDataRow["Start_Date"] = dd_in.ToString("D2") + "/" + mm_in.ToString("D2") + "/" + yy_in.ToString("D2");

                    // tipo_ALG and stato come from the same three digits at 34 to 36.
                    int tipo_ALG = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0')) & 3;
                    int stato = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0'));
                    if (tipo_ALG == 3) myDataRow["Type"] = "ALG1";
                    if (tipo_ALG == 2) myDataRow["Type"] = "ALG4";
                    if (tipo_ALG == 1) myDataRow["Type"] = "ALG3";
                    if (tipo_ALG == 0) myDataRow["Type"] = "ALG2";
                    // The three stored steps at 18–20, 22–24 and 26–28 fill Step_1 to Step_3 and
                    // are always in 5-minute units here. A stored 255 means no Step_1, and is 255 * 5
                    // once scaled.
                    int fase1_tempo1 = (((tempString[18 + 45 * w] - '0') * 100) + ((tempString[19 + 45 * w] - '0') * 10) + (tempString[20 + 45 * w] - '0')) * 5;
                    int fase2_tempo1 = (((tempString[22 + 45 * w] - '0') * 100) + ((tempString[23 + 45 * w] - '0') * 10) + (tempString[24 + 45 * w] - '0')) * 5;
                    int fase3_tempo1 = (((tempString[26 + 45 * w] - '0') * 100) + ((tempString[27 + 45 * w] - '0') * 10) + (tempString[28 + 45 * w] - '0')) * 5;
                    // Step_1 is shown unless its raw value was 255.
                    if (fase1_tempo1 != 255 * 5)
                    {
                        myDataRow["Step_1"] = (fase1_tempo1 / 60).ToString() + "h " + (fase1_tempo1 % 60).ToString() + "m ";
                    }

                    // Step_2 is shown when step 2 or step 3 is non-zero or the charge completed,
                    // and Step_3 when step 3 is non-zero or the charge completed. A zero step 2
                    // before a non-zero step 3 therefore still prints "0h 0m ".
                    if ((fase2_tempo1 != 0) | (fase3_tempo1 != 0) | ((stato & 64) == 64))
                    {
                        myDataRow["Step_2"] = (fase2_tempo1 / 60).ToString() + "h " + (fase2_tempo1 % 60).ToString() + "m ";
                    }
                    if ((fase3_tempo1 != 0) | ((stato & 64) == 64))
                    {
                        myDataRow["Step_3"] = (fase3_tempo1 / 60).ToString() + "h " + (fase3_tempo1 % 60).ToString() + "m ";
                    }
                    myDataRow["Completed"] = ' ';
                    if ((stato & 64) == 64) myDataRow["Completed"] = "O.K.";
                    float i_tem;
                    // The if/else that follows writes Voltage in every case and so decides the
                    // stored value: 966/6851 when modello has V, L and '2', otherwise 1316/16116.
                    // For a raw "200" that is 28.20 or 16.33.
                    if (modello[3] == 'A' && modello[4] == 'A')
                    {
                        decimal v_bat;
                        v_bat = ((tempString[30 + 45 * w] - '0') * 100) + ((tempString[31 + 45 * w] - '0') * 10) + (tempString[32 + 45 * w] - '0');
                        {
                            v_bat = (v_bat * 966) / 6851;
                            myDataRow["Voltage"] = v_bat.ToString("N");
                        }
                    }//96V
                    if (modello[3] == 'V' && modello[4] == 'L' && modello[13] == '2')
                    {
                        decimal v_bat;
                        v_bat = ((tempString[30 + 45 * w] - '0') * 100) + ((tempString[31 + 45 * w] - '0') * 10) + (tempString[32 + 45 * w] - '0');
                        {
                            v_bat = (v_bat * 966) / 6851;
                            myDataRow["Voltage"] = v_bat.ToString("N");
                        }
                    }
                    else
                    {
                        decimal v_bat;
                        v_bat = ((tempString[30 + 45 * w] - '0') * 100) + ((tempString[31 + 45 * w] - '0') * 10) + (tempString[32 + 45 * w] - '0');
                        {
                            v_bat = (v_bat * 1316) / 16116;
                            myDataRow["Voltage"] = v_bat.ToString("N");
                        }
                    }

                    // Current is scaled by 10/3069 here, half the factor of the other builders:
                    // "03069" gives 10.00.
                    i_tem = ((tempString[38 + 45 * w] - '0') * 10000) + ((tempString[39 + 45 * w] - '0') * 1000) + ((tempString[40 + 45 * w] - '0') * 100) + ((tempString[41 + 45 * w] - '0') * 10) + (tempString[42 + 45 * w] - '0');
                    {
                        i_tem = (i_tem * 10) / 3069;
                        myDataRow["Ampere"] = i_tem.ToString("N");
                    }
                    // The alarm bits are the same as in GetDataTable_284_200.
                    myDataRow["Temperature"] = ' ';
                    if ((stato & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm"] = ' ';
                    if ((stato & 32) == 32) myDataRow["Alarm"] = 'X';

                    mDataTable.Rows.Add(myDataRow);
                }
                catch (IndexOutOfRangeException e)
                {
                    // A record that fails is left out, and the following records are still tried.
                    e.GetBaseException();
                }
            };
            mDataTable.AcceptChanges();
            return mDataTable;
        }
        /// <summary>
        /// Builds the fifteen-column table for an AE dump. Unlike GetDataTable_244, it starts the
        /// records six characters after "INVDT" and reads the count next to "ENDAE". Each step
        /// carries its own unit flag in bits 64 and 128 of characters above 127, which survive only
        /// because the port decodes as Latin-1.
        /// </summary>
        private DataTable GetDataTable_244_AE()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            // The same fifteen columns, in the same order, as GetDataTable_244.
            DataColumn colIndex = new DataColumn("Index", typeof(string));
            mDataTable.Columns.Add(colIndex);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);

            DataColumn colArg10 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            DataColumn colArg15 = new DataColumn("Alarm", typeof(string));
            mDataTable.Columns.Add(colArg15);

            // The copy loop reads textBox1.Text[i + index + 6] up to i = Length - 8, so it stays
            // inside the text only while index is 1 or less. A later "INVDT" makes it throw
            // outside the per-record try, and no table is returned. With index 0, the records
            // begin at text position 6.
            int index = textBox1.Text.IndexOf("INVDT");
            char[] tempString = new char[textBox1.Text.Length];
            for (int i = 0; i < textBox1.Text.Length - 7; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + index + 6];
            }
            // indexa is a text position used to index the shifted array. With index 0,
            // tempString[indexa - 1] is textBox1.Text[indexa + 5], so the count is the five digits
            // from ENDAE+5 to ENDAE+9.
            int indexa = textBox1.Text.IndexOf("ENDAE");
            int num_oper = (tempString[indexa - 1] - '0') * 10000 + (tempString[indexa - 0] - '0') * 1000 + (tempString[indexa + 1] - '0') * 100 + (tempString[indexa + 2] - '0') * 10 + (tempString[indexa + 3] - '0');
            // At most 50 records are read.
            if (num_oper > 50) num_oper = 50;
            for (int w = 0; w < num_oper; w++)
            {
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();
                    char[] indice_ev = new char[] { tempString[0 + 45 * w], tempString[1 + 45 * w] };
                    myDataRow["Index"] = new string(indice_ev);

                    // The hour tens take the low two bits of position 6 and the minute tens the
                    // low three bits of position 3, so flag bits set higher in those characters do
                    // not change the time.
                    int ora_in = ((tempString[6 + 45 * w] & 3) * 10) + (tempString[7 + 45 * w] - '0');
                    int min_in = (((tempString[3 + 45 * w] & 7) * 10) + (tempString[4 + 45 * w] - '0'));
                    myDataRow["Start_Time"] = ora_in.ToString("D2") + ":" + min_in.ToString("D2");

                    int dd_in = (((tempString[9 + 45 * w] & 3) * 10) + tempString[10 + 45 * w] - '0');
                    // The month tens are only the lowest bit of position 12, which is enough for
                    // months 10 to 12.
                    int mm_in = (((tempString[12 + 45 * w] & 1) * 10) + tempString[13 + 45 * w] - '0');
                    int yy_in = (((tempString[15 + 45 * w] - '0') * 10) + tempString[16 + 45 * w] - '0');

                    // Bit 64 of position 6 and bits 128 and 64 of position 9 mark steps 1, 2 and 3
                    // as stored in 5-minute units. For example, position 6 = 'q' (0x71) gives hour
                    // tens 1 and sets bit 64, so step 1 is multiplied by 5.
                    int fase0_tipo2 = (tempString[6 + 45 * w]) & 64;
                    int fase1_tipo1 = (tempString[9 + 45 * w]) & 128;
                    int fase1_tipo2 = (tempString[9 + 45 * w]) & 64;
                    myDataRow["Start_Date"] = dd_in.ToString("D2") + "/" + mm_in.ToString("D2") + "/" + yy_in.ToString("D2");

                    int tipo_ALG = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0')) & 3;
                    int stato = (((tempString[34 + 45 * w] - '0') * 100) + ((tempString[35 + 45 * w] - '0') * 10) + (tempString[36 + 45 * w] - '0'));
                    if (tipo_ALG == 3) myDataRow["Type"] = "ALG1";
                    if (tipo_ALG == 2) myDataRow["Type"] = "ALG4";
                    if (tipo_ALG == 1) myDataRow["Type"] = "ALG3";
                    if (tipo_ALG == 0) myDataRow["Type"] = "ALG2";
                    int multiply;

                    // multiply is set again before each step, so one step's flag cannot carry over
                    // into the next.
                    multiply = 1; if (fase0_tipo2 != 0) multiply = 5;
                    int fase1_tempo1 = (((tempString[18 + 45 * w] - '0') * 100) + ((tempString[19 + 45 * w] - '0') * 10) + (tempString[20 + 45 * w] - '0')) * multiply;
                    multiply = 1; if (fase1_tipo1 != 0) multiply = 5;
                    int fase2_tempo1 = (((tempString[22 + 45 * w] - '0') * 100) + ((tempString[23 + 45 * w] - '0') * 10) + (tempString[24 + 45 * w] - '0')) * multiply;
                    multiply = 1; if (fase1_tipo2 != 0) multiply = 5;
                    int fase3_tempo1 = (((tempString[26 + 45 * w] - '0') * 100) + ((tempString[27 + 45 * w] - '0') * 10) + (tempString[28 + 45 * w] - '0')) * multiply;
                    // A raw 255 means no step 1. The comparison uses 255 times the factor just
                    // applied, so both 1275 (with the flag) and 255 (without it) are skipped.
                    if (fase1_tempo1 != 255 * (fase0_tipo2 != 0 ? 5 : 1))
                    {
                        myDataRow["Step_1"] = (fase1_tempo1 / 60).ToString() + "h " + (fase1_tempo1 % 60).ToString() + "m ";
                    }

                    // A stored 255 means no data, so each step is compared with 255 in its own units.
                    // Step_2 and Step_3 are shown unless they hold it, and always when the charge
                    // completed.
                    if ((fase2_tempo1 != 255 * (fase1_tipo1 != 0 ? 5 : 1)) | ((stato & 64) == 64))
                    {
                        myDataRow["Step_2"] = (fase2_tempo1 / 60).ToString() + "h " + (fase2_tempo1 % 60).ToString() + "m ";
                    }
                    if ((fase3_tempo1 != 255 * (fase1_tipo2 != 0 ? 5 : 1)) | ((stato & 64) == 64))
                    {
                        myDataRow["Step_3"] = (fase3_tempo1 / 60).ToString() + "h " + (fase3_tempo1 % 60).ToString() + "m ";
                    }
                    myDataRow["Completed"] = ' ';
                    if ((stato & 64) == 64) myDataRow["Completed"] = "O.K.";

                    // Voltage uses 1316/16116 and current 20/3069, whatever the model letters are.
                    decimal v_bat;
                    v_bat = ((tempString[30 + 45 * w] - '0') * 100) + ((tempString[31 + 45 * w] - '0') * 10) + (tempString[32 + 45 * w] - '0');
                    {
                        v_bat = (v_bat * 1316) / 16116;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }

                    float i_tem;
                    i_tem = ((tempString[38 + 45 * w] - '0') * 10000) + ((tempString[39 + 45 * w] - '0') * 1000) + ((tempString[40 + 45 * w] - '0') * 100) + ((tempString[41 + 45 * w] - '0') * 10) + (tempString[42 + 45 * w] - '0');
                    {
                        i_tem = (i_tem * 20) / 3069;
                        myDataRow["Ampere"] = i_tem.ToString("N");
                    }
                    // The alarm bits are the same as in the other 45-character builders.
                    myDataRow["Temperature"] = ' ';
                    if ((stato & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm"] = ' ';
                    if ((stato & 32) == 32) myDataRow["Alarm"] = 'X';

                    mDataTable.Rows.Add(myDataRow);
                }
                catch (IndexOutOfRangeException e)
                {
                    // A record that fails is left out, and later records are still tried.
                    e.GetBaseException();
                }
            };
            mDataTable.AcceptChanges();
            return mDataTable;
        }
        /// <summary>
        /// Builds the 24-column table for elenco_righe_ENDAG from 86-character records that start
        /// four characters after "INVDT", with at most 24 records. Besides the charge fields, it
        /// copies the mains-disconnect and discharge-end times. It also works out how long the
        /// charger stood between the following record's event and this record's start.
        /// </summary>
        private DataTable GetDataTable_ENDAG()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            // The column order must match the headings in elenco_righe_ENDAG, because cells are
            // matched by position only.
            DataColumn colIndex = new DataColumn("Index", typeof(string));
            mDataTable.Columns.Add(colIndex);

            DataColumn colArg0 = new DataColumn("Last_period", typeof(string));
            mDataTable.Columns.Add(colArg0);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            DataColumn colArg3 = new DataColumn("Step_0", typeof(string));
            mDataTable.Columns.Add(colArg3);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);

            DataColumn colArg10 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            DataColumn colArg15 = new DataColumn("Alarm", typeof(string));
            mDataTable.Columns.Add(colArg15);

            DataColumn colArg16 = new DataColumn("Time_disco", typeof(string));
            mDataTable.Columns.Add(colArg16);

            DataColumn colArg17 = new DataColumn("Date_disco", typeof(string));
            mDataTable.Columns.Add(colArg17);

            // Vuoto is never given a value, so column 19 stays blank as a separator.
            DataColumn colArg18 = new DataColumn("Vuoto", typeof(string));
            mDataTable.Columns.Add(colArg18);

            DataColumn colArg19 = new DataColumn("Time_discharge", typeof(string));
            mDataTable.Columns.Add(colArg19);

            DataColumn colArg20 = new DataColumn("Date_discharge", typeof(string));
            mDataTable.Columns.Add(colArg20);

            DataColumn colArg21 = new DataColumn("Total", typeof(string));
            mDataTable.Columns.Add(colArg21);

            DataColumn colArg22 = new DataColumn("Lowest", typeof(string));
            mDataTable.Columns.Add(colArg22);

            // With index 0, the records begin at text position 4. The loop stops 26 characters
            // short of the text length, so the copy stays inside the text while index is at most
            // 22, and the last 26 slots stay '\0'.
            int index = textBox1.Text.IndexOf("INVDT");
            char[] tempString = new char[textBox1.Text.Length];
            for (int i = 0; i < textBox1.Text.Length - 26; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + index + 4];
            }
            // With index 0, tempString[indexa + 1] is textBox1.Text[indexa + 5], so the count is
            // the five digits from ENDAG+5 to ENDAG+9.
            int indexa = textBox1.Text.IndexOf("ENDAG");
            int num_oper = (tempString[indexa + 1] - '0') * 10000 + (tempString[indexa + 2] - '0') * 1000 + (tempString[indexa + 3] - '0') * 100 + (tempString[indexa + 4] - '0') * 10 + (tempString[indexa + 5] - '0');
            // At most 24 records, which is 24 * 86 = 2064 characters.
            if (num_oper > 24) num_oper = 24;
            for (int w = 0; w < num_oper; w++)
            {
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();
                    // The early fields sit two places later than in the 45-character layout: index
                    // at 2-3, minutes at 5-6, hour at 8-9, day at 11-12, step-0 nibble at 14,
                    // month at 15 and year at 17-18.
                    char[] indice_ev = new char[] { tempString[2 + 86 * w], tempString[3 + 86 * w] };
                    myDataRow["Index"] = new string(indice_ev);

                    // The table counts February as 28 days, so leap days never enter the day
                    // numbers below.
                    int[] day = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };     // giorni dall'inizio dell'anno al primo del mese
                    int ora_in = (((tempString[8 + 86 * w] & 3) * 10) + tempString[9 + 86 * w] - '0');
                    int min_in = (((tempString[5 + 86 * w] & 7) * 10) + (tempString[6 + 86 * w] - '0'));
                    myDataRow["Start_Time"] = ora_in.ToString("D2") + ":" + min_in.ToString("D2");
                    int dd_in = (((tempString[11 + 86 * w] & 3) * 10) + tempString[12 + 86 * w] - '0');
                    // The month is the low nibble of position 15, so '1' to '9' give 1 to 9, and
                    // ':' to '<' give 10 to 12.
                    int mm_in = (tempString[15 + 86 * w] & 15);
                    int yy_in = (((tempString[17 + 86 * w] - '0') * 10) + tempString[18 + 86 * w] - '0');
                    // Bits 8 and 4 of positions 8 and 11 are the 5-minute flags for steps 0 to 3.
                    // This is the same scheme as in GetDataTable_28X, two positions later.
                    int fase0_tipo1 = (tempString[8 + 86 * w] & 8);
                    int fase0_tipo2 = (tempString[8 + 86 * w] & 4);
                    int fase1_tipo1 = (tempString[11 + 86 * w] & 8);
                    int fase1_tipo2 = (tempString[11 + 86 * w] & 4);
                    myDataRow["Start_Date"] = dd_in.ToString("D2") + "/" + mm_in.ToString("D2") + "/" + yy_in.ToString("D2");

                    // The mains-disconnect day characters at 53-54 decide whether the block from
                    // 47 to 60 is copied. "00" gives 0, and 0 or 255 leaves Time_disco and
                    // Date_disco empty.
                    int num_disco = ((tempString[53 + 86 * w] - '0') * 16) + (tempString[54 + 86 * w] - '0');
                    if (num_disco == 255)
                    { num_disco = 0; }
                    if (num_disco > 0)
                    {
                        // The time is rebuilt hours first, from 50-51 and then 47-48, because the
                        // record stores the minutes before the hours. The date is the eight
                        // characters from 53 to 60, unchanged.
                        char[] indice_d = new char[] { tempString[50 + 86 * w], tempString[51 + 86 * w], ':', tempString[47 + 86 * w], tempString[48 + 86 * w] };
                        myDataRow["Time_disco"] = new string(indice_d);
                        char[] indice_c = new char[] { tempString[53 + 86 * w], tempString[54 + 86 * w], tempString[55 + 86 * w], tempString[56 + 86 * w], tempString[57 + 86 * w], tempString[58 + 86 * w], tempString[59 + 86 * w], tempString[60 + 86 * w] };
                        myDataRow["Date_disco"] = new string(indice_c);
                    }
                    // Whether a discharge end is present is read from its day characters at 68–69,
                    // taken as base-16 digits. A value of 255 or 0 leaves both discharge cells empty.
                    int num_disco1 = ((tempString[68 + 86 * w] - '0') * 16) + (tempString[69 + 86 * w] - '0');
                    if (num_disco1 == 255)
                    { num_disco1 = 0; }
                    if (num_disco1 > 0)
                    {
                        char[] indice_d = new char[] { tempString[65 + 86 * w], tempString[66 + 86 * w], ':', tempString[62 + 86 * w], tempString[63 + 86 * w] };
                        myDataRow["Time_discharge"] = new string(indice_d);
                        char[] indice_c = new char[] { tempString[68 + 86 * w], tempString[69 + 86 * w], tempString[70 + 86 * w], tempString[71 + 86 * w], tempString[72 + 86 * w], tempString[73 + 86 * w], tempString[74 + 86 * w], tempString[75 + 86 * w] };
                        myDataRow["Date_discharge"] = new string(indice_c);
                    }
                    // tipo_ALG is the low two bits of the status. stato1 drops exactly those two
                    // bits, so the flag tests below only see bits 4 to 128.
                    int tipo_ALG = (((tempString[36 + 86 * w] - '0') * 100) + ((tempString[37 + 86 * w] - '0') * 10) + (tempString[38 + 86 * w] - '0')) & 3;

                    int stato1 = (((tempString[36 + 86 * w] - '0') * 100) + ((tempString[37 + 86 * w] - '0') * 10) + (tempString[38 + 86 * w] - '0')) & 252; // bit superiori
                    if (tipo_ALG == 3) myDataRow["Type"] = "ALG1";
                    if (tipo_ALG == 2) myDataRow["Type"] = "ALG4";
                    if (tipo_ALG == 1) myDataRow["Type"] = "ALG3";
                    if (tipo_ALG == 0) myDataRow["Type"] = "ALG2";

                    // n_giorni is a rough day number for this record's start: yy * 365, plus the
                    // days before the month, plus the day, capped at 9999. yy_in 21, mm_in 3 and
                    // dd_in 15 give 7665 + 59 + 15 = 7739.
                    int n_giorni = 0;
                    if (yy_in > 0)
                    {
                        n_giorni = yy_in * 365;
                    }
                    if ((mm_in > 0) & (mm_in < 13))
                    {
                        n_giorni = n_giorni + day[mm_in - 1];
                    }
                    n_giorni = n_giorni + dd_in;
                    if (n_giorni > 9999) n_giorni = 9999;
                    // tot_min is the start time in minutes after midnight; 01:15 is 75.
                    int tot_min = ora_in * 60 + min_in;
                    // The last record has no following record, so its Last_period stays blank.
                    if ((num_oper > 1) & (w < (num_oper - 1)))
                    {
                        // If the next record has a discharge-end day set (68-69 neither 0 nor
                        // 255), g_mem = 15 moves the reads from that record's mains-disconnect
                        // block at 47-60 to its discharge-end block at 62-75.
                        int tipo_c = (((tempString[68 + 86 * (w + 1)] - '0') * 16) + (tempString[69 + 86 * (w + 1)] - '0'));
                        int g_mem = 0;
                        if (tipo_c == 255)
                        { tipo_c = 0; }
                        if (tipo_c > 0)
                        { g_mem = 15; }
                        int gg_m = 0;
                        int ww_all = (w + 1);
                        // gg_m is the same kind of day number for that event. It is built from the
                        // year at 59-60, the month at 56-57 and the day at 53-54 (each plus
                        // g_mem), skipping positions 55 and 58, and is capped at 9999.
                        int gg_un = (tempString[59 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[60 + g_mem + 86 * ww_all] - '0');
                        if (gg_un > 0)
                        {
                            gg_m = gg_un * 365;
                        }

                        int gg_d = (tempString[56 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[57 + g_mem + 86 * ww_all] - '0');
                        if ((gg_d > 0) & (gg_d < 13))
                        {
                            gg_m = gg_m + day[gg_d - 1];
                        }
                        int gg_t = (tempString[53 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[54 + g_mem + 86 * ww_all] - '0');
                        gg_m = gg_m + gg_t;
                        if (gg_m > 9999) gg_m = 9999;

                        // ore_d and min_d give the event's clock time, and tot_min_d turns it into
                        // minutes after midnight.
                        int ore_d = (tempString[50 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[51 + g_mem + 86 * ww_all] - '0');
                        int min_d = (tempString[47 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[48 + g_mem + 86 * ww_all] - '0');
                        int giorno_m = 0;
                        int ore_m = 0;
                        int min_m = 0;
                        int bypassa = 0;
                        int tot_min_d = ore_d * 60 + min_d;
                        // Three cases compare the day numbers. More than one day apart: the result
                        // is the day difference, minus one when the start clock is earlier than
                        // the event clock, since those minutes wrap through midnight. Example:
                        // event on day 7737 at 22:30 (1350) and start on day 7739 at 01:15 (75)
                        // give 1440 - 1350 + 75 = 165, so "1g 2h 45m".
                        if (n_giorni > (gg_m + 1))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = n_giorni - gg_m;
                            }
                            else
                            {
                                ore_m = (1440 - tot_min_d + tot_min) / 60;
                                min_m = (1440 - tot_min_d + tot_min) % 60;
                                giorno_m = n_giorni - gg_m - 1;
                            }
                        }
                        // On consecutive days, the result is 1 day plus the clock difference, or 0
                        // days plus the wrapped difference. 22:30 to 01:15 on the next day gives
                        // "0g 2h 45m".
                        if (n_giorni == (gg_m + 1))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = 1;
                            }
                            else
                            {
                                ore_m = (1440 - tot_min_d + tot_min) / 60;
                                min_m = (1440 - tot_min_d + tot_min) % 60;
                                giorno_m = 0;
                            }
                        }
                        // On the same day, the result is the clock difference, or "Error" when the
                        // start is earlier than the event. If the start's day number is below the
                        // event's, none of the cases applies, and the cell reads "0g 0h 0m".
                        if (n_giorni == (gg_m))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = 0;
                            }
                            else
                            {
                                bypassa = 1;
                                ore_m = 0;
                                min_m = 0;
                                giorno_m = 0;

                            }
                        }

                        if (bypassa == 0)
                        {
                            myDataRow["Last_period"] = giorno_m.ToString() + "g " + ore_m.ToString() + "h " + min_m.ToString() + "m";
                        }
                        else
                        {
                            myDataRow["Last_period"] = "Error";
                        }

                    }


                    // Step 0 is a nibble in which 15 means no value. Otherwise it is minutes,
                    // times 5 when bit 8 of position 8 is set.
                    int fase0_tempo1 = (tempString[14 + 86 * w] & 15);
                    if (fase0_tempo1 != 15)
                    {
                        if ((fase0_tipo1 & 8) == 8)
                        {
                            fase0_tempo1 = 5 * fase0_tempo1;
                        }
                        myDataRow["Step_0"] = (fase0_tempo1 / 60).ToString() + "h " + (fase0_tempo1 % 60).ToString() + "m ";
                    }
                    // Steps 1 to 3 are three raw digits in which 255 means no value. Otherwise
                    // they are multiplied by 5 when their flag bit is set, so "090" with its flag
                    // is 450 minutes and prints "7h 30m ".
                    int fase1_tempo1 = ((tempString[20 + 86 * w] - '0') * 100) + ((tempString[21 + 86 * w] - '0') * 10) + (tempString[22 + 86 * w] - '0');
                    if (fase1_tempo1 != 255)
                    {
                        if ((fase0_tipo2 & 4) == 4)
                        {
                            fase1_tempo1 = 5 * fase1_tempo1;
                        }
                        myDataRow["Step_1"] = (fase1_tempo1 / 60).ToString() + "h " + (fase1_tempo1 % 60).ToString() + "m ";
                    }
                    int fase2_tempo1 = ((tempString[24 + 86 * w] - '0') * 100) + ((tempString[25 + 86 * w] - '0') * 10) + (tempString[26 + 86 * w] - '0');
                    if (fase2_tempo1 != 255)
                    {
                        if ((fase1_tipo1 & 8) == 8)
                        {
                            fase2_tempo1 = 5 * fase2_tempo1;
                        }
                        myDataRow["Step_2"] = (fase2_tempo1 / 60).ToString() + "h " + (fase2_tempo1 % 60).ToString() + "m ";
                    }
                    int fase3_tempo1 = ((tempString[28 + 86 * w] - '0') * 100) + ((tempString[29 + 86 * w] - '0') * 10) + (tempString[30 + 86 * w] - '0');
                    if (fase3_tempo1 != 255)
                    {
                        if ((fase1_tipo2 & 4) == 4)
                        {
                            fase3_tempo1 = 5 * fase3_tempo1;
                        }
                        myDataRow["Step_3"] = (fase3_tempo1 / 60).ToString() + "h " + (fase3_tempo1 % 60).ToString() + "m ";
                    }
                    decimal v_bat;
                    // The start voltage at 32-34 uses the 1316/16116 scale, and the current at
                    // 40-44 uses 20/3069.
                    v_bat = ((tempString[32 + 86 * w] - '0') * 100) + ((tempString[33 + 86 * w] - '0') * 10) + (tempString[34 + 86 * w] - '0');
                    {
                        v_bat = (v_bat * 1316) / 16116;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }


                    decimal i_tem;
                    i_tem = ((tempString[40 + 86 * w] - '0') * 10000) + ((tempString[41 + 86 * w] - '0') * 1000) + ((tempString[42 + 86 * w] - '0') * 100) + ((tempString[43 + 86 * w] - '0') * 10) + (tempString[44 + 86 * w] - '0');
                    {
                        i_tem = (i_tem * 20) / 3069;
                        myDataRow["Ampere"] = i_tem.ToString("N");
                    }
                    // Status bits: 64 completed, 128 temperature, 4 not connected, 8 short
                    // circuit, 16 timeout and 32 charger alarm.
                    myDataRow["Completed"] = ' ';
                    if ((stato1 & 64) == 64) myDataRow["Completed"] = "O.K.";
                    myDataRow["Temperature"] = ' ';
                    if ((stato1 & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato1 & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato1 & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato1 & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm"] = ' ';
                    if ((stato1 & 32) == 32) myDataRow["Alarm"] = 'X';
                    // The total discharge time is five digits of minutes at 77-81. Zero leaves the
                    // cell blank, and "00135" prints "2h 15m ".
                    int t_tot = ((tempString[77 + 86 * w] - '0') * 10000) + ((tempString[78 + 86 * w] - '0') * 1000) + ((tempString[79 + 86 * w] - '0') * 100) + ((tempString[80 + 86 * w] - '0') * 10) + (tempString[81 + 86 * w] - '0');
                    if (t_tot != 0)
                    {
                        myDataRow["Total"] = (t_tot / 60).ToString() + "h " + (t_tot % 60).ToString() + "m ";
                    }
                    decimal v_bat_l;
                    // The lowest voltage at 84-86 stays blank for a raw 255 and is otherwise
                    // scaled like the start voltage.
                    v_bat_l = ((tempString[84 + 86 * w] - '0') * 100) + ((tempString[85 + 86 * w] - '0') * 10) + (tempString[86 + 86 * w] - '0');
                    if (v_bat_l != 255)
                    {
                        v_bat_l = (v_bat_l * 1316) / 16116;
                        myDataRow["Lowest"] = v_bat_l.ToString("N");
                    }
                    mDataTable.Rows.Add(myDataRow);
                }
                catch (IndexOutOfRangeException e)
                {
                    // A record whose reads run past the array ends here and is left out of the
                    // table. The loop continues with the next record.
                    e.GetBaseException();
                }
            };
            mDataTable.AcceptChanges();
            return mDataTable;
        }
        /// <summary>
        /// Builds the ENDAD table exactly like GetDataTable_ENDAG, with the same 86-character
        /// layout, the same 24-record cap and the same Last_period rules. Only the tag it searches
        /// for and the 966/6851 voltage scale differ.
        /// </summary>
        private DataTable GetDataTable_ENDAD()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            // The same 24 columns, in the same order, as GetDataTable_ENDAG.
            DataColumn colIndex = new DataColumn("Index", typeof(string));
            mDataTable.Columns.Add(colIndex);

            DataColumn colArg0 = new DataColumn("Last_period", typeof(string));
            mDataTable.Columns.Add(colArg0);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            DataColumn colArg3 = new DataColumn("Step_0", typeof(string));
            mDataTable.Columns.Add(colArg3);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);

            DataColumn colArg10 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            DataColumn colArg15 = new DataColumn("Alarm", typeof(string));
            mDataTable.Columns.Add(colArg15);

            DataColumn colArg16 = new DataColumn("Time_disco", typeof(string));
            mDataTable.Columns.Add(colArg16);

            DataColumn colArg17 = new DataColumn("Date_disco", typeof(string));
            mDataTable.Columns.Add(colArg17);

            DataColumn colArg18 = new DataColumn("Vuoto", typeof(string));
            mDataTable.Columns.Add(colArg18);

            DataColumn colArg19 = new DataColumn("Time_discharge", typeof(string));
            mDataTable.Columns.Add(colArg19);

            DataColumn colArg20 = new DataColumn("Date_discharge", typeof(string));
            mDataTable.Columns.Add(colArg20);

            DataColumn colArg21 = new DataColumn("Total", typeof(string));
            mDataTable.Columns.Add(colArg21);

            DataColumn colArg22 = new DataColumn("Lowest", typeof(string));
            mDataTable.Columns.Add(colArg22);

            // The records start four characters after "INVDT", as for ENDAG, with the same limit
            // on how far in "INVDT" may sit.
            int index = textBox1.Text.IndexOf("INVDT");
            char[] tempString = new char[textBox1.Text.Length];
            for (int i = 0; i < textBox1.Text.Length - 26; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + index + 4];
            }
            // The record count is read at the same distance from "ENDAD" as GetDataTable_ENDAG
            // reads it from "ENDAG".
            int indexa = textBox1.Text.IndexOf("ENDAD");
            int num_oper = (tempString[indexa + 1] - '0') * 10000 + (tempString[indexa + 2] - '0') * 1000 + (tempString[indexa + 3] - '0') * 100 + (tempString[indexa + 4] - '0') * 10 + (tempString[indexa + 5] - '0');
            if (num_oper > 24) num_oper = 24;
            for (int w = 0; w < num_oper; w++)
            {
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();

                    char[] indice_ev = new char[] { tempString[2 + 86 * w], tempString[3 + 86 * w] };
                    myDataRow["Index"] = new string(indice_ev);

                    int[] day = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };     // giorni dall'inizio dell'anno al primo del mese
                    int ora_in = (((tempString[8 + 86 * w] & 3) * 10) + tempString[9 + 86 * w] - '0');
                    int min_in = (((tempString[5 + 86 * w] & 7) * 10) + (tempString[6 + 86 * w] - '0'));
                    myDataRow["Start_Time"] = ora_in.ToString("D2") + ":" + min_in.ToString("D2");
                    int dd_in = (((tempString[11 + 86 * w] & 3) * 10) + tempString[12 + 86 * w] - '0');
                    int mm_in = (tempString[15 + 86 * w] & 15);
                    int yy_in = (((tempString[17 + 86 * w] - '0') * 10) + tempString[18 + 86 * w] - '0');
                    int fase0_tipo1 = (tempString[8 + 86 * w] & 8);
                    int fase0_tipo2 = (tempString[8 + 86 * w] & 4);
                    int fase1_tipo1 = (tempString[11 + 86 * w] & 8);
                    int fase1_tipo2 = (tempString[11 + 86 * w] & 4);
                    myDataRow["Start_Date"] = dd_in.ToString("D2") + "/" + mm_in.ToString("D2") + "/" + yy_in.ToString("D2");

                    int num_disco = ((tempString[53 + 86 * w] - '0') * 16) + (tempString[54 + 86 * w] - '0');
                    if (num_disco == 255)
                    { num_disco = 0; }
                    if (num_disco > 0)
                    {
                        char[] indice_d = new char[] { tempString[50 + 86 * w], tempString[51 + 86 * w], ':', tempString[47 + 86 * w], tempString[48 + 86 * w] };
                        myDataRow["Time_disco"] = new string(indice_d);
                        char[] indice_c = new char[] { tempString[53 + 86 * w], tempString[54 + 86 * w], tempString[55 + 86 * w], tempString[56 + 86 * w], tempString[57 + 86 * w], tempString[58 + 86 * w], tempString[59 + 86 * w], tempString[60 + 86 * w] };
                        myDataRow["Date_disco"] = new string(indice_c);
                    }
                    int num_disco1 = ((tempString[68 + 86 * w] - '0') * 16) + (tempString[69 + 86 * w] - '0');
                    if (num_disco1 == 255)
                    { num_disco1 = 0; }
                    if (num_disco1 > 0)
                    {
                        char[] indice_d = new char[] { tempString[65 + 86 * w], tempString[66 + 86 * w], ':', tempString[62 + 86 * w], tempString[63 + 86 * w] };
                        myDataRow["Time_discharge"] = new string(indice_d);
                        char[] indice_c = new char[] { tempString[68 + 86 * w], tempString[69 + 86 * w], tempString[70 + 86 * w], tempString[71 + 86 * w], tempString[72 + 86 * w], tempString[73 + 86 * w], tempString[74 + 86 * w], tempString[75 + 86 * w] };
                        myDataRow["Date_discharge"] = new string(indice_c);
                    }
                    int tipo_ALG = (((tempString[36 + 86 * w] - '0') * 100) + ((tempString[37 + 86 * w] - '0') * 10) + (tempString[38 + 86 * w] - '0')) & 3;

                    int stato1 = (((tempString[36 + 86 * w] - '0') * 100) + ((tempString[37 + 86 * w] - '0') * 10) + (tempString[38 + 86 * w] - '0')) & 252; // bit superiori
                    if (tipo_ALG == 3) myDataRow["Type"] = "ALG1";
                    if (tipo_ALG == 2) myDataRow["Type"] = "ALG4";
                    if (tipo_ALG == 1) myDataRow["Type"] = "ALG3";
                    if (tipo_ALG == 0) myDataRow["Type"] = "ALG2";

                    int n_giorni = 0;
                    if (yy_in > 0)
                    {
                        n_giorni = yy_in * 365;
                    }
                    if ((mm_in > 0) & (mm_in < 13))
                    {
                        n_giorni = n_giorni + day[mm_in - 1];
                    }
                    n_giorni = n_giorni + dd_in;
                    if (n_giorni > 9999) n_giorni = 9999;
                    int tot_min = ora_in * 60 + min_in;
                    // Last_period runs from the following record's event to this start, with the
                    // cases described in GetDataTable_ENDAG.
                    if ((num_oper > 1) & (w < (num_oper - 1)))
                    {
                        int tipo_c = (((tempString[68 + 86 * (w + 1)] - '0') * 16) + (tempString[69 + 86 * (w + 1)] - '0'));
                        int g_mem = 0;
                        if (tipo_c == 255)
                        { tipo_c = 0; }
                        if (tipo_c > 0)
                        { g_mem = 15; }
                        int gg_m = 0;
                        int ww_all = (w + 1);
                        int gg_un = (tempString[59 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[60 + g_mem + 86 * ww_all] - '0');
                        if (gg_un > 0)
                        {
                            gg_m = gg_un * 365;
                        }

                        int gg_d = (tempString[56 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[57 + g_mem + 86 * ww_all] - '0');
                        if ((gg_d > 0) & (gg_d < 13))
                        {
                            gg_m = gg_m + day[gg_d - 1];
                        }
                        int gg_t = (tempString[53 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[54 + g_mem + 86 * ww_all] - '0');
                        gg_m = gg_m + gg_t;
                        if (gg_m > 9999) gg_m = 9999;

                        int ore_d = (tempString[50 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[51 + g_mem + 86 * ww_all] - '0');
                        int min_d = (tempString[47 + g_mem + 86 * ww_all] - '0') * 10 + (tempString[48 + g_mem + 86 * ww_all] - '0');
                        int giorno_m = 0;
                        int ore_m = 0;
                        int min_m = 0;
                        int bypassa = 0;
                        int tot_min_d = ore_d * 60 + min_d;
                        if (n_giorni > (gg_m + 1))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = n_giorni - gg_m;
                            }
                            else
                            {
                                ore_m = (1440 - tot_min_d + tot_min) / 60;
                                min_m = (1440 - tot_min_d + tot_min) % 60;
                                giorno_m = n_giorni - gg_m - 1;
                            }
                        }
                        if (n_giorni == (gg_m + 1))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = 1;
                            }
                            else
                            {
                                ore_m = (1440 - tot_min_d + tot_min) / 60;
                                min_m = (1440 - tot_min_d + tot_min) % 60;
                                giorno_m = 0;
                            }
                        }
                        if (n_giorni == (gg_m))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = 0;
                            }
                            else
                            {
                                bypassa = 1;
                                ore_m = 0;
                                min_m = 0;
                                giorno_m = 0;

                            }
                        }

                        if (bypassa == 0)
                        {
                            myDataRow["Last_period"] = giorno_m.ToString() + "g " + ore_m.ToString() + "h " + min_m.ToString() + "m";
                        }
                        else
                        {
                            myDataRow["Last_period"] = "Error";
                        }

                    }


                    int fase0_tempo1 = (tempString[14 + 86 * w] & 15);
                    if (fase0_tempo1 != 15)
                    {
                        if ((fase0_tipo1 & 8) == 8)
                        {
                            fase0_tempo1 = 5 * fase0_tempo1;
                        }
                        myDataRow["Step_0"] = (fase0_tempo1 / 60).ToString() + "h " + (fase0_tempo1 % 60).ToString() + "m ";
                    }
                    int fase1_tempo1 = ((tempString[20 + 86 * w] - '0') * 100) + ((tempString[21 + 86 * w] - '0') * 10) + (tempString[22 + 86 * w] - '0');
                    if (fase1_tempo1 != 255)
                    {
                        if ((fase0_tipo2 & 4) == 4)
                        {
                            fase1_tempo1 = 5 * fase1_tempo1;
                        }
                        myDataRow["Step_1"] = (fase1_tempo1 / 60).ToString() + "h " + (fase1_tempo1 % 60).ToString() + "m ";
                    }
                    int fase2_tempo1 = ((tempString[24 + 86 * w] - '0') * 100) + ((tempString[25 + 86 * w] - '0') * 10) + (tempString[26 + 86 * w] - '0');
                    if (fase2_tempo1 != 255)
                    {
                        if ((fase1_tipo1 & 8) == 8)
                        {
                            fase2_tempo1 = 5 * fase2_tempo1;
                        }
                        myDataRow["Step_2"] = (fase2_tempo1 / 60).ToString() + "h " + (fase2_tempo1 % 60).ToString() + "m ";
                    }
                    int fase3_tempo1 = ((tempString[28 + 86 * w] - '0') * 100) + ((tempString[29 + 86 * w] - '0') * 10) + (tempString[30 + 86 * w] - '0');
                    if (fase3_tempo1 != 255)
                    {
                        if ((fase1_tipo2 & 4) == 4)
                        {
                            fase3_tempo1 = 5 * fase3_tempo1;
                        }
                        myDataRow["Step_3"] = (fase3_tempo1 / 60).ToString() + "h " + (fase3_tempo1 % 60).ToString() + "m ";
                    }
                    decimal v_bat;
                    // The start voltage and the lowest voltage use 966/6851 here: a raw "200"
                    // shows 28.20.
                    v_bat = ((tempString[32 + 86 * w] - '0') * 100) + ((tempString[33 + 86 * w] - '0') * 10) + (tempString[34 + 86 * w] - '0');
                    {
                        v_bat = (v_bat * 966) / 6851;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }


                    decimal i_tem;
                    i_tem = ((tempString[40 + 86 * w] - '0') * 10000) + ((tempString[41 + 86 * w] - '0') * 1000) + ((tempString[42 + 86 * w] - '0') * 100) + ((tempString[43 + 86 * w] - '0') * 10) + (tempString[44 + 86 * w] - '0');
                    {
                        // The current keeps the 20/3069 scale.
                        i_tem = (i_tem * 20) / 3069;
                        myDataRow["Ampere"] = i_tem.ToString("N");
                    }
                    myDataRow["Completed"] = ' ';
                    if ((stato1 & 64) == 64) myDataRow["Completed"] = "O.K.";
                    myDataRow["Temperature"] = ' ';
                    if ((stato1 & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato1 & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato1 & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato1 & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm"] = ' ';
                    if ((stato1 & 32) == 32) myDataRow["Alarm"] = 'X';
                    int t_tot = ((tempString[77 + 86 * w] - '0') * 10000) + ((tempString[78 + 86 * w] - '0') * 1000) + ((tempString[79 + 86 * w] - '0') * 100) + ((tempString[80 + 86 * w] - '0') * 10) + (tempString[81 + 86 * w] - '0');
                    if (t_tot != 0)
                    {
                        myDataRow["Total"] = (t_tot / 60).ToString() + "h " + (t_tot % 60).ToString() + "m ";
                    }
                    decimal v_bat_l;
                    v_bat_l = ((tempString[84 + 86 * w] - '0') * 100) + ((tempString[85 + 86 * w] - '0') * 10) + (tempString[86 + 86 * w] - '0');
                    if (v_bat_l != 255)
                    {
                        v_bat_l = (v_bat_l * 966) / 6851;
                        myDataRow["Lowest"] = v_bat_l.ToString("N");
                    }
                    mDataTable.Rows.Add(myDataRow);

                }
                catch (IndexOutOfRangeException e)
                {
                    // A failing record is left out of the table.
                    e.GetBaseException();
                }


            };
            mDataTable.AcceptChanges();
            return mDataTable;
        }

        /// <summary>
        /// Builds the 27-column table for elenco_righe_ne302 from 99-character records that start
        /// at text position 5 and lie before the first "END". Fields are mostly plain decimal
        /// digits. The profile type and the step units come from one three-digit value decoded
        /// according to mod_16_alg, and voltages use the divisor picked by modello_302.
        /// </summary>
        private DataTable GetDataTable_ENDBA()
        {
            DataTable mDataTable = new DataTable("MyDataTable");

            DataColumn colIndex = new DataColumn("Index", typeof(string));
            mDataTable.Columns.Add(colIndex);

            // Last_period is the second column. The PDF right-aligns it.
            DataColumn colArg0 = new DataColumn("Last_period", typeof(string));
            mDataTable.Columns.Add(colArg0);

            DataColumn colArg1 = new DataColumn("Start_time", typeof(string));
            mDataTable.Columns.Add(colArg1);

            DataColumn colArg2 = new DataColumn("Start_date", typeof(string));
            mDataTable.Columns.Add(colArg2);

            // Type comes right after the start date, under the Ref. Dip-Switch heading.
            DataColumn colArg19 = new DataColumn("Type", typeof(string));
            mDataTable.Columns.Add(colArg19);


            DataColumn colArg8 = new DataColumn("Voltage", typeof(string));
            mDataTable.Columns.Add(colArg8);

            DataColumn colArg3 = new DataColumn("Step_0", typeof(string));
            mDataTable.Columns.Add(colArg3);

            DataColumn colArg4 = new DataColumn("Step_1", typeof(string));
            mDataTable.Columns.Add(colArg4);

            DataColumn colArg5 = new DataColumn("Step_2", typeof(string));
            mDataTable.Columns.Add(colArg5);

            DataColumn colArg6 = new DataColumn("Step_3", typeof(string));
            mDataTable.Columns.Add(colArg6);

            DataColumn colArg7 = new DataColumn("Completed", typeof(string));
            mDataTable.Columns.Add(colArg7);

            DataColumn colArg9 = new DataColumn("Ampere", typeof(string));
            mDataTable.Columns.Add(colArg9);



            DataColumn colArg12 = new DataColumn("Not_connected", typeof(string));
            mDataTable.Columns.Add(colArg12);

            DataColumn colArg13 = new DataColumn("ShortCircuit", typeof(string));
            mDataTable.Columns.Add(colArg13);

            DataColumn colArg14 = new DataColumn("Timeout", typeof(string));
            mDataTable.Columns.Add(colArg14);

            // Alarm_I and Alarm_V come before Temperature, matching the OverCurrent, OverVoltage
            // and OverTemperature headings.
            DataColumn colArg15 = new DataColumn("Alarm_I", typeof(string));
            mDataTable.Columns.Add(colArg15);

            DataColumn colArgI = new DataColumn("Alarm_V", typeof(string));
            mDataTable.Columns.Add(colArgI);

            DataColumn colArg11 = new DataColumn("Temperature", typeof(string));
            mDataTable.Columns.Add(colArg11);

            DataColumn colArg10 = new DataColumn("Temper", typeof(string));
            mDataTable.Columns.Add(colArg10);

            DataColumn colArg16 = new DataColumn("Time_disco", typeof(string));
            mDataTable.Columns.Add(colArg16);

            DataColumn colArg17 = new DataColumn("Date_disco", typeof(string));
            mDataTable.Columns.Add(colArg17);

            DataColumn colArg18 = new DataColumn("Vuoto", typeof(string));
            mDataTable.Columns.Add(colArg18);

            DataColumn colArg30 = new DataColumn("Time_discharge", typeof(string));
            mDataTable.Columns.Add(colArg30);

            DataColumn colArg20 = new DataColumn("Date_discharge", typeof(string));
            mDataTable.Columns.Add(colArg20);

            DataColumn colArg21 = new DataColumn("Total", typeof(string));
            mDataTable.Columns.Add(colArg21);

            DataColumn colArg22 = new DataColumn("Lowest", typeof(string));
            mDataTable.Columns.Add(colArg22);

            // O_Discharge is the last column and prints under Inhibit Active.
            DataColumn colArg23 = new DataColumn("O_Discharge", typeof(string));
            mDataTable.Columns.Add(colArg23);

            // tempString[k] is textBox1.Text[k + 5] for k up to index + 9. The slots up to index +
            // 19 stay '\0', and reads past them throw, so a record that reaches that far is
            // dropped by the catch. The text must reach END+14, or this copy throws outside the
            // per-record try.
            int index = textBox1.Text.IndexOf("END");
            char[] tempString = new char[index + 20];
            for (int i = 0; i < index + 10; i++)                     //CONVERTO TEXT BOX IN CHAR ARRAY  
            {
                tempString[i] = textBox1.Text[i + 5];
            }
            char[] num_oper_digits = new char[5];
            for (int i = 0; i < 5; i++)
            {
                // tempString[index + 3] is text position END+8, so num_oper_digits holds the
                // five-digit record count that the txt export and the PDF counter also read.
                num_oper_digits[i] = tempString[index + 3 + i];
            }
            // Capped at 280 records, which bounds the reads to 280 * 99 = 27720 characters.
            int num_oper = (num_oper_digits[0] - '0') * 10000 + (num_oper_digits[1] - '0') * 1000 + (num_oper_digits[2] - '0') * 100 + (num_oper_digits[3] - '0') * 10 + (num_oper_digits[4] - '0');
            if (num_oper > 280) num_oper = 280;
            for (int w = 0; w < num_oper; w++)
            {
                try
                {
                    DataRow myDataRow;
                    myDataRow = mDataTable.NewRow();
                    // The index is three characters at 3-5 of each 99-character record. Record w
                    // starts at 99 * w, so record 2 begins at 198.
                    char[] indice_ev = new char[] { tempString[3 + 99 * w], tempString[4 + 99 * w], tempString[5 + 99 * w] };
                    myDataRow["Index"] = new string(indice_ev);
                    int[] day = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334 };     // giorni dall'inizio dell'anno al primo del mese
                    // The start date is dd at 13-14, mm at 16-17 and yy at 19-20, all plain
                    // digits. It feeds the same rough day number as in GetDataTable_ENDAG, with no
                    // leap days counted.
                    int yy_in = (((tempString[19 + 99 * w] - '0') * 10) + tempString[20 + 99 * w] - '0');
                    int n_giorni;
                    n_giorni = 0;
                    if (yy_in > 0)
                    {
                        n_giorni = yy_in * 365;
                    }
                    int mm_in = (((tempString[16 + 99 * w] - '0') * 10) + (tempString[17 + 99 * w] - '0'));
                    if ((mm_in > 0) & (mm_in < 13))
                    {
                        n_giorni = n_giorni + day[mm_in - 1];
                    }
                    int dd_in = (((tempString[13 + 99 * w] - '0') * 10) + tempString[14 + 99 * w] - '0');
                    n_giorni = n_giorni + dd_in;
                    if (n_giorni > 9999) n_giorni = 9999;
                    // The start hour is at 10-11 and the minutes at 7-8; the record stores the
                    // minutes first.
                    int ora_in = (tempString[10 + 99 * w] - '0') * 10 + (tempString[11 + 99 * w] - '0');
                    int min_in = ((tempString[7 + 99 * w] - '0') * 10) + tempString[8 + 99 * w] - '0';
                    int tot_min = ora_in * 60 + min_in;
                    // For every record except the last, Last_period runs from the following
                    // record's event to this start.
                    if ((num_oper > 1) & (w < (num_oper - 1)))
                    {
                        // sign is the next record's discharge-end day at 77-78. When it is
                        // non-zero, g_mem = 15 moves the reads from the mains-disconnect block
                        // (56-69) to the discharge-end block (71-84). Unlike the 86-character
                        // builders, there is no test for 255.
                        int sign = (tempString[77 + 99 * (w + 1)] - '0') * 10 + (tempString[78 + 99 * (w + 1)] - '0');
                        int g_mem = 0;
                        if (sign != 0)
                        {
                            g_mem = 15;
                        }
                        int gg_m = 0;
                        int ww_all = (w + 1);
                        int gg_un = (tempString[68 + g_mem + 99 * ww_all] - '0') * 10 + (tempString[69 + g_mem + 99 * ww_all] - '0');
                        if (gg_un > 0)
                        {
                            gg_m = gg_un * 365;
                        }

                        int gg_d = (tempString[65 + g_mem + 99 * ww_all] - '0') * 10 + (tempString[66 + g_mem + 99 * ww_all] - '0');
                        // The month is only checked to be above zero. A month above 12 makes
                        // day[gg_d - 1] throw, and the catch drops the whole row.
                        if (gg_d > 0)
                        {
                            gg_m = gg_m + day[gg_d - 1];
                        }
                        int gg_t = (tempString[62 + g_mem + 99 * ww_all] - '0') * 10 + (tempString[63 + g_mem + 99 * ww_all] - '0');
                        gg_m = gg_m + gg_t;
                        if (gg_m > 9999) gg_m = 9999;

                        int ore_d = (tempString[59 + g_mem + 99 * ww_all] - '0') * 10 + (tempString[60 + g_mem + 99 * ww_all] - '0');
                        int min_d = (tempString[56 + g_mem + 99 * ww_all] - '0') * 10 + (tempString[57 + g_mem + 99 * ww_all] - '0');
                        int giorno_m = 0;
                        int ore_m = 0;
                        int min_m = 0;
                        int bypassa = 0;
                        int tot_min_d = ore_d * 60 + min_d;

                        // The three day-number cases are the same as in GetDataTable_ENDAG. For
                        // example, an event at 22:30 on the day before a 01:15 start gives 0 days,
                        // 2 hours and 45 minutes.
                        if (n_giorni > (gg_m + 1))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = n_giorni - gg_m;
                            }
                            else
                            {
                                ore_m = (1440 - tot_min_d + tot_min) / 60;
                                min_m = (1440 - tot_min_d + tot_min) % 60;
                                giorno_m = n_giorni - gg_m - 1;

                            }
                        }
                        if (n_giorni == (gg_m + 1))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = 1;
                            }
                            else
                            {
                                ore_m = (1440 - tot_min_d + tot_min) / 60;
                                min_m = (1440 - tot_min_d + tot_min) % 60;
                                giorno_m = 0;
                            }
                        }
                        if (n_giorni == (gg_m))
                        {
                            if (tot_min >= tot_min_d)
                            {
                                ore_m = (tot_min - tot_min_d) / 60;
                                min_m = (tot_min - tot_min_d) % 60;
                                giorno_m = 0;
                            }
                            else
                            {
                                bypassa = 1;
                                ore_m = 0;
                                min_m = 0;
                                giorno_m = 0;

                            }
                        }
                        // Hours and minutes are padded to two digits by adding 48 to each decimal
                        // digit, so the example prints "0d 02h 45m". The day is not padded, and
                        // its unit letter is d.
                        char[] indice_h = new char[2] { ' ', ' ' };
                        char[] indice_m = new char[2] { ' ', ' ' };
                        indice_h[0] = Convert.ToChar((ore_m / 10) + 48);
                        indice_h[1] = Convert.ToChar((ore_m % 10) + 48);
                        indice_m[0] = Convert.ToChar((min_m / 10) + 48);
                        indice_m[1] = Convert.ToChar((min_m % 10) + 48);
                        if (bypassa == 0)
                        {
                            myDataRow["Last_period"] = giorno_m.ToString() + "d " + new string(indice_h) + "h " + new string(indice_m) + "m";
                        }
                        else
                        {
                            myDataRow["Last_period"] = "Error";
                        }
                    }
                    // Start_Time and Start_Date are copied as characters, not rebuilt from the
                    // numbers above. The date keeps its own characters at 15 and 18.
                    char[] indice_h1 = new char[5] { tempString[10 + 99 * w], tempString[11 + 99 * w], ':', tempString[7 + 99 * w], tempString[8 + 99 * w] };
                    myDataRow["Start_Time"] = new string(indice_h1);
                    char[] indice_ev2a = new char[] { tempString[13 + 99 * w], tempString[14 + 99 * w], tempString[15 + 99 * w], tempString[16 + 99 * w], tempString[17 + 99 * w], tempString[18 + 99 * w], tempString[19 + 99 * w], tempString[20 + 99 * w] };
                    myDataRow["Start_Date"] = new string(indice_ev2a);

                    // Positions 42-44 hold one three-digit value. Its upper nibble (tipo_DIP)
                    // flags which steps are in 5-minute units, and its lower bits hold the
                    // profile. The value 205 has upper nibble 192, so steps 0 and 1 are scaled.
                    int tipo_DIP = (((tempString[42 + 99 * w] - '0') * 100) + ((tempString[43 + 99 * w] - '0') * 10) + (tempString[44 + 99 * w] - '0')) & 240;
                    // With eight profiles (mod_16_alg 0), bits 8, 2 and 1 are used. Bit 8 selects
                    // 5-8 instead of 1-4, and the low two bits 0, 1, 2 and 3 map to the first,
                    // fourth, third and second profile of that group. 205 & 11 = 9 gives "8".
                    if (mod_16_alg == 0)
                    {
                        int stato = (((tempString[42 + 99 * w] - '0') * 100) + ((tempString[43 + 99 * w] - '0') * 10) + (tempString[44 + 99 * w] - '0')) & 11;
                        if ((stato & 8) == 8)
                        {
                            stato = stato & 3;
                            if (stato == 0) myDataRow["Type"] = "5";
                            if (stato == 1) myDataRow["Type"] = "8";
                            if (stato == 2) myDataRow["Type"] = "7";
                            if (stato == 3) myDataRow["Type"] = "6";
                        }
                        else
                        {
                            if (stato == 0) myDataRow["Type"] = "1";
                            if (stato == 1) myDataRow["Type"] = "4";
                            if (stato == 2) myDataRow["Type"] = "3";
                            if (stato == 3) myDataRow["Type"] = "2";
                        }
                    }
                    // With sixteen profiles, bits 8 and 4 pick the group of four: neither gives
                    // 1-4, 8 alone 5-8, 4 alone 9-12 and both 13-16, with the same low-bit order.
                    // 205 & 15 = 13 gives "16".
                    if (mod_16_alg == 1)
                    {
                        int stato = (((tempString[42 + 99 * w] - '0') * 100) + ((tempString[43 + 99 * w] - '0') * 10) + (tempString[44 + 99 * w] - '0')) & 15;
                        if ((stato & 12) == 0)
                        {
                            if (stato == 0) myDataRow["Type"] = "1";
                            if (stato == 1) myDataRow["Type"] = "4";
                            if (stato == 2) myDataRow["Type"] = "3";
                            if (stato == 3) myDataRow["Type"] = "2";
                        }
                        if ((stato & 12) == 8)
                        {
                            stato = stato & 3;
                            if (stato == 0) myDataRow["Type"] = "5";
                            if (stato == 1) myDataRow["Type"] = "8";
                            if (stato == 2) myDataRow["Type"] = "7";
                            if (stato == 3) myDataRow["Type"] = "6";
                        }
                        if ((stato & 12) == 4)
                        {
                            stato = stato & 3;
                            if (stato == 0) myDataRow["Type"] = "9";
                            if (stato == 1) myDataRow["Type"] = "12";
                            if (stato == 2) myDataRow["Type"] = "11";
                            if (stato == 3) myDataRow["Type"] = "10";
                        }
                        if ((stato & 12) == 12)
                        {
                            stato = stato & 3;
                            if (stato == 0) myDataRow["Type"] = "13";
                            if (stato == 1) myDataRow["Type"] = "16";
                            if (stato == 2) myDataRow["Type"] = "15";
                            if (stato == 3) myDataRow["Type"] = "14";
                        }
                    }
                    // The steps are three digits at 22, 26, 30 and 34. A 255 means no value.
                    // Otherwise bits 128, 64, 32 and 16 of tipo_DIP multiply them by 5. They print
                    // as h:mm with the minutes padded, so 25 with its flag is 125 minutes, "2:05".
                    int fase0_tempo1 = (((tempString[22 + 99 * w] - '0') * 100) + ((tempString[23 + 99 * w] - '0') * 10) + (tempString[24 + 99 * w] - '0'));
                    if (fase0_tempo1 != 255)
                    {
                        if ((tipo_DIP & 128) == 128)
                        {
                            fase0_tempo1 = 5 * fase0_tempo1;
                        }
                        if ((fase0_tempo1 % 60) < 10)
                        { myDataRow["Step_0"] = (fase0_tempo1 / 60).ToString() + ":0" + (fase0_tempo1 % 60).ToString(); }
                        else
                        { myDataRow["Step_0"] = (fase0_tempo1 / 60).ToString() + ":" + (fase0_tempo1 % 60).ToString(); }
                    }
                    int fase1_tempo1 = (((tempString[26 + 99 * w] - '0') * 100) + ((tempString[27 + 99 * w] - '0') * 10) + (tempString[28 + 99 * w] - '0'));
                    if (fase1_tempo1 != 255)
                    {
                        if ((tipo_DIP & 64) == 64)
                        {
                            fase1_tempo1 = 5 * fase1_tempo1;
                        }
                        if ((fase1_tempo1 % 60) < 10)
                        { myDataRow["Step_1"] = (fase1_tempo1 / 60).ToString() + ":0" + (fase1_tempo1 % 60).ToString(); }
                        else
                        { myDataRow["Step_1"] = (fase1_tempo1 / 60).ToString() + ":" + (fase1_tempo1 % 60).ToString(); }

                    }
                    int fase2_tempo1 = (((tempString[30 + 99 * w] - '0') * 100) + ((tempString[31 + 99 * w] - '0') * 10) + (tempString[32 + 99 * w] - '0'));
                    if (fase2_tempo1 != 255)
                    {
                        if ((tipo_DIP & 32) == 32)
                        {
                            fase2_tempo1 = 5 * fase2_tempo1;
                        }
                        if ((fase2_tempo1 % 60) < 10)
                        { myDataRow["Step_2"] = (fase2_tempo1 / 60).ToString() + ":0" + (fase2_tempo1 % 60).ToString(); }
                        else
                        { myDataRow["Step_2"] = (fase2_tempo1 / 60).ToString() + ":" + (fase2_tempo1 % 60).ToString(); }
                    }
                    int fase3_tempo1 = (((tempString[34 + 99 * w] - '0') * 100) + ((tempString[35 + 99 * w] - '0') * 10) + (tempString[36 + 99 * w] - '0'));
                    if (fase3_tempo1 != 255)
                    {
                        if ((tipo_DIP & 16) == 16)
                        {
                            fase3_tempo1 = 5 * fase3_tempo1;
                        }
                        if ((fase3_tempo1 % 60) < 10)
                        { myDataRow["Step_3"] = (fase3_tempo1 / 60).ToString() + ":0" + (fase3_tempo1 % 60).ToString(); }
                        else
                        { myDataRow["Step_3"] = (fase3_tempo1 / 60).ToString() + ":" + (fase3_tempo1 % 60).ToString(); }
                    }
                    // stato1a at 46-48 carries the flags: 64 completed (shown as "X" here, not
                    // "O.K."), 128 temperature, 4 not connected, 8 short circuit, 16 timeout, 32
                    // Alarm_V, 2 Alarm_I and 1 O_Discharge.
                    int stato1a = (((tempString[46 + 99 * w] - '0') * 100) + ((tempString[47 + 99 * w] - '0') * 10) + (tempString[48 + 99 * w] - '0'));
                    myDataRow["Completed"] = ' ';
                    if ((stato1a & 64) == 64) myDataRow["Completed"] = "X";
                    decimal v_bat;
                    // The voltage at 38-40 is multiplied by 1000 and divided by the divisor for
                    // modello_302. With any other modello_302 value, the cell stays empty.
                    if (modello_302 == 48)
                    {
                        v_bat = ((tempString[38 + 99 * w] - '0') * 100) + ((tempString[39 + 99 * w] - '0') * 10) + (tempString[40 + 99 * w] - '0');
                        v_bat = (v_bat * 1000) / 3548;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }
                    if (modello_302 == 24)
                    {
                        v_bat = ((tempString[38 + 99 * w] - '0') * 100) + ((tempString[39 + 99 * w] - '0') * 10) + (tempString[40 + 99 * w] - '0');
                        v_bat = (v_bat * 1000) / 7115;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }
                    if (modello_302 == 12)
                    {
                        v_bat = ((tempString[38 + 99 * w] - '0') * 100) + ((tempString[39 + 99 * w] - '0') * 10) + (tempString[40 + 99 * w] - '0');
                        v_bat = (v_bat * 1000) / 14230;
                        myDataRow["Voltage"] = v_bat.ToString("N");
                    }

                    decimal i_tem;
                    // The charge is five digits at 50-54 in hundredths: "01234" shows 12.34.
                    i_tem = ((tempString[50 + 99 * w] - '0') * 10000) + ((tempString[51 + 99 * w] - '0') * 1000) + ((tempString[52 + 99 * w] - '0') * 100) + ((tempString[53 + 99 * w] - '0') * 10) + (tempString[54 + 99 * w] - '0');
                    {
                        i_tem = i_tem / 100;
                        myDataRow["Ampere"] = i_tem.ToString("N");
                    }
                    myDataRow["Temperature"] = ' ';
                    if ((stato1a & 128) == 128) myDataRow["Temperature"] = 'X';
                    myDataRow["Not_connected"] = ' ';
                    if ((stato1a & 4) == 4) myDataRow["Not_connected"] = 'X';
                    myDataRow["ShortCircuit"] = ' ';
                    if ((stato1a & 8) == 8) myDataRow["ShortCircuit"] = 'X';
                    myDataRow["Timeout"] = ' ';
                    if ((stato1a & 16) == 16) myDataRow["Timeout"] = 'X';
                    myDataRow["Alarm_V"] = ' ';
                    if ((stato1a & 32) == 32) myDataRow["Alarm_V"] = 'X';
                    myDataRow["Alarm_I"] = ' ';
                    if ((stato1a & 2) == 2) myDataRow["Alarm_I"] = 'X';
                    myDataRow["O_Discharge"] = ' ';
                    if ((stato1a & 1) == 1) myDataRow["O_Discharge"] = 'X';
                    // The mains-disconnect block is shown only when its day digits at 62-63 are
                    // non-zero. The time is rebuilt hours first from 59-60 and 56-57, and the date
                    // is copied from 62-69.
                    if (((tempString[62 + 99 * w] - '0') * 10 + (tempString[63 + 99 * w] - '0')) != 0)
                    {
                        char[] indice_d = new char[] { tempString[59 + 99 * w], tempString[60 + 99 * w], ':', tempString[56 + 99 * w], tempString[57 + 99 * w] };
                        myDataRow["Time_disco"] = new string(indice_d);
                        char[] indice_c = new char[] { tempString[62 + 99 * w], tempString[63 + 99 * w], tempString[64 + 99 * w], tempString[65 + 99 * w], tempString[66 + 99 * w], tempString[67 + 99 * w], tempString[68 + 99 * w], tempString[69 + 99 * w] };
                        myDataRow["Date_disco"] = new string(indice_c);
                    }
                    // The discharge-end block at 71-84 works the same way, keyed on its day digits
                    // at 77-78. These are the same digits that set g_mem for the previous record.
                    if (((tempString[77 + 99 * w] - '0') * 10 + (tempString[78 + 99 * w] - '0')) != 0)
                    {
                        char[] indice_d = new char[] { tempString[74 + 99 * w], tempString[75 + 99 * w], ':', tempString[71 + 99 * w], tempString[72 + 99 * w] };
                        myDataRow["Time_discharge"] = new string(indice_d);
                        char[] indice_c = new char[] { tempString[77 + 99 * w], tempString[78 + 99 * w], tempString[79 + 99 * w], tempString[80 + 99 * w], tempString[81 + 99 * w], tempString[82 + 99 * w], tempString[83 + 99 * w], tempString[84 + 99 * w] };
                        myDataRow["Date_discharge"] = new string(indice_c);
                    }
                    // The total discharge time is five digits of minutes at 86-90 and stays blank
                    // when zero.
                    int t_tot = ((tempString[86 + 99 * w] - '0') * 10000) + ((tempString[87 + 99 * w] - '0') * 1000) + ((tempString[88 + 99 * w] - '0') * 100) + ((tempString[89 + 99 * w] - '0') * 10) + (tempString[90 + 99 * w] - '0');
                    if (t_tot != 0)
                    {
                        myDataRow["Total"] = (t_tot / 60).ToString() + "h " + (t_tot % 60).ToString() + "m ";
                    }
                    decimal v_bat_l;
                    // The lowest voltage at 92-94 stays blank for 255 and is otherwise scaled like
                    // the start voltage.
                    v_bat_l = ((tempString[92 + 99 * w] - '0') * 100) + ((tempString[93 + 99 * w] - '0') * 10) + (tempString[94 + 99 * w] - '0');
                    if (v_bat_l != 255)
                    {
                        if (modello_302 == 48)
                        {
                            v_bat_l = (v_bat_l * 1000) / 3548;
                        }
                        if (modello_302 == 24)
                        {
                            v_bat_l = (v_bat_l * 1000) / 7115;
                        }
                        if (modello_302 == 12)
                        {
                            v_bat_l = (v_bat_l * 1000) / 14230;
                        }
                        myDataRow["Lowest"] = v_bat_l.ToString("N");
                    }

                    // Temper copies the three characters at 96-98 unchanged.
                    char[] indice_ev1 = new char[] { tempString[96 + 99 * w], tempString[97 + 99 * w], tempString[98 + 99 * w] };
                    myDataRow["Temper"] = new string(indice_ev1);



                    mDataTable.Rows.Add(myDataRow);
                }
                catch (IndexOutOfRangeException e)
                {
                    e.GetBaseException();
                }
            };
            mDataTable.AcceptChanges();
            return mDataTable;
        }
        /// <summary>
        /// Starts a download: the reply streams into textBox1 through SetText until "END" arrives
        /// or timer1 runs out.
        /// </summary>
        private void button10_Click(object sender, EventArgs e) //DOWNLOAD BUTTON
        {
            // Clearing first is required. SetText treats any "END" in the box as the end of the
            // dump, so leftover text would complete the new download at once, and the readers
            // would pick up old records.
            textBox1.Clear();
            // Write throws InvalidOperationException when the port is closed. This button is
            // enabled only by button3_Click after a successful open.
            serialPort1.Write("DWNL\r\n");
            label2.Text = "Download in Progress";
            label2.Visible = true;
            // timer1 counts silent ticks from here. lb_timeout is not reset here, but every path
            // that ends a download leaves it at 0.
            timer1.Enabled = true;
            label2.Visible = true;
            progressBar1.Visible = true;
        }

        /// <summary>
        /// Sends the erase command, and any reply appears in the emptied box through SetText. The
        /// button is enabled only after button9_Click has run, so a PDF save has to happen first.
        /// </summary>
        private void button11_Click(object sender, EventArgs e) // ERASE BUTTON
        {
            label2.Text = "";
            label2.Visible = false;
            textBox1.Clear();
            serialPort1.Write("REST\r\n");
        }

        private void button12_Click(object sender, EventArgs e) // SET DATE&TIME BUTTON
        {
            label2.Text = "";
            label2.Visible = false;
            textBox1.Clear();
            // The command carries the PC clock as ten digits: minutes, hours, day, month and
            // two-digit year, each padded to two digits, in the same minutes-first order the
            // records use. Lowercase mm is minutes, uppercase MM is the month.
            serialPort1.Write("RQDT" + DateTime.Now.ToString("mmHHddMMyy") + "\r\n");
            // timer1 is not started here, so this reset only matters if a download is still being
            // timed.
            lb_timeout = 0;

        }

        /// <summary>
        /// Exports an ENDBA dump as comma-separated text: a line with the PC's date and time, a
        /// fixed C1-C20 heading, then one line per record. Each record field is read at its
        /// GetDataTable_ENDBA offset plus 5, because that method's array starts at text position 5.
        /// Any other tag writes only the two heading lines.
        /// </summary>
        private void button4_Click_1(object sender, EventArgs e)       // SAVE (*.TXT)
        {
            label2.Text = "";               // delete the message "Download in progress"
            label2.Visible = false;         // delete the message "Download in progress"

            saveFileDialog1.Filter = "TXT files|*.txt";     // it allows to select only .txt files
            // "Log" + "_" is followed by a format that also begins with '_', so the suggestion
            // starts with "Log__".
            saveFileDialog1.FileName = "Log" + "_" + DateTime.Now.ToString("_dd_MM_yy_HH_mm_ss");  // suggested file name
            if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)      // shows the saveFileDialog...
            {
                // index is the first "END". With none it is -1, and CopyTo below throws
                // ArgumentOutOfRangeException after the two heading lines have been written.
                int index = textBox1.Text.IndexOf("END");               // cerca posizione "END"
                // FileMode.Create replaces any existing file with the chosen name. The file is
                // released when this block ends, also when a short log makes a read below throw.
                using FileStream fa = new FileStream(saveFileDialog1.FileName, System.IO.FileMode.Create);
                // The timestamp uses the PC clock with a four-digit year. Its characters are
                // ASCII, so its length equals its byte count.
                string filedata = DateTime.Now.ToString(@"dd/MM/yyyy HH:mm:ss");
                fa.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] heading = System.Text.Encoding.ASCII.GetBytes(filedata);
                fa.Seek(0, System.IO.SeekOrigin.End);
                fa.Write(heading, 0, filedata.Length);
                fa.WriteByte(0X0D);
                fa.WriteByte(0X0A);
                // The heading names twenty columns. Each record line below writes its fields in a
                // fixed order separated by commas.
                string header = "C1 ,C2   ,C3      ,C4     ,C5    ,C6    ,C7    ,C8     ,C9     ,C10     ,C11    ,C12,C13,C14,C15,C16,C17,c18,C19  ,C20";
                byte[] heading2 = System.Text.Encoding.ASCII.GetBytes(header);
                fa.Write(heading2, 0, header.Length);
                fa.WriteByte(0X0D);
                fa.WriteByte(0X0A);
                // Encoding.ASCII writes one byte per character and turns every character above 127
                // into '?', so byte offsets equal text offsets. These bytes are only used for
                // fields copied as they stand, and flag values are read from textBox1.Text
                // instead.
                byte[] tempStrings = System.Text.Encoding.ASCII.GetBytes(textBox1.Text);
                char[] stringche = new char[] { ' ', ' ', ' ', ' ', ' ' };
                char[] stringche1 = new char[] { ' ', ' ', ' ', ' ', ' ' };
                textBox1.Text.CopyTo(index, stringche, 0, 5);
                int numeroa = 0;
                // Only an exact "ENDBA" at the first "END" gives a record count. ENDBB, ENDBD,
                // ENDBE and ENDBF leave numeroa at 0.
                if (stringche[0] == 'E' && stringche[1] == 'N' && stringche[2] == 'D' && stringche[3] == 'B' && stringche[4] == 'A')
                {
                    textBox1.Text.CopyTo(index + 8, stringche1, 0, 5);
                    // The count digits at END+8..+12 become numbers with & 15, which maps '0'-'9'
                    // onto 0-9. The count is capped at 280, as in GetDataTable_ENDBA.
                    numeroa = (stringche1[0] & 15) * 10000 + (stringche1[1] & 15) * 1000 + (stringche1[2] & 15) * 100 + (stringche1[3] & 15) * 10 + (stringche1[4] & 15);
                    if (numeroa > 280) numeroa = 280;
                }
                for (int w = 0; w < numeroa; w++)
                {
                    // First come the index plus the character after it (text 8-11), then the hour
                    // (15-16), a ':', the minutes plus one character (12-14), and the date plus
                    // one character (18-26).
                    fa.Write(tempStrings, 8 + w * 99, 4);
                    fa.Write(tempStrings, 15 + w * 99, 2);
                    byte[] writeColon = new byte[] { 0x3a };
                    fa.Write(writeColon, 0, 1);
                    fa.Write(tempStrings, 12 + w * 99, 3);
                    fa.Write(tempStrings, 18 + w * 99, 9);
                    // posi_1 is the profile and step-unit value at 47-49 (ENDBA 42-44), and posi_2
                    // is the status at 51-53 (ENDBA 46-48).
                    textBox1.Text.CopyTo(47 + w * 99, stringche1, 0, 3);
                    int posi_1 = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    textBox1.Text.CopyTo(51 + w * 99, stringche1, 0, 3);
                    int posi_2 = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    // aa is a four-byte cell: a space, a value, a space and a comma. It is reused
                    // for the profile number and each flag, and is created afresh for every
                    // record.
                    byte[] aa = new byte[] { 0x20, 0x00, 0x20, 0x2c };
                    int i = 0;

                    // The profile number is decoded as in the eight-profile case of
                    // GetDataTable_ENDBA: low bits 0, 1, 2 and 3 give 1, 4, 3 and 2, and bit 8
                    // adds 4, so 205 gives 8. Adding 48 turns it into its digit character.
                    if ((posi_1 & 3) == 0) i = 1;
                    if ((posi_1 & 3) == 1) i = 4;
                    if ((posi_1 & 3) == 2) i = 3;
                    if ((posi_1 & 3) == 3) i = 2;
                    if ((posi_1 & 8) == 8) i = i + 4;
                    aa[1] = Convert.ToByte(i + 48);
                    fa.Write(aa, 0, 4);

                    // writeColon1 is a template for "dd.ddV,". The voltage at 43-45 is scaled by
                    // 96600/6851 in integers, which gives hundredths of the 966/6851 value,
                    // whatever modello_302 holds. A raw 200 gives 2820, written as "28.20V,".
                    byte[] writeColon1 = new byte[] { 0x00, 0x00, 0x2e, 0x00, 0x00, 0x56, 0x2c };
                    textBox1.Text.CopyTo(43 + w * 99, stringche1, 0, 3);
                    int v_bat = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    v_bat = (v_bat * 96600) / 6851;
                    writeColon1[0] = Convert.ToByte(v_bat / 1000 + 48);
                    writeColon1[1] = Convert.ToByte((v_bat / 100) % 10 + 48);
                    writeColon1[3] = Convert.ToByte((v_bat / 10) % 10 + 48);
                    writeColon1[4] = Convert.ToByte(v_bat % 10 + 48);
                    fa.Write(writeColon1, 0, 7);

                    // writeColon2 is a template for "hh:mm,", with the tens of hours taken from
                    // minutes / 600. The four steps at 27, 31, 35 and 39 use bits 128, 64, 32 and
                    // 16 of posi_1 as their 5-minute flags, so 25 with its flag is 125 minutes,
                    // "02:05,".
                    byte[] writeColon2 = new byte[] { 0x00, 0x00, 0x3a, 0x00, 0x00, 0x2c };
                    textBox1.Text.CopyTo(27 + w * 99, stringche1, 0, 3);
                    int tempo_2 = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    if ((posi_1 & 128) == 128)
                    {
                        tempo_2 = tempo_2 * 5;
                    }
                    writeColon2[0] = Convert.ToByte(tempo_2 / 600 + 48);
                    writeColon2[1] = Convert.ToByte((tempo_2 / 60) % 10 + 48);
                    writeColon2[3] = Convert.ToByte(((tempo_2 % 60)) / 10 + 48);
                    writeColon2[4] = Convert.ToByte(tempo_2 % 60 % 10 + 48);
                    fa.Write(writeColon2, 0, 6);

                    textBox1.Text.CopyTo(31 + w * 99, stringche1, 0, 3);
                    tempo_2 = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    if ((posi_1 & 64) == 64)
                    {
                        tempo_2 = tempo_2 * 5;
                    }
                    writeColon2[0] = Convert.ToByte(tempo_2 / 600 + 48);
                    writeColon2[1] = Convert.ToByte((tempo_2 / 60) % 10 + 48);
                    writeColon2[3] = Convert.ToByte(((tempo_2 % 60)) / 10 + 48);
                    writeColon2[4] = Convert.ToByte(tempo_2 % 60 % 10 + 48);
                    fa.Write(writeColon2, 0, 6);

                    textBox1.Text.CopyTo(35 + w * 99, stringche1, 0, 3);
                    tempo_2 = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    if ((posi_1 & 32) == 32)
                    {
                        tempo_2 = tempo_2 * 5;
                    }
                    writeColon2[0] = Convert.ToByte(tempo_2 / 600 + 48);
                    writeColon2[1] = Convert.ToByte((tempo_2 / 60) % 10 + 48);
                    writeColon2[3] = Convert.ToByte(((tempo_2 % 60)) / 10 + 48);
                    writeColon2[4] = Convert.ToByte(tempo_2 % 60 % 10 + 48);
                    fa.Write(writeColon2, 0, 6);

                    textBox1.Text.CopyTo(39 + w * 99, stringche1, 0, 3);
                    tempo_2 = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    if ((posi_1 & 16) == 16)
                    {
                        tempo_2 = tempo_2 * 5;
                    }
                    writeColon2[0] = Convert.ToByte(tempo_2 / 600 + 48);
                    writeColon2[1] = Convert.ToByte((tempo_2 / 60) % 10 + 48);
                    writeColon2[3] = Convert.ToByte(((tempo_2 % 60)) / 10 + 48);
                    writeColon2[4] = Convert.ToByte(tempo_2 % 60 % 10 + 48);
                    fa.Write(writeColon2, 0, 6);

                    // Completed is bit 64 of posi_2, written as 'X' (88) or a space (32) in aa's
                    // middle byte.
                    if ((posi_2 & 64) == 64)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);

                    // writeColon3 is a template for "ddd.ddA,". The five charge digits at 55-59
                    // are split around a point, the same hundredths as in GetDataTable_ENDBA, so
                    // "01234" becomes "012.34A,".
                    byte[] writeColon3 = new byte[] { 0x00, 0x00, 0x00, 0x2e, 0x00, 0x00, 0x41, 0x2c };
                    textBox1.Text.CopyTo(55 + w * 99, stringche1, 0, 5);
                    int i_tem = (stringche1[0] & 15) * 10000 + (stringche1[1] & 15) * 1000 + (stringche1[2] & 15) * 100 + (stringche1[3] & 15) * 10 + (stringche1[4] & 15);
                    writeColon3[0] = Convert.ToByte(i_tem / 10000 + 48);
                    writeColon3[1] = Convert.ToByte((i_tem / 1000) % 10 + 48);
                    writeColon3[2] = Convert.ToByte((i_tem / 100) % 10 + 48);
                    writeColon3[4] = Convert.ToByte((i_tem / 10) % 10 + 48);
                    writeColon3[5] = Convert.ToByte((i_tem % 10) + 48);
                    fa.Write(writeColon3, 0, 8);

                    // Next comes one cell per flag bit of posi_2, in the order 4, 8, 16, 2, 1 and
                    // 128.
                    if ((posi_2 & 4) == 4)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);


                    if ((posi_2 & 8) == 8)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);

                    if ((posi_2 & 16) == 16)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);

                    if ((posi_2 & 2) == 2)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);

                    if ((posi_2 & 1) == 1)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);

                    if ((posi_2 & 128) == 128)
                    {
                        aa[1] = 88;
                    }
                    else
                    {
                        aa[1] = 32;
                    }
                    fa.Write(aa, 0, 4);

                    // The three characters at 101-103 (ENDBA Temper) are turned into digit values
                    // with & 15 and written back as digits. They overwrite aa's first three bytes,
                    // and the comma stays.
                    textBox1.Text.CopyTo(101 + w * 99, stringche1, 0, 3);
                    int tempo_visu = (stringche1[0] & 15) * 100 + (stringche1[1] & 15) * 10 + (stringche1[2] & 15);
                    aa[0] = Convert.ToByte(tempo_visu / 100 + 48);
                    aa[1] = Convert.ToByte((tempo_visu / 10) % 10 + 48);
                    aa[2] = Convert.ToByte(tempo_visu % 10 + 48);
                    fa.Write(aa, 0, 4);

                    // Last come the mains-disconnect hour (64-65), a ':', the minutes plus one
                    // character (61-63), and the date plus one character (67-75), then CR LF.
                    fa.Write(tempStrings, 64 + w * 99, 2);
                    byte[] writeColon4 = new byte[] { 0x3a };
                    fa.Write(writeColon4, 0, 1);
                    fa.Write(tempStrings, 61 + w * 99, 3);
                    fa.Write(tempStrings, 67 + w * 99, 9);
                    fa.WriteByte(0X0D);
                    fa.WriteByte(0X0A);
                }
                fa.Close();
            }
        }


        /// <summary>
        /// Runs every 50 ms while a download is pending; the designer sets that interval.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)        // TIMEOUT TIMER
        {
            // The bar only shows activity. It climbs by one per tick up to its default Maximum of
            // 100 and then wraps to 0, about every five seconds.
            if (progressBar1.Value >= 100)
            {
                progressBar1.Value = 0;
            }
            else
            {
                progressBar1.Value += 1;
            }
            // lb_timeout counts ticks since the last chunk and is reset by the serial handlers.
            // 201 ticks, about ten seconds without data, end the wait.
            lb_timeout = lb_timeout + 1;
            if (lb_timeout > 200)
            {
                // The timer is stopped first, so the message does not repeat on the next tick. The
                // text received so far stays in the box.
                timer1.Enabled = false;
                progressBar1.Value = 0;
                lb_timeout = 0;
                label2.Visible = false;
                progressBar1.Visible = false;
                System.Windows.Forms.MessageBox.Show("Serial Port Problem", "Download Failed", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }
        private void panel3_Paint(object sender, PaintEventArgs e)
        {

        }

        private void panel4_Paint(object sender, PaintEventArgs e)
        {

        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// Sends the TIME request, and the reply lands in the emptied box through SetText. Unlike
        /// the other command buttons, this one is enabled from the start, so with the port closed
        /// Write throws InvalidOperationException.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            textBox1.Clear();
            serialPort1.Write("TIME\r\n");
        }

        private void button6_Click(object sender, EventArgs e)
        {

        }
    }
}
