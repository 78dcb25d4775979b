/*
 * Runs whole upgrades through the Aggiorna button against the stub board and checks the outcome.
 * The checks cover the message boxes shown, the order of the status texts, the memory the board
 * ends up holding, the codes the board refuses, and the return of the controls to idle. Failure
 * cases come from stub options, from a port that has vanished, or from a damaged image written
 * into the programmer's buffer. Each test starts the Board before Ui.Start so that the port is
 * listed, then uses Ui.Upgrade, which waits for the worker thread and collects every box as
 * "caption|text".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MelvoRix.Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// The empty part before '|' means the success box has no caption.
        /// </summary>
        const string Success = "|Aggiornamento firmware eseguito con successo.";

        [Theory]
        [InlineData(0)]
        [InlineData(126)]   // with its 3 length bytes: a 128-byte chunk and a last one of 1 byte
        public void AggiornaWritesProgramEepromConfigurationAndMessages(int extraMessage)
        {
            using (var board = new Board())
            using (var form = Ui.Start())
            {
                var programmer = Ui.Get<Programmer>(form, "programmer");
                // Appends a message record: two address bytes (0, 3), then 0, then the length, two
                // zero bytes and data bytes 1 up to the length.
                if (extraMessage > 0)
                    programmer.BufferDisplay = programmer.BufferDisplay.Concat(new byte[] { 0, 3, 0, (byte)extraMessage, 0, 0 })
                        .Concat(Enumerable.Range(1, extraMessage).Select(k => (byte)k)).ToArray();
                var initial = board.Held();
                var status = Ui.Get<ToolStripStatusLabel>(form, "StatusLabelDescrizione");
                var texts = new List<string>();
                // Every status text is recorded, so the order of the upgrade steps can be checked
                // afterwards.
                status.TextChanged += (s, e) => texts.Add(status.Text);

                Assert.Equal(new[] { Success }, Ui.Upgrade(form));
                Ui.AssertReset(form);
                var steps = new[] { "Accendere la scheda", "Lettura Target Device ID", "Aggiornamento firmware",
                    "Verifica nuovo firmware", "Programmazione configurazione", "Programmazione messaggi" };
                // Each step must appear, by its first status text, and the first appearances must
                // come in the listed order.
                var at = steps.Select(step => texts.FindIndex(t => t.StartsWith(step))).ToList();
                Assert.DoesNotContain(-1, at);
                Assert.Equal(at.OrderBy(i => i), at);

                var held = board.Held();
                foreach (var word in Ui.ParseHex(programmer.Buffer))
                {
                    int h = word.Key;
                    // Bytes are assigned to a region by address alone: 0x1F00000 and above is C,
                    // from 0xFFE000 it is E, and below that it is P.
                    string region = h >= 0x1F00000 ? "C" : h >= 0xFFE000 ? "E" : "P";
                    // In P the fourth byte of each aligned group of four is not compared; in E and
                    // C the third and fourth are not.
                    if ((region == "P" && h % 4 == 3) || (region != "P" && h % 4 >= 2))
                        continue;
                    // Row 0's first two instructions stay the board's own.
                    Assert.Equal(region == "P" && h < 8 ? initial["P" + h] : word.Value, held[region + h]);
                }
                var msg = programmer.BufferDisplay;
                for (int k = 0; k < 10; k++)
                    Assert.Equal(msg[k], held["M" + k]);
                int count = 0;
                // Records start at offset 10 and take length + 6 bytes each. For each one, the
                // length byte, the two bytes after it and the data are expected at consecutive M
                // addresses from the little-endian address in the record's first two bytes. The
                // loop stops once fewer than two bytes remain.
                for (int i = 10; i < msg.Length - 1; i += msg[i + 3] + 6, count++)
                    for (int k = 0; k < msg[i + 3] + 3; k++)
                        Assert.Equal(msg[i + 3 + k], held["M" + (msg[i] + (msg[i + 1] << 8) + k)]);
                Assert.Equal(extraMessage > 0 ? 3 : 2, count);
                // The dump must also hold a line that is exactly "L".
                Assert.Contains("L", File.ReadAllLines(board.DumpFile));
            }
        }

        [Fact]
        public void ABoardTakingOnlyCodiceBoot3GetsProgram3()
        {
            using (var board = new Board("--code 2506"))
            using (var form = Ui.Start())
            {
                Assert.Equal(new[] { Success }, Ui.Upgrade(form));
                var programmer = Ui.Get<Programmer>(form, "programmer");
                // With only that code accepted, the byte at P 0x200 must come from Buffer3's
                // image, and it must differ from Buffer's so that the check tells the two apart.
                byte written = board.Held()["P" + 0x200];
                Assert.Equal(Ui.ParseHex(programmer.Buffer3)[0x200], written);
                Assert.NotEqual(Ui.ParseHex(programmer.Buffer)[0x200], written);
            }
        }

        [Fact]
        public void ABoardTakingNoneOfTheFourCodesEndsInErrore()
        {
            using (var board = new Board("--code 9999"))
            using (var form = Ui.Start())
            {
                Assert.Equal(new[] { "ERRORE|Si è verificato un errore durante l'aggiornamento del firmware." }, Ui.Upgrade(form));
                // Each of the four codes must be tried once and refused before the upgrade gives
                // up.
                Assert.Equal(4, board.Log.Split('\n').Count(l => l.Contains("rifiutato")));
                Ui.AssertReset(form);
            }
        }

        [Theory]
        [InlineData(null, "ERRORE PORTA SERIALE")]
        [InlineData("--silent", "ERRORE DI TIMEOUT")]
        [InlineData("--no-init", "ERRORE DI TIMEOUT")]   // after Init's 60 s
        [InlineData("--id 999", "ERRORE")]
        [InlineData("--bad-readback", "ERRORE")]
        public void ErrorsEndInTheirBoxAndResetTheControls(string boardOptions, string caption)
        {
            // Without options: a port listed at start that is gone when Aggiorna opens it.
            var board = boardOptions == null ? null : new Board(boardOptions);
            // An empty regular file at the port path makes the port appear in the list at start;
            // it is deleted once the form exists.
            if (board == null)
                File.WriteAllText(Board.Port, "");
            try
            {
                using (var form = Ui.Start())
                {
                    if (board == null)
                        File.Delete(Board.Port);
                    var boxes = Ui.Upgrade(form);
                    Assert.Single(boxes);
                    Assert.Equal(caption, boxes[0].Split('|')[0]);
                    Ui.AssertReset(form);
                }
            }
            finally
            {
                // Board is disposed by hand because it is null in the no-port case.
                if (board != null)
                    board.Dispose();
            }
        }

        [Fact]
        public void InterrompiStopsTheWaitForTheBoardAndClosingIsRefusedMeanwhile()
        {
            using (new Board("--no-init"))
            using (var form = Ui.Start())
            {
                Ui.Get<ComboBox>(form, "ComboBoxPort").SelectedItem = Board.Port;
                Ui.Get<Button>(form, "ButtonUpgrade").PerformClick();
                var worker = Ui.Get<Thread>(form, "tr");
                // Once the port is open, the worker is blocked waiting on the board, which never
                // answers Init.
                Ui.Pump(() => form.SerialPort.IsOpen, 10);
                // Closing the form while the worker is alive must be refused, and the thread must
                // keep running.
                form.Close();
                Assert.False(form.IsDisposed);
                Assert.True(worker.IsAlive);
                var boxes = Ui.WithDialogs(() =>
                {
                    // Interrompi must end the worker well before Init's own timeout, and it must
                    // show no message box.
                    Ui.Get<Button>(form, "ButtonCancel").PerformClick();
                    Ui.Pump(() => !worker.IsAlive, 10);
                    Application.DoEvents();
                });
                Assert.Empty(boxes);
                Ui.AssertReset(form);
            }
        }

        [Theory]
        [InlineData(":0400000300000000F9")]
        [InlineData(":020000040004F6\r\n:0400000000000000FC")]
        public void AHexFileWithAnUnknownRecordOrAnAddressNoRowHoldsEndsInErroreBeforeAnyWrite(string badRecords)
        {
            using (var board = new Board())
            using (var form = Ui.Start())
            {
                var programmer = Ui.Get<Programmer>(form, "programmer");
                // The bad records are placed just before the end record, so everything else in the
                // image stays valid. The second case sets the upper address to 0x0004 and puts
                // data at 0x40000.
                var image = Encoding.ASCII.GetString(programmer.Buffer).Replace(":00000001FF", badRecords + "\r\n:00000001FF");
                programmer.Buffer = Encoding.ASCII.GetBytes(image);
                Assert.Equal("ERRORE", Ui.Upgrade(form).Single().Split('|')[0]);
                // The image must be rejected during parsing, before the stub logs any WRITE.
                Assert.DoesNotContain("WRITE", board.Log);
            }
        }
    }
}
