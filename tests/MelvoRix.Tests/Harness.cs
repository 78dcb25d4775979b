/*
 * Drives the WinForms upgrade tool against a simulated board. Board starts a Python stub on a pty,
 * keeps its output and reads back the memory it dumps to a file. Ui reaches MainForm's private
 * fields by reflection, keeps the message loop running while it waits, and closes dialogs from a
 * timer. A test usually creates Board first, so the port exists when Ui.Start builds the form and
 * lists ports. It then calls Ui.Upgrade and compares Board.Held with ParseHex of the form's
 * images. Tests run one at a time because they share one port path, one registry value and the
 * application's list of open forms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelvoRix.Tests
{
    /// <summary>The board stand-in (stubs/board.py) on a pty linked as Port.</summary>
    public sealed class Board : IDisposable
    {
        public const string Port = "/dev/ttyUSB7";
        public static readonly string Root = FindRoot();
        /// <summary>
        /// GetTempFileName creates the file, so the constructor deletes it and waits for the stub
        /// to write it again.
        /// </summary>
        public readonly string DumpFile = Path.GetTempFileName();
        readonly Process process;
        readonly StringBuilder log = new StringBuilder();

        public Board(string options = "")
        {
            // Deleting the file first makes its reappearance the signal that the stub is up; Pump
            // below waits up to 10 s for it.
            File.Delete(DumpFile);
            // Extra options are appended unchanged to the stub's command line, after the fixed
            // --link and --dump arguments.
            var info = new ProcessStartInfo("python3", string.Format("\"{0}\" --link {1} --dump \"{2}\" {3}",
                Path.Combine(Root, "stubs", "board.py"), Port, DumpFile, options))
            { UseShellExecute = false, RedirectStandardOutput = true };
            process = Process.Start(info);
            // OutputDataReceived runs on a pool thread, so appends and the Log getter both lock
            // the builder.
            process.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            Ui.Pump(() => File.Exists(DumpFile), 10);
        }

        public string Log { get { lock (log) return log.ToString(); } }

        /// <summary>What the board holds: "P123", "E123", "C123" (image addresses) and "M123" (messages).</summary>
        public Dictionary<string, byte> Held()
        {
            // Each dump line "tag hexaddr hexbyte" becomes a key of the tag plus the decimal
            // address; for example "P 1F 0A" gives "P31" -> 10. Lines without exactly three fields
            // are skipped, and a repeated tag and address makes ToDictionary throw.
            return File.ReadAllLines(DumpFile).Select(l => l.Split(' ')).Where(f => f.Length == 3)
                .ToDictionary(f => f[0] + int.Parse(f[1], NumberStyles.HexNumber), f => byte.Parse(f[2], NumberStyles.HexNumber));
        }

        public void Dispose()
        {
            // Kill is skipped for a stub that has already exited, and WaitForExit comes before the
            // pty link and dump file are deleted.
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
            File.Delete(Port);
            File.Delete(DumpFile);
        }

        /// <summary>
        /// Walks up from the test binaries' folder to the first directory holding stubs/board.py;
        /// the stub, the firmware resources and the source tree are all found from there. Past the
        /// file-system root, Parent is null and the loop throws.
        /// </summary>
        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "board.py")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }

    static class Ui
    {
        public static T Get<T>(object o, string name)
        {
            // Reads a private instance field of o's runtime type; a misspelt name makes GetField
            // return null, and the call then throws.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Waits on the UI thread: DoEvents lets form events and WinForms timer ticks run between
        /// checks, and the assert fails the test once seconds have passed without until() becoming
        /// true.
        /// </summary>
        public static void Pump(Func<bool> until, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!until())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>MainForm as Program.Main creates it, shown, with the board's port saved as ComPort.</summary>
        public static MainForm Start()
        {
            // The port is written to the registry before the form is built, so MainForm's start-up
            // reads it as the saved choice.
            using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Dalvidor\Upgrade"))
                key.SetValue("ComPort", Board.Port);
            var form = new MainForm();
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Runs action while a timer hands each dialog that opens (message box or Info) to onDialog,
        /// then closes it; returns the message boxes' "caption|text".
        /// </summary>
        public static List<string> WithDialogs(Action action, Action<Form> onDialog = null)
        {
            var seen = new List<string>();
            // A WinForms timer ticks on the UI thread whenever messages are dispatched, inside
            // Pump or DoEvents or inside a modal dialog's own loop. A modal box opened by action
            // is therefore still closed by a tick.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // ToList copies the open forms first, because closing a form during the loop would
                // change Application.OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm)).ToList())
                {
                    // Message boxes are recognised by their form type name, and their text is read
                    // from a private field.
                    if (f.GetType().Name == "MessageBoxForm")
                        seen.Add(f.Text + "|" + Get<string>(f, "msgbox_text"));
                    if (onDialog != null)
                        onDialog(f);
                    // onDialog may already have closed or disposed the form, so Close is called
                    // only on one still visible.
                    if (!f.IsDisposed && f.Visible)
                        f.Close();
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        /// <summary>Chooses the board's port, clicks Aggiorna and waits for the upgrade thread to end.</summary>
        public static List<string> Upgrade(MainForm form)
        {
            // The combo box selection picks the port that Aggiorna will use.
            Get<ComboBox>(form, "ComboBoxPort").SelectedItem = Board.Port;
            return WithDialogs(() =>
            {
                Get<Button>(form, "ButtonUpgrade").PerformClick();
                // The upgrade runs on the form's private thread; the wait of up to 90 s ends when
                // that thread has finished, whether it succeeded or failed.
                Pump(() => !Get<Thread>(form, "tr").IsAlive, 90);
                // One more DoEvents lets messages posted by the thread as it ended be handled
                // before callers check the controls.
                Application.DoEvents();
            });
        }

        /// <summary>
        /// Checks the idle state after an upgrade ends in any way: Aggiorna enabled, Interrompi
        /// disabled, status text empty and the serial port closed.
        /// </summary>
        public static void AssertReset(MainForm form)
        {
            Assert.True(Get<Button>(form, "ButtonUpgrade").Enabled);
            Assert.False(Get<Button>(form, "ButtonCancel").Enabled);
            Assert.Equal("", Get<ToolStripStatusLabel>(form, "StatusLabelDescrizione").Text);
            Assert.False(form.SerialPort.IsOpen);
        }

        /// <summary>An Intel HEX image as address -> byte.</summary>
        public static Dictionary<int, byte> ParseHex(byte[] image)
        {
            var bytes = new Dictionary<int, byte>();
            int upper = 0;
            // Each record's hex digits after ':' become bytes: count, address high, address low,
            // type, data, checksum. For ":020000040004F6" that is 02 00 00 04 00 04 F6, which sets
            // upper to 0x40000.
            foreach (var line in Encoding.ASCII.GetString(image).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var b = Enumerable.Range(0, (line.Length - 1) / 2).Select(i => Convert.ToByte(line.Substring(1 + 2 * i, 2), 16)).ToArray();
                // Type 4 supplies the upper 16 address bits and type 0 carries data; any other
                // type, including the end record, is ignored, and so is each record's checksum
                // byte.
                if (b[3] == 4)
                    upper = (b[4] << 24) | (b[5] << 16);
                else if (b[3] == 0)
                    for (int i = 0; i < b[0]; i++)
                        bytes[upper + (b[1] << 8) + b[2] + i] = b[4 + i];
            }
            return bytes;
        }
    }
}
