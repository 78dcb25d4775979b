/*
 * Entry point: it turns on visual styles and selects GDI+ text rendering before any window exists.
 * It then runs MainForm's message loop on an STA thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace MelvoRix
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
            Application.Run(new MainForm());
        }
    }
}
