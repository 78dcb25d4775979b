namespace MelvoRix
{
	partial class MainForm {

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.MenuStrip MnuMain;
    private System.Windows.Forms.ToolStripMenuItem MnuOption;
    private System.Windows.Forms.ToolStripMenuItem MnuExit;
    private System.Windows.Forms.ToolStripMenuItem MnuHelp;
    private System.Windows.Forms.ToolStripMenuItem MnuInstruction;
    private System.Windows.Forms.ToolStripMenuItem MnuInfo;
    private System.Windows.Forms.StatusStrip StatusStripMain;
    private System.Windows.Forms.ToolStripStatusLabel StatusLabelDescrizione;
    private System.Windows.Forms.ProgressBar ProgressBarStatus;
    private System.Windows.Forms.Button ButtonUpgrade;
    private System.Windows.Forms.Button ButtonCancel;
    private System.Windows.Forms.ComboBox ComboBoxPort;
    private System.Windows.Forms.ToolStripStatusLabel StatusLabelChecksum;
    private System.Windows.Forms.Label label1;
    private System.IO.Ports.SerialPort serialPort;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.MnuMain = new System.Windows.Forms.MenuStrip();
      this.MnuOption = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuExit = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuHelp = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuInstruction = new System.Windows.Forms.ToolStripMenuItem();
      this.MnuInfo = new System.Windows.Forms.ToolStripMenuItem();
      this.StatusStripMain = new System.Windows.Forms.StatusStrip();
      this.StatusLabelDescrizione = new System.Windows.Forms.ToolStripStatusLabel();
      this.StatusLabelChecksum = new System.Windows.Forms.ToolStripStatusLabel();
      this.ProgressBarStatus = new System.Windows.Forms.ProgressBar();
      this.ButtonUpgrade = new System.Windows.Forms.Button();
      this.ButtonCancel = new System.Windows.Forms.Button();
      this.ComboBoxPort = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.serialPort = new System.IO.Ports.SerialPort(this.components);
      this.MnuMain.SuspendLayout();
      this.StatusStripMain.SuspendLayout();
      this.SuspendLayout();
      // 
      // MnuMain
      // 
      this.MnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuOption,
            this.MnuHelp});
      this.MnuMain.Location = new System.Drawing.Point(0, 0);
      this.MnuMain.Name = "MnuMain";
      this.MnuMain.Size = new System.Drawing.Size(469, 24);
      this.MnuMain.TabIndex = 0;
      this.MnuMain.Text = "menuStrip1";
      // 
      // MnuOption
      // 
      this.MnuOption.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuExit});
      this.MnuOption.Name = "MnuOption";
      this.MnuOption.Size = new System.Drawing.Size(54, 20);
      this.MnuOption.Text = "Opzioni";
      // 
      // MnuExit
      // 
      this.MnuExit.Name = "MnuExit";
      this.MnuExit.Size = new System.Drawing.Size(92, 22);
      this.MnuExit.Text = "Esci";
      this.MnuExit.Click += new System.EventHandler(this.MnuOption_Click);
      // 
      // MnuHelp
      // 
      this.MnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MnuInstruction,
            this.MnuInfo});
      this.MnuHelp.Name = "MnuHelp";
      this.MnuHelp.Size = new System.Drawing.Size(24, 20);
      this.MnuHelp.Text = "?";
      // 
      // MnuInstruction
      // 
      this.MnuInstruction.Name = "MnuInstruction";
      this.MnuInstruction.Size = new System.Drawing.Size(152, 22);
      this.MnuInstruction.Text = "Aiuto";
      this.MnuInstruction.Click += new System.EventHandler(this.MnuHelp_Click);
      // 
      // MnuInfo
      // 
      this.MnuInfo.Name = "MnuInfo";
      this.MnuInfo.Size = new System.Drawing.Size(152, 22);
      this.MnuInfo.Text = "Info";
      this.MnuInfo.Click += new System.EventHandler(this.MnuHelp_Click);
      // 
      // StatusStripMain
      // 
      this.StatusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusLabelDescrizione,
            this.StatusLabelChecksum});
      this.StatusStripMain.Location = new System.Drawing.Point(0, 155);
      this.StatusStripMain.Name = "StatusStripMain";
      this.StatusStripMain.Size = new System.Drawing.Size(469, 26);
      this.StatusStripMain.TabIndex = 1;
      this.StatusStripMain.Text = "statusStrip1";
      // 
      // StatusLabelDescrizione
      // 
      this.StatusLabelDescrizione.AutoSize = false;
      this.StatusLabelDescrizione.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
      this.StatusLabelDescrizione.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
      this.StatusLabelDescrizione.Name = "StatusLabelDescrizione";
      this.StatusLabelDescrizione.Size = new System.Drawing.Size(359, 21);
      this.StatusLabelDescrizione.Spring = true;
      this.StatusLabelDescrizione.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // StatusLabelChecksum
      // 
      this.StatusLabelChecksum.AutoSize = false;
      this.StatusLabelChecksum.Name = "StatusLabelChecksum";
      this.StatusLabelChecksum.Padding = new System.Windows.Forms.Padding(5);
      this.StatusLabelChecksum.Size = new System.Drawing.Size(95, 21);
      this.StatusLabelChecksum.Text = " Porta COM1";
      this.StatusLabelChecksum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // ProgressBarStatus
      // 
      this.ProgressBarStatus.Location = new System.Drawing.Point(11, 119);
      this.ProgressBarStatus.MarqueeAnimationSpeed = 50;
      this.ProgressBarStatus.Maximum = 200;
      this.ProgressBarStatus.Name = "ProgressBarStatus";
      this.ProgressBarStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.ProgressBarStatus.Size = new System.Drawing.Size(449, 18);
      this.ProgressBarStatus.Step = 1;
      this.ProgressBarStatus.TabIndex = 2;
      // 
      // ButtonUpgrade
      // 
      this.ButtonUpgrade.Location = new System.Drawing.Point(190, 61);
      this.ButtonUpgrade.Name = "ButtonUpgrade";
      this.ButtonUpgrade.Size = new System.Drawing.Size(129, 22);
      this.ButtonUpgrade.TabIndex = 3;
      this.ButtonUpgrade.Text = "Aggiorna";
      this.ButtonUpgrade.UseVisualStyleBackColor = true;
      this.ButtonUpgrade.Click += new System.EventHandler(this.ButtonUpgrade_Click);
      // 
      // ButtonCancel
      // 
      this.ButtonCancel.Location = new System.Drawing.Point(331, 62);
      this.ButtonCancel.Name = "ButtonCancel";
      this.ButtonCancel.Size = new System.Drawing.Size(129, 22);
      this.ButtonCancel.TabIndex = 4;
      this.ButtonCancel.Text = "Interrompi";
      this.ButtonCancel.UseVisualStyleBackColor = true;
      this.ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
      // 
      // ComboBoxPort
      // 
      this.ComboBoxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ComboBoxPort.FormattingEnabled = true;
      this.ComboBoxPort.Location = new System.Drawing.Point(79, 62);
      this.ComboBoxPort.Name = "ComboBoxPort";
      this.ComboBoxPort.Size = new System.Drawing.Size(97, 21);
      this.ComboBoxPort.Sorted = true;
      this.ComboBoxPort.TabIndex = 5;
      this.ComboBoxPort.SelectedIndexChanged += new System.EventHandler(this.ComboBoxPort_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(8, 66);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(65, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "Porta seriale";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // serialPort
      // 
      this.serialPort.BaudRate = 115200;
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(469, 181);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.ComboBoxPort);
      this.Controls.Add(this.ButtonCancel);
      this.Controls.Add(this.ButtonUpgrade);
      this.Controls.Add(this.ProgressBarStatus);
      this.Controls.Add(this.StatusStripMain);
      this.Controls.Add(this.MnuMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MainMenuStrip = this.MnuMain;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MainForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Software Upgrade";
      this.Load += new System.EventHandler(this.MainForm_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
      this.MnuMain.ResumeLayout(false);
      this.MnuMain.PerformLayout();
      this.StatusStripMain.ResumeLayout(false);
      this.StatusStripMain.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
