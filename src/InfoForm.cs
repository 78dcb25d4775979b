/*
 * Shows an information box for the running program. The constructor keeps the owning MainForm, and
 * the Load handler reads its DeviceName and FileVersion into labels. The same handler then centres
 * each label, group, logo and button horizontally. Layout is suspended around the repositioning,
 * so each container arranges its children once, when ResumeLayout(true) runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelvoRix
{
    public partial class InfoForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Owning form. It is read only in InfoForm_Load, so if it is null, opening the form throws
        /// there.
        /// </summary>
        private MainForm MainForm;

        public InfoForm(MainForm mainForm)
        {
            this.MainForm = mainForm;

            InitializeComponent();
        }

        private void InfoForm_Load(object sender, EventArgs e)
        {

            this.SuspendLayout();

            LabelDescription.Text = "Software di aggiornamento firmware";
            LabelDevice.Text = this.MainForm.DeviceName;
            LabelFrom.Text = "Realizzato da:";

            GroupVersion.SuspendLayout();
            // The label text is centred vertically using the font size cast to int as its height.
            // For example, with a client height of 35 and an 8.25 font, (35 - 8) / 2 = 13.
            LabelVersionL.Top = (GroupVersion.ClientSize.Height - (int)LabelVersionL.Font.Size) / 2;
            LabelVersion.Top = (GroupVersion.ClientSize.Height - (int)LabelVersion.Font.Size) / 2;
            // Puts the value directly after the caption. The caption is AutoSize, so its Width
            // already matches its text.
            LabelVersion.Left = LabelVersionL.Left + LabelVersionL.Width;
            GroupVersion.ResumeLayout(true);

            GroupInfoCompany.SuspendLayout();
            // Centring uses (container width - control width) / 2 with integer division. For
            // example, a 260-wide label in a 280-wide area gets Left = 10.
            LabelCompany.Left = (GroupInfoCompany.ClientSize.Width - LabelCompany.Width) / 2;
            LabelAddress.Left = (GroupInfoCompany.ClientSize.Width - LabelAddress.Width) / 2;
            LabelTelephone.Left = (GroupInfoCompany.ClientSize.Width - LabelTelephone.Width) / 2;
            LabelAssistance.Left = (GroupInfoCompany.ClientSize.Width - LabelAssistance.Width) / 2;
            LabelWeb.Left = (GroupInfoCompany.ClientSize.Width - LabelWeb.Width) / 2;
            LabelEmail.Left = (GroupInfoCompany.ClientSize.Width - LabelEmail.Width) / 2;
            GroupInfoCompany.ResumeLayout(true);            

            // These controls are centred against the form's own client width rather than inside a
            // group.
            GroupVersion.Left = (ClientSize.Width - GroupVersion.Width) / 2;
            LabelDescription.Left = (ClientSize.Width - LabelDescription.Width) / 2;
            LabelDevice.Left = (ClientSize.Width - LabelDevice.Width) / 2;
            LabelFrom.Left = (ClientSize.Width - LabelFrom.Width) / 2;
            LabelVersionL.Text = "Versione software: ";
            LabelVersion.Text = this.MainForm.FileVersion;
            
            // Zoom scales the image to fit the box while keeping its aspect ratio.
            PictureLogo.SizeMode = PictureBoxSizeMode.Zoom;
            PictureLogo.Image = Properties.Resources.LogoDalvidor;
            PictureLogo.Left = (ClientSize.Width - PictureLogo.Width) / 2;

            ButtonOk.Left = (ClientSize.Width - ButtonOk.Width) / 2;
            GroupInfoCompany.Left = (ClientSize.Width - GroupInfoCompany.Width) / 2;

            this.ResumeLayout(true);
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
