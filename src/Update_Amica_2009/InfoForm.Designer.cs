namespace MelneRel
{
    partial class InfoForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoForm));
            this.LabelDescription = new System.Windows.Forms.Label();
            this.GroupVersion = new System.Windows.Forms.GroupBox();
            this.LabelVersion = new System.Windows.Forms.Label();
            this.LabelVersionL = new System.Windows.Forms.Label();
            this.LabelFrom = new System.Windows.Forms.Label();
            this.PictureLogo = new System.Windows.Forms.PictureBox();
            this.LabelCompany = new System.Windows.Forms.Label();
            this.LabelAddress = new System.Windows.Forms.Label();
            this.LabelTelephone = new System.Windows.Forms.Label();
            this.LabelAssistance = new System.Windows.Forms.Label();
            this.LabelWeb = new System.Windows.Forms.Label();
            this.LabelEmail = new System.Windows.Forms.Label();
            this.GroupInfoCompany = new System.Windows.Forms.GroupBox();
            this.ButtonOk = new System.Windows.Forms.Button();
            this.LabelDevice = new System.Windows.Forms.Label();
            this.GroupVersion.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureLogo)).BeginInit();
            this.GroupInfoCompany.SuspendLayout();
            this.SuspendLayout();
            // 
            // LabelDescription
            // 
            this.LabelDescription.AutoSize = true;
            this.LabelDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.LabelDescription.ForeColor = System.Drawing.Color.DarkRed;
            this.LabelDescription.Location = new System.Drawing.Point(27, 15);
            this.LabelDescription.Name = "LabelDescription";
            this.LabelDescription.Size = new System.Drawing.Size(268, 17);
            this.LabelDescription.TabIndex = 0;
            this.LabelDescription.Text = "Software di aggiornamento firmware";
            this.LabelDescription.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GroupVersion
            // 
            this.GroupVersion.Controls.Add(this.LabelVersion);
            this.GroupVersion.Controls.Add(this.LabelVersionL);
            this.GroupVersion.Location = new System.Drawing.Point(17, 67);
            this.GroupVersion.Name = "GroupVersion";
            this.GroupVersion.Size = new System.Drawing.Size(280, 35);
            this.GroupVersion.TabIndex = 2;
            this.GroupVersion.TabStop = false;
            // 
            // LabelVersion
            // 
            this.LabelVersion.AutoSize = true;
            this.LabelVersion.Location = new System.Drawing.Point(10, 100);
            this.LabelVersion.Name = "LabelVersion";
            this.LabelVersion.Size = new System.Drawing.Size(37, 13);
            this.LabelVersion.TabIndex = 0;
            this.LabelVersion.Text = "1. 0. 0";
            this.LabelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelVersionL
            // 
            this.LabelVersionL.AutoSize = true;
            this.LabelVersionL.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.LabelVersionL.Location = new System.Drawing.Point(10, 100);
            this.LabelVersionL.Name = "LabelVersionL";
            this.LabelVersionL.Size = new System.Drawing.Size(116, 13);
            this.LabelVersionL.TabIndex = 1;
            this.LabelVersionL.Text = "Versione software: ";
            this.LabelVersionL.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabelFrom
            // 
            this.LabelFrom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.LabelFrom.Location = new System.Drawing.Point(24, 117);
            this.LabelFrom.Name = "LabelFrom";
            this.LabelFrom.Size = new System.Drawing.Size(260, 15);
            this.LabelFrom.TabIndex = 3;
            this.LabelFrom.Text = "Realizzato da:";
            this.LabelFrom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PictureLogo
            // 
            this.PictureLogo.Location = new System.Drawing.Point(33, 141);
            this.PictureLogo.Name = "PictureLogo";
            this.PictureLogo.Size = new System.Drawing.Size(260, 45);
            this.PictureLogo.TabIndex = 4;
            this.PictureLogo.TabStop = false;
            // 
            // LabelCompany
            // 
            this.LabelCompany.Location = new System.Drawing.Point(6, 15);
            this.LabelCompany.Name = "LabelCompany";
            this.LabelCompany.Size = new System.Drawing.Size(260, 17);
            this.LabelCompany.TabIndex = 0;
            this.LabelCompany.Text = "Dalvidor S.r.l.";
            this.LabelCompany.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabelAddress
            // 
            this.LabelAddress.Location = new System.Drawing.Point(10, 32);
            this.LabelAddress.Name = "LabelAddress";
            this.LabelAddress.Size = new System.Drawing.Size(260, 15);
            this.LabelAddress.TabIndex = 1;
            this.LabelAddress.Text = "Via Esempio 1  -  00000 Cittadina (XX)";
            this.LabelAddress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabelTelephone
            // 
            this.LabelTelephone.Location = new System.Drawing.Point(14, 49);
            this.LabelTelephone.Name = "LabelTelephone";
            this.LabelTelephone.Size = new System.Drawing.Size(260, 15);
            this.LabelTelephone.TabIndex = 2;
            this.LabelTelephone.Text = "Tel. +390000000000    Fax +390000000001";
            this.LabelTelephone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabelAssistance
            // 
            this.LabelAssistance.Location = new System.Drawing.Point(10, 66);
            this.LabelAssistance.Name = "LabelAssistance";
            this.LabelAssistance.Size = new System.Drawing.Size(260, 15);
            this.LabelAssistance.TabIndex = 3;
            this.LabelAssistance.Text = "Assistenza tecnica: +390000000002";
            this.LabelAssistance.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabelWeb
            // 
            this.LabelWeb.Location = new System.Drawing.Point(6, 83);
            this.LabelWeb.Name = "LabelWeb";
            this.LabelWeb.Size = new System.Drawing.Size(260, 15);
            this.LabelWeb.TabIndex = 4;
            this.LabelWeb.Text = "http://www.dalvidor.example";
            this.LabelWeb.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabelEmail
            // 
            this.LabelEmail.Location = new System.Drawing.Point(10, 100);
            this.LabelEmail.Name = "LabelEmail";
            this.LabelEmail.Size = new System.Drawing.Size(260, 15);
            this.LabelEmail.TabIndex = 5;
            this.LabelEmail.Text = "mailto: info@dalvidor.example";
            this.LabelEmail.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GroupInfoCompany
            // 
            this.GroupInfoCompany.Controls.Add(this.LabelCompany);
            this.GroupInfoCompany.Controls.Add(this.LabelAddress);
            this.GroupInfoCompany.Controls.Add(this.LabelTelephone);
            this.GroupInfoCompany.Controls.Add(this.LabelAssistance);
            this.GroupInfoCompany.Controls.Add(this.LabelWeb);
            this.GroupInfoCompany.Controls.Add(this.LabelEmail);
            this.GroupInfoCompany.Location = new System.Drawing.Point(27, 207);
            this.GroupInfoCompany.Name = "GroupInfoCompany";
            this.GroupInfoCompany.Size = new System.Drawing.Size(280, 130);
            this.GroupInfoCompany.TabIndex = 5;
            this.GroupInfoCompany.TabStop = false;
            // 
            // ButtonOk
            // 
            this.ButtonOk.Location = new System.Drawing.Point(124, 361);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(80, 25);
            this.ButtonOk.TabIndex = 0;
            this.ButtonOk.Text = "Ok";
            this.ButtonOk.UseVisualStyleBackColor = true;
            this.ButtonOk.Click += new System.EventHandler(this.ButtonOk_Click);
            // 
            // LabelDevice
            // 
            this.LabelDevice.AutoSize = true;
            this.LabelDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.LabelDevice.ForeColor = System.Drawing.Color.DarkRed;
            this.LabelDevice.Location = new System.Drawing.Point(86, 36);
            this.LabelDevice.Name = "LabelDevice";
            this.LabelDevice.Size = new System.Drawing.Size(131, 17);
            this.LabelDevice.TabIndex = 6;
            this.LabelDevice.Text = "Nome dispositivo";
            this.LabelDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InfoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(324, 398);
            this.Controls.Add(this.LabelDevice);
            this.Controls.Add(this.LabelDescription);
            this.Controls.Add(this.GroupVersion);
            this.Controls.Add(this.LabelFrom);
            this.Controls.Add(this.PictureLogo);
            this.Controls.Add(this.GroupInfoCompany);
            this.Controls.Add(this.ButtonOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Info";
            this.Load += new System.EventHandler(this.InfoForm_Load);
            this.GroupVersion.ResumeLayout(false);
            this.GroupVersion.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.PictureLogo)).EndInit();
            this.GroupInfoCompany.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button ButtonOk;
        private System.Windows.Forms.Label LabelDescription;
        private System.Windows.Forms.GroupBox GroupVersion;
        private System.Windows.Forms.Label LabelVersionL;
        private System.Windows.Forms.Label LabelVersion;
        private System.Windows.Forms.Label LabelFrom;
        private System.Windows.Forms.PictureBox PictureLogo;
        private System.Windows.Forms.Label LabelCompany;
        private System.Windows.Forms.Label LabelAddress;
        private System.Windows.Forms.Label LabelTelephone;
        private System.Windows.Forms.Label LabelAssistance;
        private System.Windows.Forms.Label LabelWeb;
        private System.Windows.Forms.Label LabelEmail;
        private System.Windows.Forms.GroupBox GroupInfoCompany;
        private System.Windows.Forms.Label LabelDevice;
    }
}
