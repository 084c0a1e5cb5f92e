namespace MelneRel
{
    partial class MessageForm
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
            this.PictureProg = new System.Windows.Forms.PictureBox();
            this.LabelMessage = new System.Windows.Forms.Label();
            this.ButtonOk = new System.Windows.Forms.Button();
            this.ButtonAnnulla = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PictureProg)).BeginInit();
            this.SuspendLayout();
            // 
            // PictureProg
            // 
            this.PictureProg.Location = new System.Drawing.Point(12, 12);
            this.PictureProg.Name = "PictureProg";
            this.PictureProg.Size = new System.Drawing.Size(160, 120);
            this.PictureProg.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureProg.TabIndex = 0;
            this.PictureProg.TabStop = false;
            // 
            // LabelMessage
            // 
            this.LabelMessage.Location = new System.Drawing.Point(184, 12);
            this.LabelMessage.Name = "LabelMessage";
            this.LabelMessage.Size = new System.Drawing.Size(220, 120);
            this.LabelMessage.TabIndex = 1;
            this.LabelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ButtonOk
            // 
            this.ButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonOk.Location = new System.Drawing.Point(232, 144);
            this.ButtonOk.Name = "ButtonOk";
            this.ButtonOk.Size = new System.Drawing.Size(80, 25);
            this.ButtonOk.TabIndex = 2;
            this.ButtonOk.Text = "OK";
            this.ButtonOk.UseVisualStyleBackColor = true;
            // 
            // ButtonAnnulla
            // 
            this.ButtonAnnulla.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButtonAnnulla.Location = new System.Drawing.Point(324, 144);
            this.ButtonAnnulla.Name = "ButtonAnnulla";
            this.ButtonAnnulla.Size = new System.Drawing.Size(80, 25);
            this.ButtonAnnulla.TabIndex = 3;
            this.ButtonAnnulla.Text = "Annulla";
            this.ButtonAnnulla.UseVisualStyleBackColor = true;
            // 
            // MessageForm
            // 
            this.AcceptButton = this.ButtonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.ButtonAnnulla;
            this.ClientSize = new System.Drawing.Size(416, 181);
            this.Controls.Add(this.PictureProg);
            this.Controls.Add(this.LabelMessage);
            this.Controls.Add(this.ButtonOk);
            this.Controls.Add(this.ButtonAnnulla);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MessageForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Aggiornamento firmware";
            ((System.ComponentModel.ISupportInitialize)(this.PictureProg)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox PictureProg;
        private System.Windows.Forms.Label LabelMessage;
        private System.Windows.Forms.Button ButtonOk;
        private System.Windows.Forms.Button ButtonAnnulla;
    }
}
