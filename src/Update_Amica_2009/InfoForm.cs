/*
 * An information dialog that shows the device name and program version, both read from the
 * MainForm passed to the constructor, along with contact labels and a logo image. The constructor
 * stores that form before InitializeComponent, and the Load handler only reads it later, so it
 * must not be null. On load the handler sets texts and then moves each control so it is centered
 * horizontally in its container. The version pair is also centered vertically inside its group
 * box. Ok simply closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelneRel
{
    public partial class InfoForm : Form
    {
        MainForm MainForm;

        public InfoForm(MainForm mainForm)
        {
            MainForm = mainForm;

            InitializeComponent();
        }

        private void InfoForm_Load(object sender, EventArgs e)
        {
            SuspendLayout();

            LabelDescription.Text = "Software di aggiornamento firmware";
            LabelDevice.Text = MainForm.DeviceName;
            LabelFrom.Text = "Realizzato da:";

            GroupVersion.SuspendLayout();

            // Vertical centering uses the font size in points as a rough text height; with a
            // client height of 35 and 8.25F truncated to 8, Top is (35 - 8) / 2 = 13.
            LabelVersionL.Top = (GroupVersion.ClientSize.Height - (int)LabelVersionL.Font.Size) / 2;
            LabelVersion.Top = (GroupVersion.ClientSize.Height - (int)LabelVersion.Font.Size) / 2;
            // The version value is placed directly after the AutoSize caption label, so its
            // position follows the caption's measured width.
            LabelVersion.Left = LabelVersionL.Left + LabelVersionL.Width;

            GroupVersion.ResumeLayout(true);

            GroupInfoCompany.SuspendLayout();

            // These labels have a fixed width of 260, so centering gives (ClientWidth - 260) / 2;
            // a client width of 280 gives a Left of 10.
            LabelCompany.Left = (GroupInfoCompany.ClientSize.Width - LabelCompany.Width) / 2;
            LabelAddress.Left = (GroupInfoCompany.ClientSize.Width - LabelAddress.Width) / 2;
            LabelTelephone.Left = (GroupInfoCompany.ClientSize.Width - LabelTelephone.Width) / 2;
            LabelAssistance.Left = (GroupInfoCompany.ClientSize.Width - LabelAssistance.Width) / 2;
            LabelWeb.Left = (GroupInfoCompany.ClientSize.Width - LabelWeb.Width) / 2;
            LabelEmail.Left = (GroupInfoCompany.ClientSize.Width - LabelEmail.Width) / 2;
            
            GroupInfoCompany.ResumeLayout(true);

            // Centered against the form's 324-pixel client width; GroupVersion, 280 wide, lands at
            // (324 - 280) / 2 = 22.
            GroupVersion.Left = (ClientSize.Width - GroupVersion.Width) / 2;
            LabelDescription.Left = (ClientSize.Width - LabelDescription.Width) / 2;
            LabelDevice.Left = (ClientSize.Width - LabelDevice.Width) / 2;
            LabelFrom.Left = (ClientSize.Width - LabelFrom.Width) / 2;

            LabelVersionL.Text = "Versione software: ";
            LabelVersion.Text = MainForm.FileVersion;

            Bitmap bmp = global::MelneRel.Properties.Resources.LogoDalvidor;
            // The pixel at (2, 2) is taken as the background color, and every pixel of that color
            // becomes transparent.
            Color bgColor = bmp.GetPixel(2, 2);

            bmp.MakeTransparent(bgColor);
            // The box is resized to the bitmap before centering, so the centering uses the image's
            // real width.
            PictureLogo.Size = bmp.Size;
            PictureLogo.Image = bmp;

            PictureLogo.Left = (ClientSize.Width - PictureLogo.Width) / 2;
            ButtonOk.Left = (ClientSize.Width - ButtonOk.Width) / 2;
            GroupInfoCompany.Left = (ClientSize.Width - GroupInfoCompany.Width) / 2;
 
            ResumeLayout(true);
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
