/*
 * Windows Forms front end that upgrades device firmware over a serial port. On load it lists the
 * PC's serial ports, restores the last used port from the current user's registry, and builds a
 * Programmer from embedded resource buffers, boot codes and a baud rate. The Aggiorna button runs
 * Programmer.FullUpgrade on a separate thread, and the OnProgramming event brings the outcome back
 * to the UI thread for a message and a reset. While that thread is alive, menus, port changes and
 * closing are blocked. Public methods and the SerialPort property give other code access to the
 * status label, progress bar and port.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;
using System.Reflection;
using Microsoft.Win32;

namespace MelvoRix
{
	public partial class MainForm : Form {

    
    public string DeviceName;
    Programmer programmer;
    /// <summary>
    /// Upgrade thread; null until the first upgrade, and each handler checks IsAlive to refuse
    /// actions while an upgrade runs.
    /// </summary>
    private Thread tr;
    
    #region "WINDOWS FORM"

    public MainForm() {

      InitializeComponent();
    }

    private void MnuHelp_Click(object sender, EventArgs e) {

      if (tr != null && tr.IsAlive) {
        return;
      }
      ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;

      if (mnuItem == MnuInstruction) {

        string info = "Collegare la scheda da aggiornare (spenta) al PC tramite il cavo seriale di programmazione.\n";
        info += "Cliccare sul pulsante Aggiorna e seguire le istruzioni a video.\n\n";

        MessageBox.Show(info, "Istruzioni preliminari per l'aggiornamento firmware");

      } else if (mnuItem == MnuInfo) {

        InfoForm infoForm = new InfoForm(this);
        infoForm.ShowDialog();
      }
    }

    /// <summary>
    /// The order matters: ports fill the combo box first, so the registry value can be matched
    /// against them, and the port name is set before the Programmer is built.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e) {

      // Va messo qui, perchè con la versione .net 4.0 e successivo, mettendolo nell'InitializeComponent
      // veniva eliminata la visualizzazione dei sottoMenu del menuStrip.
      ProfessionalColorTable table = new ProfessionalColorTable();
      table.UseSystemColors = true;
      MnuMain.Renderer = new ToolStripProfessionalRenderer(table);

      DeviceName = Properties.Resources.Nome;
      string swVersion = Properties.Resources.Versione;
      Text = String.Format("Aggiornamento firmware {0} vers. {1}", DeviceName, swVersion);

      //.. verifico la disponibilità di una porta seriale
      string[] portNames = SerialPort.GetPortNames();
      if (portNames.Length == 0) {
        // Show makes the form visible behind the message box; Close only requests closing, so the
        // rest of this method still runs, and COM1 is added so that Items[0] below exists.
        Show();
        string info = "Non vi sono porte seriali disponibili sul PC per eseguire l'aggiornamento firmware. ";
        info += "Installare una porta seriale prima di eseguire il programma.\n";
        info += "Il programma verrà chiuso automaticamente.";
        MessageBox.Show(info, "Attenzione");
        ComboBoxPort.Items.Add("COM1");
        ComboBoxPort.SelectedIndex = 0;
        Close();

      }
      else {
        for (int k = 0; k < portNames.Length; k++) {
          ComboBoxPort.Items.Add(portNames[k]);
        }
      }

      //.. determino l'indice della combobox di scelta porta
      string appDir = @"Software\Dalvidor\Upgrade";
      // Opened writable because SetValue is called on it; a missing key is created so GetValue and
      // SetValue below have a key.
      RegistryKey key = Registry.CurrentUser.OpenSubKey(appDir, true);

      if (key == null) {
        key = Registry.CurrentUser.CreateSubKey(appDir);
      }

      string name = "ComPort";
      string Value = (string)key.GetValue(name);
      if (Value == null) {
        // With no saved value, the first item is saved; the combo box is sorted, so with COM3 and
        // COM1 listed this is COM1.
        Value = (string)ComboBoxPort.Items[0];
        key.SetValue(name, Value);
      }

      bool found = false;
      // A saved port no longer present, for example COM4 when only COM1 and COM3 exist, leaves
      // found false and falls back to Items[0].
      for (int k = 0; k < ComboBoxPort.Items.Count; k++) {
        if (Value.Equals(ComboBoxPort.Items[k])) {
          found = true;
        }
      }

      // se COM1 non è disponibile seleziono la prima della lista
      if (!found) {
        Value = (string)ComboBoxPort.Items[0];
        key.SetValue(name, Value);
      }
      ComboBoxPort.SelectedItem = Value;

      //.. assegno la porta di comunicazione seriale
      serialPort.PortName = Value;
      key.Close();

      ButtonCancel.Enabled = false;
      programmer = new Programmer(this);
      programmer.OnProgramming += new ProgEventHandler(programmer_OnProgramming);
      programmer.Buffer = Properties.Resources.Program;
      programmer.Buffer1 = Properties.Resources.Program1;
      programmer.Buffer2 = Properties.Resources.Program2;
      programmer.Buffer3 = Properties.Resources.Program3;
      programmer.BufferDisplay = Properties.Resources.Message;
      // Int32.Parse throws FormatException if the Baudrate resource is not an integer string.
      programmer.BaudRate = Int32.Parse(Properties.Resources.Baudrate);

      string bootCode = Properties.Resources.CodiceBoot;
      char[] s = bootCode.ToCharArray();
      // Default boot code, kept unless the resource string has exactly four characters
      // (sizeof(int) is 4). Each character becomes its digit value by subtracting '0' (0x30), so
      // "1234" gives {1,2,3,4}.
      byte[] data = new byte[4] { 1, 8, 0, 0 };
      if (bootCode.Length == sizeof(int)) {
        for (int k = 0; k < 4; k++) {
          data[k] = (byte)(s[k] - 0x30);
        }
      }
      programmer.BootCode = data;

      bootCode = Properties.Resources.CodiceBoot1;
      s = bootCode.ToCharArray();
      // A new array is allocated each time, so BootCode, BootCode1, BootCode2 and BootCode3 never
      // share one buffer.
      data = new byte[4] { 1, 8, 0, 0 };
      if (bootCode.Length == sizeof(int)) {
        for (int k = 0; k < 4; k++) {
          data[k] = (byte)(s[k] - 0x30);
        }
      }
      programmer.BootCode1 = data;

      bootCode = Properties.Resources.CodiceBoot2;
      s = bootCode.ToCharArray();
      data = new byte[4] { 1, 8, 0, 0 };
      if (bootCode.Length == sizeof(int)) {
        for (int k = 0; k < 4; k++) {
          data[k] = (byte)(s[k] - 0x30);
        }
      }
      programmer.BootCode2 = data;

      bootCode = Properties.Resources.CodiceBoot3;
      s = bootCode.ToCharArray();
      data = new byte[4] { 1, 8, 0, 0 };
      if (bootCode.Length == sizeof(int)) {
        for (int k = 0; k < 4; k++) {
          data[k] = (byte)(s[k] - 0x30);
        }
      }
      programmer.BootCode3 = data;

      StatusLabelChecksum.Text = String.Format("Checksum: {0}", programmer.Checksum);
    }

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {

      // Closing is cancelled while the upgrade thread runs, so the form stays open until it ends.
      if (tr != null && tr.IsAlive) {
        e.Cancel = true;
        return;
      }

      // salvataggio ComPort default
      string appDir = @"Software\Dalvidor\Upgrade";
      RegistryKey key = Registry.CurrentUser.OpenSubKey(appDir, true);
      // Unlike MainForm_Load, a missing key is not created here, so the port is not saved in that
      // case.
      if (key == null) {
        return;
      }
      string name = "ComPort";
      string Value = (string)ComboBoxPort.SelectedItem;
      key.SetValue(name, Value);
      key.Close();

    }

    private void MnuOption_Click(object sender, EventArgs e) {

      if (tr != null && tr.IsAlive) {
        return;
      }
      ToolStripMenuItem mnuItem = (ToolStripMenuItem)sender;
      if (mnuItem == MnuExit) {
        Close();
      }
    }

    private void ComboBoxPort_SelectedIndexChanged(object sender, EventArgs e) {

      if (tr != null && tr.IsAlive) {
        // Puts the selection back to the port in use, so the port cannot change mid-upgrade; the
        // nested event sees the same item and stops.
        ComboBoxPort.SelectedItem = serialPort.PortName;
        return;
      }

      string value = (string)ComboBoxPort.SelectedItem;
      serialPort.PortName = value;

      // salvataggio ComPort default
      string appDir = @"Software\Dalvidor\Upgrade";
      // If the key is missing, the port still changes but is not saved.
      RegistryKey key = Registry.CurrentUser.OpenSubKey(appDir, true);
      string name = "ComPort";
      if (key != null) {
        key.SetValue(name, value);
        key.Close();
      }
    }

    #endregion

    public void SetText(string text) {

      StatusLabelDescrizione.Text = text;
    }

    public void AddText(string text) {

      StatusLabelDescrizione.Text += text;
    }

    public void SetValue(int value) {

      ProgressBarStatus.Value = value;
    }

    public void SetMaxValue(int value) {

      ProgressBarStatus.Maximum = value;
    }

    public void IncValue() {

      // ProgressBar throws ArgumentOutOfRangeException if Value would pass Maximum (200 from the
      // designer unless SetMaxValue changes it).
      ProgressBarStatus.Value++;
    }

    public void DisableCancel() {

      ButtonCancel.Enabled = false;
      // Switches from the Marquee style set at start back to Blocks, so SetValue and IncValue
      // become visible.
      ProgressBarStatus.Style = ProgressBarStyle.Blocks;
    }

    public SerialPort SerialPort {
      get {
        return serialPort;
      }
    }

    /// <summary>
    /// Puts the controls back in their idle state; each result message calls it after its box is
    /// closed.
    /// </summary>
    private void InitUpgrade() {

      StatusLabelDescrizione.Text = "";
      ButtonUpgrade.Enabled = true;
      ButtonCancel.Enabled = false;
      ProgressBarStatus.Style = ProgressBarStyle.Blocks;
      ProgressBarStatus.Value = 0;
    }

    //-------------------------------------------------------------
    // GESTIONE PULSANTI
    //-------------------------------------------------------------

    #region "GESTIONE PULSANTI"

    private void ButtonUpgrade_Click(object sender, EventArgs e) {

      // Marquee animates without a value until DisableCancel switches to Blocks.
      ProgressBarStatus.Style = ProgressBarStyle.Marquee;
      ProgressBarStatus.Value = 0;
      ButtonUpgrade.Enabled = false;
      StatusLabelDescrizione.Text = "";

      // FullUpgrade runs on its own thread so the form keeps responding and the Interrompi button
      // can abort it.
      tr = new Thread(new ThreadStart(programmer.FullUpgrade));
      tr.Start();
      // Cancel is enabled only after Start, so ButtonCancel_Click always sees a non-null thread.
      ButtonCancel.Enabled = true;
    }

    private void MsgUpgradeOk() {

      MessageBox.Show("Aggiornamento firmware eseguito con successo.");
      InitUpgrade();
    }

    private void MsgUpgradeTimeout() {
      string error = "Errore di timeout. Verificare la connessione del dispositivo al PC.";
      MessageBox.Show(error, "ERRORE DI TIMEOUT", MessageBoxButtons.OK, MessageBoxIcon.Error);
      InitUpgrade();
    }

    private void MsgUpgradeError() {

      MessageBox.Show("Si è verificato un errore durante l'aggiornamento del firmware.", "ERRORE", MessageBoxButtons.OK, MessageBoxIcon.Error);
      InitUpgrade();
    }

    private void MsgUpgradePortError() {
      string info = "Errore apertura porta. La porta seriale è già in uso da un'altra applicazione ";
      info += "oppure non è presente nel sistema.";
      MessageBox.Show(info, "ERRORE PORTA SERIALE", MessageBoxButtons.OK, MessageBoxIcon.Error);
      InitUpgrade();
    }

    private void programmer_OnProgramming(object sender, ProgEventArgs e) {
      // Invoke runs the chosen method on the form's UI thread and waits for it to finish; any
      // result other than the four named ones only resets the controls.
      if (e.TypeResult == TYPE_RESULT.Ok) {
        Invoke(new DelegateVoidParameter(MsgUpgradeOk));
      }
      else if (e.TypeResult == TYPE_RESULT.PortError) {
        Invoke(new DelegateVoidParameter(MsgUpgradePortError));
      }
      else if (e.TypeResult == TYPE_RESULT.TimeoutError) {
        Invoke(new DelegateVoidParameter(MsgUpgradeTimeout));
      }
      else if (e.TypeResult == TYPE_RESULT.Error) {
        Invoke(new DelegateVoidParameter(MsgUpgradeError));
      }
      else {
        Invoke(new DelegateVoidParameter(InitUpgrade));
      }
    }
    private void ButtonCancel_Click(object sender, EventArgs e) {
      
      if (tr.IsAlive) {
        // Abort raises ThreadAbortException in the upgrade thread; whether the controls are reset
        // then depends on whether Programmer raises OnProgramming.
        tr.Abort();
      }
    }

    #endregion

    #region "PROPERTY"
    public string FileVersion {
      get {
        return Assembly.GetExecutingAssembly().GetName().Version.ToString();
      }
    }

    #endregion

  }
}
