/*
 * Entry point: turns on visual styles and the default text rendering, then runs Form1 until that
 * window closes.
 */
using System;
using System.Windows.Forms;

namespace Data_Collection
{
    static class Program
    {
        /// <summary>
        /// Punto di ingresso principale dell'applicazione.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
