/*
 * Checks MainForm outside of programming: the title, the port list and the checksum shown at
 * start, the saving and restoring of the chosen port in the registry, the Esci, Aiuto and Info
 * menu items, and Programmer's test file and checksum. Each test opens the form through Ui.Start,
 * which first stores the board's port in the registry. Most tests also start a Board so that the
 * port is listed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace MelvoRix.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// Reads the port value that MainForm keeps in the current user's registry.
        /// </summary>
        static string SavedPort()
        {
            using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Dalvidor\Upgrade"))
                return (string)key.GetValue("ComPort");
        }

        [Fact]
        public void StartShowsTitlePortsTheSavedPortAndTheChecksum()
        {
            using (new Board())
            using (var form = Ui.Start())
            {
                Assert.Equal("Aggiornamento firmware Tastiera TK-100 vers. 1.0", form.Text);
                var ports = Ui.Get<ComboBox>(form, "ComboBoxPort");
                Assert.Contains(Board.Port, ports.Items.Cast<string>());
                Assert.Equal(Board.Port, ports.SelectedItem);
                Assert.Equal(Board.Port, form.SerialPort.PortName);
                // The expected checksum is the plain sum of every byte in the resource file, taken
                // mod 65535 and shown as four uppercase hex digits.
                int sum = File.ReadAllBytes(Path.Combine(Board.Root, "src", "Resources", "Program.hex")).Sum(b => b);
                Assert.Equal(string.Format("Checksum: {0:X4}", sum % 65535), Ui.Get<ToolStripStatusLabel>(form, "StatusLabelChecksum").Text);
            }
        }

        [Fact]
        public void ChoosingAnotherPortSetsAndSavesIt()
        {
            using (new Board())
            {
                string other;
                using (var form = Ui.Start())
                {
                    var ports = Ui.Get<ComboBox>(form, "ComboBoxPort");
                    // Needs at least one listed port besides the board's, or First throws.
                    other = ports.Items.Cast<string>().First(p => p != Board.Port);
                    ports.SelectedItem = other;
                    Assert.Equal(other, form.SerialPort.PortName);
                    // Selecting a port must both reconfigure the serial port and save the choice
                    // at once, not only on exit.
                    Assert.Equal(other, SavedPort());
                }
                // The second form is built directly rather than through Ui.Start, which would
                // overwrite the saved port with the board's.
                using (var form = new MainForm())
                {
                    form.Show();
                    Assert.Equal(other, Ui.Get<ComboBox>(form, "ComboBoxPort").SelectedItem);
                }
            }
        }

        [Fact]
        public void EsciClosesTheWindowAndSavesThePort()
        {
            using (new Board())
            {
                var form = Ui.Start();
                // The registry is overwritten after start-up, so the later check can show only
                // that Esci wrote the current port back.
                using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Dalvidor\Upgrade"))
                    key.SetValue("ComPort", "altro");
                Ui.Get<ToolStripMenuItem>(form, "MnuExit").PerformClick();
                // The form is not in a using block; IsDisposed proves that the menu click itself
                // closed it.
                Assert.True(form.IsDisposed);
                Assert.Equal(Board.Port, SavedPort());
            }
        }

        [Fact]
        public void AiutoShowsTheInstructions()
        {
            // No Board is needed here, because no port is opened.
            using (var form = Ui.Start())
            {
                var boxes = Ui.WithDialogs(() => Ui.Get<ToolStripMenuItem>(form, "MnuInstruction").PerformClick());
                Assert.Single(boxes);
                Assert.StartsWith("Istruzioni preliminari per l'aggiornamento firmware|Collegare la scheda", boxes[0]);
            }
        }

        [Fact]
        public void InfoShowsDeviceVersionAndLogoAndOkClosesIt()
        {
            using (var form = Ui.Start())
            {
                string device = null, version = null;
                bool logo = false, closed = false;
                Ui.WithDialogs(() => Ui.Get<ToolStripMenuItem>(form, "MnuInfo").PerformClick(), f =>
                {
                    // The tick handler can see the Info form again before it has closed, and the
                    // device check makes it read the form only once.
                    if (!(f is InfoForm) || device != null)
                        return;
                    device = Ui.Get<Label>(f, "LabelDevice").Text;
                    version = Ui.Get<Label>(f, "LabelVersion").Text;
                    logo = Ui.Get<PictureBox>(f, "PictureLogo").Image != null;
                    bool closing = false;
                    // FormClosing is hooked before Ok is clicked and read right after, so the
                    // result shows that Ok closes the form and not the WithDialogs timer.
                    f.FormClosing += (s, e) => closing = true;
                    Ui.Get<Button>(f, "ButtonOk").PerformClick();
                    closed = closing;
                });
                Assert.Equal("Tastiera TK-100", device);
                Assert.Equal(typeof(MainForm).Assembly.GetName().Version.ToString(), version);
                Assert.True(logo);
                Assert.True(closed);
            }
        }

        [Fact]
        public void TestProgramFileWritesProvaHexWithTheLinesOfBuffer()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
            var cwd = Directory.GetCurrentDirectory();
            using (var form = Ui.Start())
            {
                // TestProgramFile writes Prova.hex into the current directory, so that directory
                // is switched to a fresh temporary folder and restored in finally even if the call
                // throws.
                Directory.SetCurrentDirectory(dir.FullName);
                try { Ui.Get<Programmer>(form, "programmer").TestProgramFile(); }
                finally { Directory.SetCurrentDirectory(cwd); }
                var expected = File.ReadAllLines(Path.Combine(Board.Root, "src", "Resources", "Program.hex"));
                Assert.Equal(expected, File.ReadAllLines(Path.Combine(dir.FullName, "Prova.hex")));
            }
            dir.Delete(true);
        }

        [Fact]
        public void ChecksumIsTheByteSumModulo65535InUppercaseHex()
        {
            var programmer = new Programmer(null);
            programmer.Buffer = Enumerable.Repeat((byte)0xFF, 257).ToArray();
            // 257 bytes of 0xFF sum to 65535, and 65535 mod 65535 is 0.
            Assert.Equal("0000", programmer.Checksum);
            programmer.Buffer = programmer.Buffer.Concat(new byte[] { 1 }).ToArray();
            // Adding one byte of 1 makes 65536, which leaves a remainder of 1.
            Assert.Equal("0001", programmer.Checksum);
            programmer.Buffer = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xC6 };
            // Eleven 0xFF bytes are 2805; adding 0xC6 (198) gives 3003, which is 0x0BBB.
            Assert.Equal("0BBB", programmer.Checksum);
        }
    }
}
