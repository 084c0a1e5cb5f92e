namespace MelneRel
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.MnuMain = new System.Windows.Forms.MenuStrip();
			this.MnuOption = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuComSetting = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuStopBit = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuStopBit1 = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuStopBit2 = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuPacketLen = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuPacket_16 = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuPacket_32 = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuPacket_64 = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuPacket_128 = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuSep = new System.Windows.Forms.ToolStripSeparator();
			this.MnuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuHelp = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuInstruction = new System.Windows.Forms.ToolStripMenuItem();
			this.MnuInfo = new System.Windows.Forms.ToolStripMenuItem();
			this.StatusStripMain = new System.Windows.Forms.StatusStrip();
			this.StatusLabelDescrizione = new System.Windows.Forms.ToolStripStatusLabel();
			this.StatusLabelChecksum = new System.Windows.Forms.ToolStripStatusLabel();
			this.ProgressBarStatus = new System.Windows.Forms.ProgressBar();
			this.BtnUpgrade = new System.Windows.Forms.Button();
			this.BtnEsci = new System.Windows.Forms.Button();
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
			this.MnuMain.Size = new System.Drawing.Size(493, 24);
			this.MnuMain.TabIndex = 0;
			this.MnuMain.Text = "menuStrip1";
			// 
			// MnuOption
			// 
			this.MnuOption.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuComSetting,
				this.MnuSep,
				this.MnuExit});
			this.MnuOption.Name = "MnuOption";
			this.MnuOption.Size = new System.Drawing.Size(60, 20);
			this.MnuOption.Text = "Opzioni";
			// 
			// MnuComSetting
			// 
			this.MnuComSetting.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuStopBit,
				this.MnuPacketLen});
			this.MnuComSetting.Name = "MnuComSetting";
			this.MnuComSetting.Size = new System.Drawing.Size(133, 22);
			this.MnuComSetting.Text = "Porta COM";
			// 
			// MnuStopBit
			// 
			this.MnuStopBit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuStopBit1,
				this.MnuStopBit2});
			this.MnuStopBit.Name = "MnuStopBit";
			this.MnuStopBit.Size = new System.Drawing.Size(143, 22);
			this.MnuStopBit.Text = "Bit di stop";
			// 
			// MnuStopBit1
			// 
			this.MnuStopBit1.Name = "MnuStopBit1";
			this.MnuStopBit1.Size = new System.Drawing.Size(80, 22);
			this.MnuStopBit1.Text = "1";
			this.MnuStopBit1.Click += new System.EventHandler(this.MnuStopBits_Click);
			// 
			// MnuStopBit2
			// 
			this.MnuStopBit2.Name = "MnuStopBit2";
			this.MnuStopBit2.Size = new System.Drawing.Size(80, 22);
			this.MnuStopBit2.Text = "2";
			this.MnuStopBit2.Click += new System.EventHandler(this.MnuStopBits_Click);
			// 
			// MnuPacketLen
			// 
			this.MnuPacketLen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.MnuPacket_16,
				this.MnuPacket_32,
				this.MnuPacket_64,
				this.MnuPacket_128});
			this.MnuPacketLen.Name = "MnuPacketLen";
			this.MnuPacketLen.Size = new System.Drawing.Size(143, 22);
			this.MnuPacketLen.Text = "Trasmissione";
			// 
			// MnuPacket_16
			// 
			this.MnuPacket_16.Name = "MnuPacket_16";
			this.MnuPacket_16.Size = new System.Drawing.Size(92, 22);
			this.MnuPacket_16.Text = "16";
			this.MnuPacket_16.Click += new System.EventHandler(this.MnuPacket_Click);
			// 
			// MnuPacket_32
			// 
			this.MnuPacket_32.Name = "MnuPacket_32";
			this.MnuPacket_32.Size = new System.Drawing.Size(92, 22);
			this.MnuPacket_32.Text = "32";
			this.MnuPacket_32.Click += new System.EventHandler(this.MnuPacket_Click);
			// 
			// MnuPacket_64
			// 
			this.MnuPacket_64.Name = "MnuPacket_64";
			this.MnuPacket_64.Size = new System.Drawing.Size(92, 22);
			this.MnuPacket_64.Text = "64";
			this.MnuPacket_64.Click += new System.EventHandler(this.MnuPacket_Click);
			// 
			// MnuPacket_128
			// 
			this.MnuPacket_128.Name = "MnuPacket_128";
			this.MnuPacket_128.Size = new System.Drawing.Size(92, 22);
			this.MnuPacket_128.Text = "128";
			this.MnuPacket_128.Click += new System.EventHandler(this.MnuPacket_Click);
			// 
			// MnuSep
			// 
			this.MnuSep.Name = "MnuSep";
			this.MnuSep.Size = new System.Drawing.Size(130, 6);
			// 
			// MnuExit
			// 
			this.MnuExit.Name = "MnuExit";
			this.MnuExit.Size = new System.Drawing.Size(133, 22);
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
			this.MnuInstruction.Size = new System.Drawing.Size(103, 22);
			this.MnuInstruction.Text = "Aiuto";
			this.MnuInstruction.Click += new System.EventHandler(this.MnuHelp_Click);
			// 
			// MnuInfo
			// 
			this.MnuInfo.Name = "MnuInfo";
			this.MnuInfo.Size = new System.Drawing.Size(103, 22);
			this.MnuInfo.Text = "Info";
			this.MnuInfo.Click += new System.EventHandler(this.MnuHelp_Click);
			// 
			// StatusStripMain
			// 
			this.StatusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.StatusLabelDescrizione,
				this.StatusLabelChecksum});
			this.StatusStripMain.Location = new System.Drawing.Point(0, 150);
			this.StatusStripMain.Name = "StatusStripMain";
			this.StatusStripMain.Size = new System.Drawing.Size(493, 26);
			this.StatusStripMain.TabIndex = 1;
			this.StatusStripMain.Text = "statusStrip1";
			// 
			// StatusLabelDescrizione
			// 
			this.StatusLabelDescrizione.AutoSize = false;
			this.StatusLabelDescrizione.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.StatusLabelDescrizione.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.StatusLabelDescrizione.Name = "StatusLabelDescrizione";
			this.StatusLabelDescrizione.Size = new System.Drawing.Size(368, 21);
			this.StatusLabelDescrizione.Spring = true;
			this.StatusLabelDescrizione.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// StatusLabelChecksum
			// 
			this.StatusLabelChecksum.AutoSize = false;
			this.StatusLabelChecksum.Name = "StatusLabelChecksum";
			this.StatusLabelChecksum.Padding = new System.Windows.Forms.Padding(5);
			this.StatusLabelChecksum.Size = new System.Drawing.Size(110, 21);
			this.StatusLabelChecksum.Text = " Porta COM1";
			this.StatusLabelChecksum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ProgressBarStatus
			// 
			this.ProgressBarStatus.Location = new System.Drawing.Point(21, 115);
			this.ProgressBarStatus.MarqueeAnimationSpeed = 50;
			this.ProgressBarStatus.Maximum = 200;
			this.ProgressBarStatus.Name = "ProgressBarStatus";
			this.ProgressBarStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.ProgressBarStatus.Size = new System.Drawing.Size(449, 14);
			this.ProgressBarStatus.Step = 1;
			this.ProgressBarStatus.TabIndex = 2;
			// 
			// BtnUpgrade
			// 
			this.BtnUpgrade.Location = new System.Drawing.Point(201, 61);
			this.BtnUpgrade.Name = "BtnUpgrade";
			this.BtnUpgrade.Size = new System.Drawing.Size(129, 22);
			this.BtnUpgrade.TabIndex = 3;
			this.BtnUpgrade.Text = "Aggiorna";
			this.BtnUpgrade.UseVisualStyleBackColor = true;
			this.BtnUpgrade.Click += new System.EventHandler(this.BtnUpgrade_Click);
			// 
			// BtnEsci
			// 
			this.BtnEsci.Location = new System.Drawing.Point(341, 62);
			this.BtnEsci.Name = "BtnEsci";
			this.BtnEsci.Size = new System.Drawing.Size(129, 22);
			this.BtnEsci.TabIndex = 4;
			this.BtnEsci.Text = "Esci";
			this.BtnEsci.UseVisualStyleBackColor = true;
			this.BtnEsci.Click += new System.EventHandler(this.BtnEsci_Click);
			// 
			// ComboBoxPort
			// 
			this.ComboBoxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ComboBoxPort.FormattingEnabled = true;
			this.ComboBoxPort.Location = new System.Drawing.Point(88, 61);
			this.ComboBoxPort.Name = "ComboBoxPort";
			this.ComboBoxPort.Size = new System.Drawing.Size(97, 21);
			this.ComboBoxPort.Sorted = true;
			this.ComboBoxPort.TabIndex = 5;
			this.ComboBoxPort.SelectedIndexChanged += new System.EventHandler(this.ComboBoxPort_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(17, 66);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(65, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Porta seriale";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// serialPort
			// 
			this.serialPort.BaudRate = 38400;
			this.serialPort.DtrEnable = true;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(493, 176);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ComboBoxPort);
			this.Controls.Add(this.BtnEsci);
			this.Controls.Add(this.BtnUpgrade);
			this.Controls.Add(this.ProgressBarStatus);
			this.Controls.Add(this.StatusStripMain);
			this.Controls.Add(this.MnuMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MainMenuStrip = this.MnuMain;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Software Upgrade";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.MnuMain.ResumeLayout(false);
			this.MnuMain.PerformLayout();
			this.StatusStripMain.ResumeLayout(false);
			this.StatusStripMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.MenuStrip MnuMain;
		private System.Windows.Forms.ToolStripMenuItem MnuOption;
		private System.Windows.Forms.ToolStripMenuItem MnuExit;
		private System.Windows.Forms.ToolStripMenuItem MnuHelp;
		private System.Windows.Forms.ToolStripMenuItem MnuInstruction;
		private System.Windows.Forms.ToolStripMenuItem MnuInfo;
		private System.Windows.Forms.StatusStrip StatusStripMain;
		private System.Windows.Forms.ToolStripStatusLabel StatusLabelDescrizione;
		private System.Windows.Forms.ProgressBar ProgressBarStatus;
		private System.Windows.Forms.Button BtnUpgrade;
		private System.Windows.Forms.Button BtnEsci;
		private System.Windows.Forms.ComboBox ComboBoxPort;
		private System.Windows.Forms.ToolStripStatusLabel StatusLabelChecksum;
		private System.Windows.Forms.Label label1;
		private System.IO.Ports.SerialPort serialPort;
		private System.Windows.Forms.ToolStripMenuItem MnuComSetting;
		private System.Windows.Forms.ToolStripSeparator MnuSep;
		private System.Windows.Forms.ToolStripMenuItem MnuStopBit;
		private System.Windows.Forms.ToolStripMenuItem MnuStopBit1;
		private System.Windows.Forms.ToolStripMenuItem MnuStopBit2;
		private System.Windows.Forms.ToolStripMenuItem MnuPacketLen;
		private System.Windows.Forms.ToolStripMenuItem MnuPacket_16;
		private System.Windows.Forms.ToolStripMenuItem MnuPacket_32;
		private System.Windows.Forms.ToolStripMenuItem MnuPacket_64;
		private System.Windows.Forms.ToolStripMenuItem MnuPacket_128;
	}
}
