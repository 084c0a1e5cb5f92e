/*
 * Drives a firmware-upgrade window. On load it lists the PC's serial ports and restores port, stop
 * bits and packet length from a per-user registry key. It then configures a Programmer with the
 * embedded master image and, when one is present, a slave image. The Aggiorna button either calls
 * SetMicroUpgrade or, after a confirmation dialog, runs FullDoubleUpgrade on a worker thread;
 * InitProg starts FullSingleUpgrade when the Programmer reports Init_Ok. Results arrive through
 * the OnProgramming event and are passed to the UI thread with Invoke, while a live tr thread
 * makes menus, port changes and closing return without acting.
 */
using System;
using System.Reflection;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Threading;

namespace MelneRel
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Filled from the Nome resource in MainForm_Load and shown in the window title.
		/// </summary>
		public string DeviceName;
	    /// <summary>
	    /// Subkey under HKEY_CURRENT_USER holding ComPort, StopBits and PacketLen as strings; each
	    /// handler that saves a setting opens it again.
	    /// </summary>
	    string strRegkey = @"Software\Dalvidor\Upgrade";
	    /// <summary>
	    /// Created near the end of MainForm_Load; MnuHelp_Click and MainForm_KeyDown dereference
	    /// it, so they depend on Load having got that far.
	    /// </summary>
	    Programmer programmer;
		/// <summary>
		/// Worker thread of the running upgrade, null until the first one starts; every settings
		/// handler tests tr.IsAlive first so the port and packet length cannot change during a
		/// transfer.
		/// </summary>
		Thread tr = null;
		/// <summary>
		/// Flipped by Ctrl+F2 in MainForm_KeyDown to show or clear image sizes and checksums in the
		/// status bar.
		/// </summary>
		bool toggleEgs = false;
		// variabili di stato per mostrare all'utente la corretta sequenza di programmazione
		bool isAmicaPlus08 = false;
		// serial code for program mode
		string[] SerialCode;
		// serial packet len
		int PacketLen;

		public MainForm()
		{
			InitializeComponent();
		}

		#region menu Events
		/// <summary>
		/// Gestione delle voci di menu Helo/Info
		/// </summary>
		private void MnuHelp_Click(object sender, EventArgs e)
        {
			if (tr != null && tr.IsAlive)
				return;

            ToolStripMenuItem helpItem = (ToolStripMenuItem)sender;
            if (helpItem == MnuInstruction)
            {
                string str;
				// A loaded slave image selects the longer text, which adds jumper and connector
				// notes for the two-image board.
				if (programmer.BufferSlave == null)
				{
					str  = "Collegare la scheda da aggiornare (spenta) al PC tramite il cavo seriale di programmazione.\n";
					str += "Cliccare sul pulsante Aggiorna e seguire le istruzioni a video.\n\n";
				}
				else
				{
					str  = "Collegare la scheda da aggiornare (spenta) al PC tramite il cavo seriale di programmazione.\n";
                    str += "Utilizzare il ponticello EOB di chiusura linea del bus 485 presente sulla scheda in prossimità del connettore AMICA BUS.\n";
                    str += "Il connettore a pettine FPE per l'aggiornamento è situato in prossimità del connettore seriale PROG UART di programmazione.\n";
                    str += "Cliccare sul pulsante Aggiorna e seguire le istruzioni a video.\n\n";
				}

                MessageBox.Show(str, "Istruzioni preliminari per l'aggiornamento firmware");
            }
            else if (helpItem == this.MnuInfo)
            {
                InfoForm formInfo = new InfoForm(this);
                formInfo.ShowDialog();
            }
        }
		#endregion

		#region Load / Exit
		/// <summary>
		/// elenca tutte le porte seriali sul PC sulla ComboBox e legge dal registro l'ultima inserita
		/// accede al file binario bootloader e ne legge la lunghezza
		/// </summary>
		private void MainForm_Load(object sender, EventArgs e)
		{
			// assegna lo style bleen
			ProfessionalColorTable table = new ProfessionalColorTable();
			table.UseSystemColors = true;
			MnuMain.Renderer = new ToolStripProfessionalRenderer(table);

			// One code is handed to programmer.UpgradeCode below according to the TipoAmica
			// resource: P takes index 0, PG 1, P09 2, PG09 3, so order and branches must stay in
			// step.
			SerialCode = new string[4];
			SerialCode[0] = "4711397522";
			SerialCode[1] = "5223671538";
			SerialCode[2] = "1337811074";
			SerialCode[3] = "3351208945";

			DeviceName = Properties.Resources.Nome;
			string version = Properties.Resources.Versione;
			this.Text = String.Format("Aggiornamento firmware {0} vers. {1}", DeviceName, version);

            // enumerazione porte seriali
			string[] ports = SerialPort.GetPortNames();
			// Without a port there is nothing to upgrade through; the method returns before the
			// registry or programmer are touched, leaving programmer null.
			if (ports.Length == 0)
			{
				string msg  = "Non vi sono porte seriali disponibili sul PC per eseguire l'aggiornamento firmware.";
						msg+= "Installare una porta seriale prima di eseguire il programma.\n";
						msg+= "Il programma verrà chiuso automaticamente.";
				MessageBox.Show(msg, "Attenzione");
				Close();
				return;
			}
			else
			{
				for (int i = 0; i < ports.Length; i++)
					ComboBoxPort.Items.Add(ports[i]);
			}

			// legge dal registro l'ultima porta utilizzata, se non presente setta la default
			RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegkey, true);
			// se non è presente crea la chiave Upgrade
			if (rk == null)
				rk = Registry.CurrentUser.CreateSubKey(strRegkey);
			string valueName = "ComPort";
			// GetValue returns null when the value is missing, which the next test treats as a
			// first run.
			string str = (string)rk.GetValue(valueName);
			// ComboBoxPort is Sorted, so Items[0] is the alphabetically first name, e.g. COM1
			// ahead of COM3.
			if (str == null)
			{
				// se il valore non è presente nel registro scrive il valore default
				str = (string)ComboBoxPort.Items[0];
				rk.SetValue(valueName, str);
			}
			// verifica che la porta letta dal registro sia presente
			bool isPresent = false;
			// A port saved in an earlier session may no longer be listed; an unlisted name is
			// replaced by the first available one.
			for (int i = 0; i < ComboBoxPort.Items.Count; i++)
			{
				if (str.Equals(ComboBoxPort.Items[i]) == true)
					isPresent = true;
			}

			if (isPresent == false)
            {
                // se la porta non è presente nella lista scrive la prima disponibile sul registro
			    str = (string)ComboBoxPort.Items[0];
                rk.SetValue(valueName, str);
            }

            // la porta caricata dal registro diventa la porta selezionata nel ComboBox
		    ComboBoxPort.SelectedItem = str;
			// Setting SelectedItem just above already raises SelectedIndexChanged, which assigns
			// this same name and writes it to the registry; tr is still null, so that handler is
			// not blocked.
			serialPort.PortName = str;

			// selezione dei bit di stop di default a 2
			valueName = "StopBits";
			str = (string)rk.GetValue(valueName);
			if (str == null)
			{
				str = "2";
				rk.SetValue(valueName, str);
			}

			// Only a stored "1" selects one stop bit; any other string, including a garbled one,
			// falls to two.
			if (MnuStopBit1.Text.Equals(str) == true)
			{
				MnuStopBit1.Checked = true;
				this.SerialPort.StopBits = StopBits.One;
			}
			else
			{
				MnuStopBit2.Checked = true;
				this.SerialPort.StopBits = StopBits.Two;
			}

			// selezione dimensione packet trasmissione seriale
			valueName = "PacketLen";
			str = (string)rk.GetValue(valueName);
			if (str == null)
			{
				str = "128";
				rk.SetValue(valueName, str);
			}

			// An unrecognised stored string such as "100" runs as 128, while the registry keeps
			// the original string until a menu choice overwrites it.
			switch(str)
			{
			case "16":
				MnuPacket_16.Checked = true;
				PacketLen = 16;
				break;
			case "32":
				MnuPacket_32.Checked = true;
				PacketLen = 32;
				break;
			case "64":
				MnuPacket_64.Checked = true;
				PacketLen = 64;
				break;
			case "128":
				MnuPacket_128.Checked = true;
				PacketLen = 128;
				break;
			default:
				MnuPacket_128.Checked = true;
				PacketLen = 128;
				break;
			}
			rk.Close();

			// allocazione dell'oggetto programmer, si occuperà interamente della procedura di upgrade
			programmer = new Programmer(this);
			// The handler passes every result to the UI thread through Invoke.
			programmer.OnProgramming +=new ProgEventHandler(programmer_OnProgramming);
			programmer.BufferMaster = Properties.Resources.MasterProg;
			// Copied here once; MnuPacket_Click later updates both the field and the programmer.
			programmer.PacketLen = PacketLen;

			// se presente anche il file SLAVE
			if (Properties.Resources.SlaveProg.Length > 0)
			{
				// A non-empty SlaveProg resource switches to two-image mode; BufferSlave being
				// non-null is later the test for the help text, the Ctrl+F2 details and the
				// upgrade path in BtnUpgrade_Click.
				programmer.BufferSlave = Properties.Resources.SlaveProg;
				string tipo = Properties.Resources.TipoAmica;
				// Only P and PG set isAmicaPlus08, which adds a reset note to the success message.
				if (tipo.Equals("P") == true)
				{
                    isAmicaPlus08 = true;
					programmer.UpgradeCode = SerialCode[0];
				}
				else if(tipo.Equals("PG") == true)
				{
                    isAmicaPlus08 = true;
					programmer.UpgradeCode = SerialCode[1];
				}
				else if(tipo.Equals("P09") == true)
				{
					programmer.UpgradeCode = SerialCode[2];
				}
                else if (tipo.Equals("PG09") == true)
                {
                    programmer.UpgradeCode = SerialCode[3];
                }
				else
				{
					string msg = "Tipo centrale AMICA non riconosciuto";
					MessageBox.Show(msg, "Attenzione!");
					Close();
				}

				// Any value other than "32K" is taken as 64K; the master type at the next test
				// follows the same rule.
				if (Properties.Resources.TipoSlave.Equals("32K") == true)
					programmer.SlaveType = TYPE_MICRO.T32k;
				else
					programmer.SlaveType = TYPE_MICRO.T64k;
			}
			else
			{
				// non c'è il file SLAVE
				programmer.BufferSlave = null;
			}
			if (Properties.Resources.TipoMaster.Equals("32K") == true)
				programmer.MasterType = TYPE_MICRO.T32k;
			else
				programmer.MasterType = TYPE_MICRO.T64k;


			// setta il checksum se la sequenza di update è valida
			StatusLabelChecksum.Text = String.Format("Checksum: {0}", programmer.Checksum);
		}

		/// <summary>
		/// alla chiusura del form salva sul registro l'oggetto porta corrente
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Refusing to close while the thread runs keeps the form alive for the worker's Invoke
			// calls.
			if (tr != null && tr.IsAlive)
			{
				e.Cancel = true;
				return;
			}

			RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegkey, true);
			string valueName = "ComPort";
			string str = (string)ComboBoxPort.SelectedItem;
			// With the key missing or no port selected nothing is saved and closing continues.
			if (rk == null || str == null)
				return;
			rk.SetValue(valueName, str);
			rk.Close();
		}

		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set on the form, so Ctrl+F2 reaches here whichever control has focus.
			if (e.KeyCode == Keys.F2 && (e.KeyData & Keys.Control) == Keys.Control)
			{
				toggleEgs = !toggleEgs;
				if (toggleEgs == true)
				{
					if (programmer.BufferSlave == null)
						StatusLabelDescrizione.Text = String.Format("MASTER: {0} bytes - cks {1}", (programmer.BufferMaster.Length).ToString(), programmer.MasterChecksum);
					else
						StatusLabelDescrizione.Text = String.Format("MASTER: {0} bytes - cks {1}  |  SLAVE: {2} bytes - cks {3}", programmer.BufferMaster.Length.ToString(), programmer.MasterChecksum, programmer.BufferSlave.Length.ToString(), programmer.SlaveChecksum);
				}
				else
					StatusLabelDescrizione.Text = "";
			}
		}

		private void MnuOption_Click(object sender, System.EventArgs e)
        {
			if (tr != null && tr.IsAlive)
				return;

            ToolStripMenuItem menuitem = (ToolStripMenuItem)sender;
            if (menuitem == this.MnuExit)
                Close();
        }

		private void MnuPacket_Click(object sender, EventArgs e)
		{
			if (tr != null && tr.IsAlive)
				return;

			ToolStripMenuItem menuitem = (ToolStripMenuItem)sender;
			// Clicking the already checked size returns early, skipping the registry write.
			if (menuitem.Checked == true)
				return;
			// Unchecking all four and checking the clicked one makes them behave as a radio group;
			// the loop's cast holds because this submenu contains only menu items.
			foreach (ToolStripMenuItem menu in MnuPacketLen.DropDownItems)
			{
				menu.Checked = false;
			}

			menuitem.Checked = true;

			RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegkey, true);
			string valueName = "PacketLen";
			string s;
			if (MnuPacket_16.Checked == true)
			{
			    s = "16";
				PacketLen = 16;
			}
			else if (MnuPacket_32.Checked == true)
			{
			    s = "32";
				PacketLen = 32;
			}
			else if (MnuPacket_64.Checked == true)
			{
			    s = "64";
				PacketLen = 64;
			}
			else
			{
			    s = "128";
				PacketLen = 128;
			}

			rk.SetValue(valueName, s);
			rk.Close();
			// Passed on so the next transfer uses the new size.
			programmer.PacketLen = PacketLen;
		}

		private void MnuStopBits_Click(object sender, EventArgs e)
		{
			if (tr != null && tr.IsAlive)
				return;

			ToolStripMenuItem menuitem = (ToolStripMenuItem)sender;
			if (menuitem.Checked == true)
				return;

			// The registry stores the item's text, "1" or "2", which MainForm_Load compares
			// against MnuStopBit1.Text.
			if (menuitem == MnuStopBit1)
				this.SerialPort.StopBits = StopBits.One;
			else
				this.SerialPort.StopBits = StopBits.Two;
			MnuStopBit1.Checked = false;
			MnuStopBit2.Checked = false;
			menuitem.Checked = true;

			RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegkey, true);
			string valueName = "StopBits";
			rk.SetValue(valueName, menuitem.Text);
			rk.Close();
		}

		#endregion

		private void ComboBoxPort_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Reverting the selection raises this event again; that nested call sees the thread
			// still alive and assigns the same item, so no further event follows.
			if (tr != null && tr.IsAlive)
			{
				ComboBoxPort.SelectedItem = serialPort.PortName;
				return;
			}

			string s = (string)ComboBoxPort.SelectedItem;
			this.serialPort.PortName = s;
			RegistryKey rk = Registry.CurrentUser.OpenSubKey(strRegkey, true);
			string valueName = "ComPort";
			rk.SetValue(valueName, s);
		}
        
	#region properties for Thread Access
		/// <summary>
		/// set text in status bar
		/// </summary>
		public void SetText(string text)
		{
			StatusLabelDescrizione.Text = text;
		}

		/// <summary>
		/// concat text in status text
		/// </summary>
		public void AddText(string text)
		{
			StatusLabelDescrizione.Text += text;
		}

		public void SetValue(int value)
		{
			ProgressBarStatus.Value = value;
		}

		public void SetMaxValue(int value)
		{
			ProgressBarStatus.Maximum = value;
		}

		public void IncValue()
		{
			// ProgressBar throws ArgumentOutOfRangeException once Value would pass Maximum, so
			// SetMaxValue must cover every step counted here.
			ProgressBarStatus.Value++;
		}

		public void DisableCancel()
		{
			BtnEsci.Enabled = false;
			// Switches the bar to Blocks style so the values set by SetValue and IncValue are
			// drawn as steps.
			ProgressBarStatus.Style = ProgressBarStyle.Blocks;
		}
		#endregion

		/// <summary>
		/// Returns the window to idle; MsgUpgradeOk, the three error messages and the fallback
		/// branch of programmer_OnProgramming end here.
		/// </summary>
		private void InitUpgrade()
		{
			StatusLabelDescrizione.Text = "";
			BtnUpgrade.Enabled = true;
			BtnEsci.Enabled = true;
			ProgressBarStatus.Value = 0;
		}

		/// <summary>
		/// proprietà usata da programmer per aprire il canale seriale
		/// </summary>
		public SerialPort SerialPort
		{
			// The stop-bit handlers and MainForm_Load set StopBits through this property on the
			// designer's serialPort.
			get	{	return serialPort;	}
		}

		private void BtnUpgrade_Click(object sender, EventArgs e)
		{
			ProgressBarStatus.Value = 0;
			StatusLabelDescrizione.Text = "";

			// se il firmware da aggiornare è quello del microprocessore esterno spegne
			// e accende la scheda chiedendo l'intervento dell'utente
			if (programmer.BufferSlave == null)
			{
				// esegui la procedura prevista attendendo l'evento sulla porta seriale relativo al cambio di stato
				// del pin DTR
				programmer.SetMicroUpgrade();
			}
			else
			{
				// Cancel returns before StartSlave is set or any thread is created.
				MessageForm msg = new MessageForm(1);
				msg.ShowDialog();
				if (msg.DialogResult == DialogResult.Cancel)
					return;

				//esegue la procedura classica di aggiornamento
				programmer.StartSlave = false;
				// StartSlave is false for FullDoubleUpgrade here, while InitProg sets it true
				// before FullSingleUpgrade.
				tr = new System.Threading.Thread(new System.Threading.ThreadStart(programmer.FullDoubleUpgrade));

				tr.Start();
				// Re-enabled only by InitUpgrade once a result arrives.
				BtnUpgrade.Enabled = false;
				BtnEsci.Enabled = false;
			}
		}

		/// <summary>
		/// Runs on the UI thread when programmer_OnProgramming receives Init_Ok; Cancel returns
		/// without starting a thread and leaves the buttons as they are.
		/// </summary>
		private void InitProg()
		{
			string s = "Collegare la scheda spenta al PC tramite il cavo di programmazione.";
			s += "\r\nAccendere la scheda.\r\n\r\n\r\n\r\n";
			DialogResult ret = MessageBox.Show(s, "Avviso", MessageBoxButtons.OKCancel);
			if (ret == DialogResult.Cancel)
				return;

            programmer.StartSlave = true;
			tr = new System.Threading.Thread(new System.Threading.ThreadStart(programmer.FullSingleUpgrade));

			tr.Start();
			BtnUpgrade.Enabled = false;
			BtnEsci.Enabled = false;
		}

		/// <summary>
		/// Procedura eseguita al termine della comunicazione con esito positivo
		/// </summary>
		private void MsgUpgradeOk()
		{
			string s = "Aggiornamento eseguito con successo.\n\n";
			if (isAmicaPlus08 == true)
			{
                s += "N.B. In caso di aggiornamento di una Centrale con versione firmware 3.x o precedente,\n è necessario eseguire il reset hardware della stessa.\n\n";
			}

			MessageBox.Show(s);
			InitUpgrade();
		}

		/// <summary>
		/// Mostra messaggio di errore per la mancata risposta della scheda
		/// </summary>
		private void MsgUpgradeTimeout()
		{
			string s;
			s = "Errore di timeout. Verificare la connessione del dispositivo al PC.";
			MessageBox.Show(s, "ERRORE DI TIMEOUT", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			InitUpgrade();
		}

		private void MsgUpgradeError()
		{
			string s = "Si è verificato il sequente errore durante l'aggiornamento del firmware.\n";
			// Appends the current status text, so the programmer's last SetText or AddText message
			// becomes the error description.
			s += StatusLabelDescrizione.Text;
			MessageBox.Show(s, "ERRORE", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			InitUpgrade();
		}

		private void MsgUpgradePortError()
		{
			string s = "Errore apertura porta. La porta seriale è già in uso da un'altra applicazione ";
			s += "oppure non è presente nel sistema.";
			MessageBox.Show(s, "ERRORE PORTA SERIALE", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			InitUpgrade();
		}

		// qui arriva il messaggio di risposta dell'oggetto programmer
		void programmer_OnProgramming(object sender, ProgEventArgs e)
		{
			// Invoke is synchronous, so the raising thread waits until the UI method, including
			// its modal MessageBox, returns.
			if (e.TypeResult == TYPE_RESULT.Ok)
			{
				Invoke(new DelegateVoidParameter(MsgUpgradeOk));
			}
			else if (e.TypeResult == TYPE_RESULT.Init_Ok)
			{
				Invoke(new DelegateVoidParameter(InitProg));
			}
			else if (e.TypeResult == TYPE_RESULT.PortError)
			{
				Invoke(new DelegateVoidParameter(MsgUpgradePortError));
			}
			else if (e.TypeResult == TYPE_RESULT.TimeoutError)
			{
				Invoke(new DelegateVoidParameter(MsgUpgradeTimeout));
			}
			else if (e.TypeResult == TYPE_RESULT.Error)
			{
				Invoke(new DelegateVoidParameter(MsgUpgradeError));
			}
			else
			{
				// Any other result only resets the window, without a message.
				Invoke(new DelegateVoidParameter(InitUpgrade));
			}
		}

		private void BtnEsci_Click(object sender, EventArgs e)
		{
			Close();
		}

		public string FileVersion 
		{ 
			get
			{ 
				return Assembly.GetExecutingAssembly()
				.GetName()
				.Version
				.ToString();
			}
		}
	}
}
