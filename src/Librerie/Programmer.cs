/*
 * Drives a serial programming session that erases, checks, programs, verifies and locks one or two
 * microcontrollers through MainForm.SerialPort. Progress is shown through MainForm delegates and
 * results are reported through the OnProgramming event. FullSingleUpgrade and FullDoubleUpgrade
 * open the port and chain the private steps with &&, so the first step that fails ends the
 * sequence. Each step sends a hex-framed command through WriteComm and polls the port until the
 * reply is complete or TimerProc, fired by the shared one-shot timer, marks a timeout. The steps
 * share iStato, sbRisposta and Buffer, so they must run one at a time, and Buffer must be filled
 * before Programming and Verify.
 */
using System;
using System.Text;

using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;

namespace MelneRel
{
    /// <summary>
    /// Holds one programming session at a time. Every step reuses the fields below, and the timer
    /// callback writes iStato from a thread-pool thread while a step polls it on the calling
    /// thread.
    /// </summary>
    public class Programmer
    {
        #region Variables
        /// <summary>
        /// Backing delegate for OnProgramming. Each raiser checks it for null first, and every
        /// outcome (Init_Ok, Ok, PortError, TimeoutError, Error, Interrupt) is reported through it.
        /// </summary>
        ProgEventHandler m_OnProgramming;

        /// <summary>
        /// When true, FullDoubleUpgrade sends HardwareReset to the slave after programming it. When
        /// false, the slave gets no reset and the result is still Ok.
        /// </summary>
        private bool m_StartSlave;

        /// <summary>
        /// State of the exchange in progress. A step sets WaitRxData or Reset before writing, and
        /// its poll loop spins while that value holds. The reply parser or TimerProc then moves it
        /// to StandBy, Error or Timeout. Most steps put it back to StandBy before returning false.
        /// </summary>
        StatoConnessione iStato;

        /// <summary>
        /// One-shot watchdog. Change(due, Timeout.Infinite) makes TimerProc fire once after due
        /// milliseconds, and Change(Timeout.Infinite, ...) disarms it.
        /// </summary>
        System.Threading.Timer time;

        /// <summary>
        /// Collects the raw text read from the port for the current command. WriteComm empties it
        /// before each send, so a reply split across several ReadExisting calls is matched as a
        /// whole.
        /// </summary>
        StringBuilder sbRisposta;
    
        /// <summary>
        /// Working image that Programming and Verify walk through. The upgrade methods fill it with
        /// a fresh copy of BufferMaster or BufferSlave before those steps.
        /// </summary>
        private byte[] m_Buffer;
        private byte[] m_BufferMaster;
        private byte[] m_BufferSlave;

        /// <summary>
        /// Chooses which BlankCheck command is sent. It also chooses whether HardwareReset stops
        /// after the reset command (T64k) or re-runs Init and sends the start command.
        /// </summary>
        private TYPE_MICRO m_MasterType;
        private TYPE_MICRO m_SlaveType;

        /// <summary>
        /// Data bytes per programming or verify packet, 128 by default. It is written into a single
        /// length byte and used as a divisor, so values above 255 do not fit that byte. Zero throws
        /// DivideByZeroException in Programming and Verify.
        /// </summary>
        public int PacketLen;

        /// <summary>
        /// Text that SoftwareVerify compares, exactly and case-sensitively, with the hex text of
        /// five bytes read from the slave.
        /// </summary>
        private string m_UpgradeCode;

        /// <summary>
        /// Form that owns SerialPort and the text and progress methods. Every UI update goes
        /// through MainForm.Invoke so that it runs on the form's thread while this class blocks in
        /// its poll loops.
        /// </summary>
        private MainForm MainForm;
        #endregion

        public Programmer(MainForm mainform)
        {
            // Both chips default to T32k. Until the caller changes the types, BlankCheck sends the
            // T32k command and HardwareReset performs Init and the start command.
            MasterType = TYPE_MICRO.T32k;
            SlaveType = TYPE_MICRO.T32k;
            BufferMaster = null;
            BufferSlave = null;
            MainForm = mainform;
            
            // The single-argument Timer constructor creates the timer without arming it. The
            // Change call below keeps it disarmed until a step arms it.
            time = new System.Threading.Timer(new System.Threading.TimerCallback(TimerProc));
            // A due time of Timeout.Infinite keeps the callback from running, and the 1000 ms
            // period has no effect while the timer is disarmed.
            time.Change(Timeout.Infinite, 1000);

            sbRisposta = new StringBuilder();
            UpgradeCode = "0000000000";
            PacketLen = 128;
        }
        #region Public loading

        /// <summary>
        /// Handlers are added and removed under the instance lock through
        /// MethodImplOptions.Synchronized. Raisers read m_OnProgramming without taking that lock.
        /// </summary>
        public event ProgEventHandler OnProgramming
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { m_OnProgramming += value; }

            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { m_OnProgramming -= value; }
        }

        /// <summary>
        /// Only prepares the link: it raises DTR, opens the port if it is closed, and reports
        /// Init_Ok or PortError. No bytes are sent to the device, and DTR stays raised for later
        /// calls.
        /// </summary>
        public void SetMicroUpgrade()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            // DTR is set before the IsOpen test, so it is applied whether or not the port was
            // already open.
            MainForm.SerialPort.DtrEnable = true;
            if (!MainForm.SerialPort.IsOpen)
            {
                try
                {
                    MainForm.Invoke(dSetText, new object[] { "Apertura porta... " });
                    MainForm.SerialPort.Open();
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Init_Ok));
                }
                catch (Exception)
                {
                    MainForm.Invoke(dSetText, new object[] { "Errore apertura porta. Porta non presente o già in uso." });
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.PortError, "Errore apertura porta."));
                }
            }
            else
                if (m_OnProgramming != null)
                    m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Init_Ok));

        }
        /// <summary>
        /// Programs the master only: FullInit, FullErase, BlankCheck, SetBljb, Programming, Verify,
        /// ClearBSB, SetLock and HardwareReset, each gated by the result of the previous one. On
        /// success and on a step failure the port is closed and DTR dropped before the event is
        /// raised.
        /// </summary>
        public void FullSingleUpgrade()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);
            bool bTypeMaster;

            // A failed open raises PortError here. The IsOpen test below then skips the whole
            // sequence, so no second result is raised.
            if (!MainForm.SerialPort.IsOpen)
            {
                try
                {
                    MainForm.Invoke(dSetText, new object[] { "Apertura porta... " });
                    MainForm.SerialPort.Open();
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                }
                catch (Exception)
                {
                    MainForm.Invoke(dSetText, new object[] { "Errore apertura porta. Porta non presente o già in uso." });
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.PortError, "Errore apertura porta."));
                }
            }
            // This is tested again rather than written as an else, so the sequence runs both when
            // the port was already open and when it was just opened.
            if (MainForm.SerialPort.IsOpen)
            {
                // Drops stale bytes so that the first text Init reads belongs to this session.
                MainForm.SerialPort.DiscardInBuffer();
                try
                {
                    // && short-circuits, so the first step returning false skips the rest and
                    // falls through to the failure block after this if.
                    if (FullInit() && FullErase() && BlankCheck(MasterType) && SetBljb())
		            {
			            // Buffer gets a fresh copy, so Programming and Verify never touch
			            // BufferMaster itself. A null BufferMaster throws here and ends in the
			            // general catch with an Error result.
			            Buffer = new byte[this.BufferMaster.Length];
                        BufferMaster.CopyTo(Buffer, 0);
			            if (Programming() && Verify() && ClearBSB() && SetLock())
			            { 
				            // T64k maps to true, which makes HardwareReset stop after the reset
				            // command. T32k makes it re-run Init and send the start command.
				            bTypeMaster = false;
				            if (MasterType == TYPE_MICRO.T64k)
					            bTypeMaster = true;
				            if (HardwareReset(bTypeMaster))
				            {
                                // Close is followed by a spin until IsOpen turns false, and only
                                // then is DTR dropped and the result raised.
                                MainForm.SerialPort.Close();
                                //attendo che la porta si chiuda
                                do { }
                                while (MainForm.SerialPort.IsOpen);
                                MainForm.SerialPort.DtrEnable = false;
					            if (m_OnProgramming != null)
						            m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Ok));
					            return;
				            }
			            }
		            }
                    // Reached when any step returned false. The same close, wait and DTR sequence
                    // as on success runs, then iStato picks TimeoutError or Error.
                    MainForm.SerialPort.Close();
                    //attendo che la porta si chiuda
                    do { }
                    while (MainForm.SerialPort.IsOpen);
                    MainForm.SerialPort.DtrEnable = false;
                    if (m_OnProgramming != null)
                        if (iStato == StatoConnessione.Timeout)
                            m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        else
                            m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Error));
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Reached when the thread running the sequence is aborted. The port is closed
                    // without the wait loop, and the runtime rethrows the abort when this block
                    // ends.
                    if (MainForm.SerialPort.IsOpen)
                        MainForm.SerialPort.Close();
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Interrupt, "Operazione interrotta!"));
                }
                catch (Exception)
                {
                    // Any other exception ends here with an Error result. Examples are a null
                    // buffer, or a Substring or Int32.Parse failure in SetBljb or SoftwareVerify.
                    MainForm.Invoke(dSetText, new object[] { "Si è verificato un errore durante la programmazione." });
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Error, "Errore durante la programmazione"));
                }
            }
        }
        /// <summary>
        /// Programs the master and then the slave over the same port, showing a modal MessageForm
        /// before each. The slave chain adds SoftwareVerify right after FullInit and has no
        /// SetLock. The slave is reset only when StartSlave is true. Results and cleanup follow the
        /// same rules as FullSingleUpgrade.
        /// </summary>
        public void FullDoubleUpgrade()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);
            bool bTypeMaster;
            MessageForm mf;

            if (!MainForm.SerialPort.IsOpen)
            {
                try
                {
                    MainForm.Invoke(dSetText, new object[] { "Apertura porta... " });
                    MainForm.SerialPort.Open();
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                }
                catch (Exception)
                {
                    MainForm.Invoke(dSetText, new object[] { "Errore apertura porta. Porta non presente o già in uso." });
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.PortError, "Errore apertura porta."));
                }
            }
            // Tested again rather than as an else, so the sequence runs whether the port was
            // already open or was just opened.
            if (MainForm.SerialPort.IsOpen)
            {
                // Discards leftover input, then raises DTR before the master step begins.
                MainForm.SerialPort.DiscardInBuffer();
                //inizio la programmazione: reset hw sul master
                MainForm.SerialPort.DtrEnable = true;

                try
                {
                    //master
                    mf = new MessageForm(2);
                    // ShowDialog blocks this thread until the dialog closes. Its result is not
                    // read, so the sequence continues however the dialog was closed.
                    mf.ShowDialog();
                    if (FullInit() && FullErase() && BlankCheck(MasterType) && SetBljb())
                    {
                        Buffer = new byte[this.BufferMaster.Length];
                        BufferMaster.CopyTo(Buffer, 0);
                        if (Programming() && Verify() && ClearBSB() && SetLock())
                        {
                            bTypeMaster = false;
                            if (MasterType == TYPE_MICRO.T64k)
                                bTypeMaster = true;
                            if (HardwareReset(bTypeMaster))
                            {
                                //attendo 3 secondi prima di mostrare la finestra di dialogo
                                MainForm.SerialPort.DtrEnable = false;
                                // DTR is already low at this point, and the sleep separates the
                                // master reset from the slave dialog.
                                System.Threading.Thread.Sleep(3000);
                                //slave
                                Buffer = new byte[this.BufferSlave.Length];
                                BufferSlave.CopyTo(Buffer, 0);
                                mf = new MessageForm(3);
                                mf.ShowDialog();
                                // SoftwareVerify runs before FullErase, so the slave's current
                                // content is read and checked against UpgradeCode first. A
                                // mismatch stops the chain before anything is erased.
                                if (FullInit() && SoftwareVerify() && FullErase() && BlankCheck(SlaveType) && SetBljb() && Programming() && Verify() && ClearBSB())
                                {
                                    // The slave reset uses SlaveType in the same way the master
                                    // reset uses MasterType.
                                    if (StartSlave)
                                    {
                                        bTypeMaster = false;
                                        if (SlaveType == TYPE_MICRO.T64k)
                                            bTypeMaster = true;
                                        #region start dello slave
                                        if (HardwareReset(bTypeMaster))
                                        {
                                            MainForm.SerialPort.Close();
                                            //attendo che la porta si chiuda
                                            do { }
                                            while (MainForm.SerialPort.IsOpen);
                                            MainForm.SerialPort.DtrEnable = false;
                                            if (m_OnProgramming != null)
                                                m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Ok));
                                            return;
                                        }
                                        #endregion
                                    }
                                    else
                                    {
                                        // Without StartSlave, the slave gets no reset command, yet
                                        // the port is closed and Ok is reported all the same.
                                        MainForm.SerialPort.Close();
                                        //attendo che la porta si chiuda
                                        do { }
                                        while (MainForm.SerialPort.IsOpen);
                                        MainForm.SerialPort.DtrEnable = false;
                                        if (m_OnProgramming != null)
                                            m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Ok));
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    // Reached when any master or slave step failed, including a failed slave
                    // reset. The port is closed and awaited before the result is raised.
                    MainForm.SerialPort.Close();
                    //attendo che la porta si chiuda
                    do { }
                    while (MainForm.SerialPort.IsOpen);
                    MainForm.SerialPort.DtrEnable = false;
                    if (m_OnProgramming != null)
                        if (iStato == StatoConnessione.Timeout)
                            m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.TimeoutError));
                        else
                            m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Error));
                }
                catch (System.Threading.ThreadAbortException)
                {
                    if (MainForm.SerialPort.IsOpen)
                        MainForm.SerialPort.Close();
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Interrupt, "Operazione interrotta!"));
                }
                catch (Exception)
                {
                    MainForm.Invoke(dSetText, new object[] { "Si è verificato un errore durante la programmazione." });
                    if (m_OnProgramming != null)
                        m_OnProgramming(this, new ProgEventArgs(TYPE_RESULT.Error, "Errore durante la programmazione"));
                }
            }
        }
        #endregion

        /// <summary>
        /// StandBy marks idle or a finished exchange, while WaitRxData and Reset mark a pending
        /// wait. Timeout is set only by TimerProc. Error is set by reply parsers, WriteComm,
        /// WriteCommand and WriteCommBlock.
        /// </summary>
        public enum StatoConnessione { StandBy, Timeout, WaitRxData, Error, Reset, None };

        #region Metodi Private

        /// <summary>
        /// Opens the port if it is closed, logging to the console instead of the form, and swallows
        /// an open failure after logging its message. Pending input is discarded whenever the port
        /// ends up open.
        /// </summary>
        private void OpenPort()
        {
            Console.WriteLine();
            if (MainForm.SerialPort.IsOpen)
                Console.WriteLine("Porta aperta");
            else
            {
                Console.Write("Apertura porta...   ");
                try
                {
                    MainForm.SerialPort.Open();
                    Console.WriteLine("fatto!");
                }
                catch (Exception e)
                {
                    Console.WriteLine("errore!");
                    Console.WriteLine("{0}", e.Message);
                }
                // iStato is reset only after an open attempt, not when the port was already open.
                iStato = StatoConnessione.StandBy;
            }
            if (MainForm.SerialPort.IsOpen)
                MainForm.SerialPort.DiscardInBuffer();
        }
        /// <summary>
        /// Closes the port if it is open, logging progress and any exception message to the
        /// console. Exceptions are swallowed.
        /// </summary>
        private void ClosePort()
        {
            Console.WriteLine();
            if (!MainForm.SerialPort.IsOpen)
                Console.WriteLine("Porta chiusa.");
            else
            {
                Console.Write("Chiusura porta...   ");
                try
                {
                    MainForm.SerialPort.Close();
                    Console.Write("fatto!");
                }

                catch (Exception e)
                {
                    Console.WriteLine("errore!");
                    Console.WriteLine("{0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Handshake that writes the single character U directly, not through WriteComm, and waits
        /// up to 2 s for the echo. sbRisposta is neither cleared nor used here. Returns true with
        /// iStato StandBy on the echo, and false on timeout or when the port is closed.
        /// </summary>
        private bool Init()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Inizializzazione in corso..." });
                iStato = StatoConnessione.WaitRxData;
                MainForm.SerialPort.Write("U");
                //attendo risposta per 2 secondi
                time.Change(2000, Timeout.Infinite);
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        // Each ReadExisting result is compared alone, not accumulated. Only a read
                        // that returns exactly "U" ends the wait; any other text is dropped and
                        // the loop goes on until the timer fires.
                        if (szRispostaPorta.Equals("U"))
                        {
                            iStato = StatoConnessione.StandBy;
                            MainForm.Invoke(dAddText, new object[] { "fatto!" });
                        }
                    }
                }
                // Disarms the watchdog whichever way the loop ended, so it cannot fire during the
                // next step.
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                    return true;
                else
                {
                    // Putting iStato back to StandBy leaves it ready for the next exchange after a
                    // timeout.
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Tries Init twice. After a first failure it drops DTR and waits 1 s before the second
        /// attempt, and DTR is left low afterwards.
        /// </summary>
        private bool FullInit()
        {
            if (Init())
                return true;
            //provo ancora una volta
            MainForm.SerialPort.DtrEnable = false;
            Thread.Sleep(1000);
            return Init();
        }
        /// <summary>
        /// Sends the erase command and waits 3 s for the first reply bytes, then 10 s more after
        /// each chunk that still lacks a line end. The first CRLF anywhere in the accumulated reply
        /// counts as success; the reply content is not inspected.
        /// </summary>
        private bool FullErase()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Cancellazione memoria in corso..." });
                iStato = StatoConnessione.WaitRxData;
                //Questo comando e' lungo
                WriteComm(new byte[] { 0x01, 0x00, 0x00, 0x03, 0x07, 0x00 });

                time.Change(3000, Timeout.Infinite);
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(szRispostaPorta);
                        // Example: if "X" and "\r\n" arrive separately, the first chunk re-arms
                        // the timer for 10 s and the second completes the line and ends the wait.
                        if (sbRisposta.ToString().IndexOf("\r\n") == -1)
                            time.Change(10000, Timeout.Infinite);
                        else
                        {
                            MainForm.Invoke(dAddText, new object[] { "fatto!" });
                            iStato = StatoConnessione.StandBy;
                        }
                    }
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                    return true;
                else
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Asks the device to check a range and sorts the accumulated reply three ways. A reply
        /// containing ".\r\n" is success, any other complete line is Error and shows "errore!", and
        /// silence past the timer is a plain false. The two commands differ only in byte 6, 0x7F
        /// for T32k and 0xFF otherwise, and WriteComm fills in the last byte.
        /// </summary>
        private bool BlankCheck(TYPE_MICRO tm)
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Blank check..." });
                iStato = StatoConnessione.WaitRxData;
                //dalla 0 alla 0x7FFF
                if (tm == TYPE_MICRO.T32k)
                    WriteComm(new byte[] { 0x05, 0x00, 0x00, 0x04, 0x00, 0x00, 0x7F, 0xFF, 0x01, 0x00 });
                else
                    WriteComm(new byte[] { 0x05, 0x00, 0x00, 0x04, 0x00, 0x00, 0xFF, 0xFF, 0x01, 0x00 });

                time.Change(3000, Timeout.Infinite);
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        // The ".\r\n" test must come before the plain "\r\n" test, because every
                        // success reply also contains "\r\n" and would otherwise be read as Error.
                        sbRisposta.Append(szRispostaPorta);
                        //aspetto il poin dot
                        if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                            iStato = StatoConnessione.StandBy;
                        else
                            //console error
                            if (sbRisposta.ToString().IndexOf("\r\n") != -1)
                                iStato = StatoConnessione.Error;
                            else
                                time.Change(10000, Timeout.Infinite);
                    }
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                {
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                    return true;
                }
                else if (iStato == StatoConnessione.Error)
                {
                    MainForm.Invoke(dAddText, new object[] { "errore!" });
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
                else
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Reads a status byte and, unless bit 0x40 is already set, sends a second command. The
        /// status is the two characters just before the first '.' in the reply, parsed as hex.
        /// Example: a reply ending "C4.\r\n" gives 0xC4, which has bit 0x40 set, so true is
        /// returned without the second command. Both phases wait for ".\r\n" within a 3 s timer
        /// that is never extended.
        /// </summary>
        private bool SetBljb()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                // Stays 0 unless a status reply is parsed, and is only examined after a StandBy
                // result.
                Int32 iReadPort = 0;
                MainForm.Invoke(dSetText, new object[] { "Lettura stato BLJB..." });
                iStato = StatoConnessione.WaitRxData;
                WriteComm(new byte[] { 0x02, 0x00, 0x00, 0x05, 0x0B, 0x00, 0x00 });

                time.Change(3000, Timeout.Infinite);
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(szRispostaPorta);
                        if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                        {
                            iStato = StatoConnessione.StandBy;
                            Int32 Index = sbRisposta.ToString().IndexOf(".");
                            // Substring throws if fewer than two characters come before the dot,
                            // and Int32.Parse throws on non-hex text. Either exception leaves this
                            // method for the caller's catch.
                            String szWord = sbRisposta.ToString().Substring(Index - 2, 2);
                            iReadPort = Int32.Parse(szWord, System.Globalization.NumberStyles.HexNumber);
                        }
                    }
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                {
                    //controllo se il bit BLJB e' gia' settato: BLJB???1 ?????? --> *1* ????? 
                    if ((iReadPort & 0x40) == 0x40)
                    {
                        MainForm.Invoke(dAddText, new object[] { "fatto!" });
                        return true;
                    }
                    else
                        MainForm.Invoke(dAddText, new object[] { " Rimozione BLJB..." });
                    // Second phase. WriteComm clears sbRisposta, so the status reply is not
                    // scanned again while waiting for this command's ".\r\n".
                    iStato = StatoConnessione.WaitRxData;
                    WriteComm(new byte[] { 0x03, 0x00, 0x00, 0x03, 0x0A, 0x04, 0x01, 0x00 });

                    time.Change(3000, Timeout.Infinite);
                    while (iStato == StatoConnessione.WaitRxData)
                    {
                        Thread.Sleep(1);
                        if (MainForm.SerialPort.BytesToRead > 0)
                        {
                            String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                            sbRisposta.Append(szRispostaPorta);
                            //aspetto il poin dot
                            if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                                iStato = StatoConnessione.StandBy;
                        }
                    }
                    time.Change(Timeout.Infinite, 1000);
                    if (iStato == StatoConnessione.StandBy)
                    {
                        MainForm.Invoke(dAddText, new object[] { "fatto!" });
                        return true;
                    }
                    else
                    {
                        iStato = StatoConnessione.StandBy;
                        return false;
                    }
                }
                else
                {
                    // Reached when the status read timed out; the second command is never sent.
                    MainForm.Invoke(dAddText, new object[] { "errore!" });
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Sends one fixed command and waits for a reply containing ".\r\n". The 3 s timer is not
        /// extended while partial text arrives, so the whole reply must come within those 3 s.
        /// </summary>
        private bool ClearBSB()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Reset BSB in corso..." });
                iStato = StatoConnessione.WaitRxData;
                WriteComm(new byte[] { 0x03, 0x00, 0x00, 0x03, 0x06, 0x00, 0x00, 0x00 });

                time.Change(3000, Timeout.Infinite);
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(szRispostaPorta);
                        //aspetto il poin dot
                        if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                        {
                            MainForm.Invoke(dAddText, new object[] { "fatto!" });
                            iStato = StatoConnessione.StandBy;
                        }
                    }
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                    return true;
                else
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Same single-command pattern as ClearBSB with a different command. In both upgrade
        /// sequences it runs only for the master, right after ClearBSB.
        /// </summary>
        private bool SetLock()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Lock firmware in corso..." });
                iStato = StatoConnessione.WaitRxData;
                WriteComm(new byte[] { 0x02, 0x00, 0x00, 0x03, 0x05, 0x01, 0x00 });

                time.Change(3000, Timeout.Infinite);
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(szRispostaPorta);
                        //aspetto il poin dot
                        if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                        {
                            MainForm.Invoke(dAddText, new object[] { "fatto!" });
                            iStato = StatoConnessione.StandBy;
                        }
                    }
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                    return true;
                else
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        //esegue reset e start software
        private bool HardwareReset(bool bMaster)
        {
            // Sends the reset command and then always waits the full 3 s: nothing in the loop
            // changes iStato, so only TimerProc ends it by turning Reset into Timeout. Bytes read
            // meanwhile are collected but never examined. With bMaster true the method stops
            // there; otherwise it re-runs Init, sends the start command and waits 3 s more.
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Reset..." });
                iStato = StatoConnessione.Reset;
                // A null return means WriteComm caught an exception while writing.
                if (WriteComm(new byte[] { 0x02, 0x00, 0x00, 0x03, 0x03, 0x00, 0x00 }) == null)
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }

                time.Change(3000, Timeout.Infinite);
                while (iStato == StatoConnessione.Reset)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(szRispostaPorta);
                    }
                }
                // The master branch returns with iStato still Timeout, the timer already disarmed
                // by TimerProc.
                if (bMaster)
                {
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                    return true;
                }
                else
                {
                    //LO SLAVE NON HA LA RISPOSTA
                    if (!Init())
                        return false;
                    // Init has already disarmed the timer on both its success and failure paths.
                    time.Change(Timeout.Infinite, 1000);
                    MainForm.Invoke(dSetText, new object[] { "Start..." });
                    if (WriteComm(new byte[] { 0x04, 0x00, 0x00, 0x03, 0x03, 0x01, 0x00, 0x00, 0x00 }) == null)
                    {
                        iStato = StatoConnessione.StandBy;
                        return false;
                    }
                    //attendo 3 secondi
                    Thread.Sleep(3000);
                    // No reply is read for the start command; the fixed 3 s sleep is the only wait
                    // before success is reported.
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                    iStato = StatoConnessione.StandBy;
                    return true;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Streams Buffer to the device in packets of up to PacketLen bytes, waiting for ".\r\n"
        /// after each and stopping at the first packet that lacks it. Example with a 300-byte
        /// Buffer and PacketLen 128: packets of 128 bytes at 0, 128 at 128 and 44 at 256. The last
        /// packet array is 49 bytes long, with bytes 1 and 2 holding 1 and 0.
        /// </summary>
        private bool Programming()
        {
            DelegateIntParameter dProgress = new DelegateIntParameter(MainForm.SetValue);
            DelegateIntParameter dMaxProgress = new DelegateIntParameter(MainForm.SetMaxValue);
            DelegateVoidParameter dIncProgress = new DelegateVoidParameter(MainForm.IncValue);
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Programmazione in corso..." });
                int iLen = this.PacketLen;
                int iCont = 1; //ogni 20 svolte incremento la barra progress
                int iProg = 0;
                int iPos = 0;
                int iMaxProg;
                do
                {
                    // One progress step per 20 full packets, plus one. For 300 bytes and PacketLen
                    // 128 that is 300 / 128 / 20 + 1 = 0 + 1 = 1.
                    iMaxProg = (Buffer.Length / PacketLen / 20) + 1;
                } while (iMaxProg == 0);
                MainForm.Invoke(dMaxProgress, new object[] { iMaxProg });
                MainForm.Invoke(dProgress, new object[] { iProg });
                while (iPos < Buffer.Length)
                {
                    System.Threading.Thread.Sleep(1);
                    iStato = StatoConnessione.WaitRxData;
                    ///////parametri di programmazione che si possono cambiare dinamicamente////////
                      
                    iLen = (Buffer.Length - iPos) >= PacketLen ? PacketLen : Buffer.Length - iPos;
                    // Packet layout: byte 0 is the data length, bytes 1 and 2 are the position's
                    // high and low byte, byte 3 is zero, the data starts at byte 4, and the last
                    // byte is overwritten by WriteComm. Positions are split into two bytes, so
                    // they only round-trip for offsets below 65536.
                    byte[] arProg = new byte[iLen + 5];
                    //copio nel pacchetto
                    Array.Copy(Buffer, iPos, arProg, 4, iLen);
                    #region inizializzazione
                    // The length is cast to a byte, so PacketLen values up to 255 are carried
                    // intact.
                    arProg[0] = (byte)iLen;
                    arProg[1] = (byte)(iPos / 256);
                    arProg[2] = (byte)(iPos % 256);
                    arProg[3] = 0x00;
                    //inizializzo il checksum a zero
                    arProg[arProg.GetUpperBound(0)] = 0x00;
                    #endregion

                    // The returned text is not kept. If the write throws, WriteComm sets iStato to
                    // Error, which skips the wait loop and breaks the packet loop.
                    WriteComm(arProg);
                    ////////////parametri di programmazione

                    time.Change(3000, Timeout.Infinite);
                    // The 3 s timer covers the first reply chunk, and each chunk that does not yet
                    // contain ".\r\n" stretches it to 10 s.
                    while (iStato == StatoConnessione.WaitRxData)
                    {
                        Thread.Sleep(1);
                        if (MainForm.SerialPort.BytesToRead > 0)
                        {
                            String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                            sbRisposta.Append(szRispostaPorta);
                            //aspetto il poin dot
                            if (sbRisposta.ToString().IndexOf(".\r\n") != -1)
                                iStato = StatoConnessione.StandBy;
                            else
                                time.Change(10000, Timeout.Infinite);
                        }
                    }
                    // A timeout or write error stops the transfer at this packet; the failure path
                    // below resets iStato.
                    if (iStato != StatoConnessione.StandBy)
                        break;
                    //Progress bar////////////////////////////
                    if ((iCont / 20) != iProg)
                    {
                        // iCont counts packets from 1, so iCont / 20 changes at packets 20, 40 and
                        // so on, and IncValue runs once per 20 packets.
                        iProg = iCont / 20;
                        MainForm.Invoke(dIncProgress);
                    }
                    iCont++;
                    iPos = iPos + iLen;
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                {
                    // On success the bar is set to its maximum, which covers the last partial
                    // group of packets.
                    MainForm.Invoke(dProgress, new object[] { iMaxProg });
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                    return true;
                }
                else
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Reads back each packet-sized range of Buffer and compares it with the hex text of the
        /// same bytes. The read command carries the start and end positions, iPos and iPos + iLen -
        /// 1, each as a high and low byte. The reply is expected as the echoed command line, then
        /// one line per 16 bytes with the data after an '='. The first mismatch shows the packet
        /// number and fails.
        /// </summary>
        private bool Verify()
        {
            DelegateIntParameter dProgress = new DelegateIntParameter(MainForm.SetValue);
            DelegateIntParameter dMaxProgress = new DelegateIntParameter(MainForm.SetMaxValue);
            DelegateVoidParameter dIncProgress = new DelegateVoidParameter(MainForm.IncValue);
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Verifica in corso..." });
                int iLen = this.PacketLen;
                int iCont = 1; //ogni 20 svolte incremento la barra progress
                int iProg = 0;
                int iPos = 0;
                int iMaxProg;
                int iLenReadVerify;
                do
                {
                    iMaxProg = (Buffer.Length / PacketLen / 20) + 1;
                } while (iMaxProg == 0);
                MainForm.Invoke(dMaxProgress, new object[] { iMaxProg });
                MainForm.Invoke(dProgress, new object[] { iProg });
                while (iPos < Buffer.Length)
                {
                    ///////parametri di programmazione
                    iLen = (Buffer.Length - iPos) >= PacketLen ? PacketLen : Buffer.Length - iPos;
                    // Number of reply lines expected: iLen / 16 rounded up. Example: iLen 128
                    // gives 8, and iLen 44 gives 2 + 1 = 3.
                    iLenReadVerify = iLen / 16;
                    if (iLen % 16 > 0)
                        iLenReadVerify++;
                    byte[] arVerify = new byte[] { 0x05, 0x00, 0x00, 0x04, (byte)(iPos / 256), (byte)(iPos % 256), (byte)((iPos + iLen - 1) / 256), (byte)((iPos + iLen - 1) % 256), 0x00, 0x00 };

                    iStato = StatoConnessione.WaitRxData;
                    // szCommand is the exact text sent and is used to strip the device's echo. It
                    // is null if the write failed, in which case iStato is already Error and the
                    // wait loop is skipped.
                    String szCommand = WriteComm(arVerify);
                    time.Change(3000, Timeout.Infinite);
                    while (iStato == StatoConnessione.WaitRxData)
                    {
                        Thread.Sleep(1);
                        if (MainForm.SerialPort.BytesToRead > 0)
                        {
                            // Each chunk re-arms the 3 s timer, so a long reply can take longer
                            // overall as long as each gap stays under 3 s.
                            time.Change(3000, Timeout.Infinite);
                            String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                            sbRisposta.Append(szRispostaPorta);
                            // The echo test guards only the Replace below. The splitting and
                            // counting after it run for every chunk received.
                            if (sbRisposta.ToString().StartsWith(szCommand + "\r\n"))
                                sbRisposta.Replace(szCommand + "\r\n", "");
                                String szRispTemp = sbRisposta.ToString().Replace("\r\n", "\n");
                                String[] szRisp = szRispTemp.Split("\n".ToCharArray());
                                // Splitting on \n leaves one empty element after the final line
                                // end, so a complete reply of n lines gives n + 1 parts. With iLen
                                // 44, the wait ends at 4 parts.
                                if (szRisp.Length == iLenReadVerify+1)
                                {
                                    time.Change(Timeout.Infinite, 1000);

                                    // Each data line is cut after its first '=', and the lines are
                                    // joined in order. A line with no '=' stays whole, because
                                    // IndexOf returns -1 and Remove(0, 0) changes nothing.
                                    for (int i = 0; i < szRisp.Length - 1; i++)
                                        szRisp[i] = szRisp[i].Remove(0, szRisp[i].IndexOf("=") + 1);
                                    szRispTemp = String.Join("", szRisp, 0, iLenReadVerify);
                                    // The comparison is exact and case-sensitive against the
                                    // uppercase hex from ConvertToString.
                                    String szBreveTemp = ConvertToString(Buffer, iPos, iLen);
                                    if (szBreveTemp.Equals(szRispTemp))
                                        iStato = StatoConnessione.StandBy;
                                    else
                                    {
                                        iStato = StatoConnessione.Error;
                                        // iCont here is the 1-based number of the failing packet.
                                        MainForm.Invoke(dAddText, new object[] { String.Format(" ... errore: numero pacchetto: {0}", iCont.ToString()) });
                                    }
                                }
                        }
                    }
                    if (iStato != StatoConnessione.StandBy)
                        break;
                    //Progress bar//////////////////////////
                    if ((iCont / 20) != iProg)
                    {
                        iProg = iCont / 20;
                        MainForm.Invoke(dIncProgress);
                    }
                    iCont++;
                    iPos = iPos + iLen;
                }
                time.Change(Timeout.Infinite, 1000);
                if (iStato == StatoConnessione.StandBy)
                {
                    MainForm.Invoke(dProgress, new object[] { iMaxProg });
                    MainForm.Invoke(dAddText, new object[] { "fatto!" });
                    return true;
                }
                else
                    if (iStato == StatoConnessione.Timeout)
                    {
                        iStato = StatoConnessione.StandBy;
                        return false;
                    }
                    else
                    {
                        iStato = StatoConnessione.StandBy;
                        return false;
                    }
            }
            else
                return false;
        }
        /// <summary>
        /// Renders _ilen bytes of b, starting at _ipos, as uppercase two-digit hex with no
        /// separators. Example: bytes 0x0A and 0xFF give "0AFF". Throws IndexOutOfRangeException if
        /// the range runs past the end of b.
        /// </summary>
        String ConvertToString(byte[] b,Int32 _ipos, Int32 _ilen)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < _ilen; i++)
            {
                String szTemp = String.Format("{0:x2}", b[i + _ipos]) ;
                sb.Append(szTemp.ToUpper());
            }
            return sb.ToString();
        }
        /// <summary>
        /// Frames a command as ':' followed by the uppercase hex of every byte, after overwriting
        /// the last byte with a checksum. Example: 01 00 00 03 07 00 sums to 0x0B, so the last byte
        /// becomes 0xF5 and ":0100000307F5" is written. It changes the caller's array and empties
        /// sbRisposta first. It returns the text sent, or null after setting iStato to Error if an
        /// exception occurs.
        /// </summary>
        private String WriteComm(byte[] b)
        {
            if (sbRisposta.Length > 0)
                sbRisposta.Remove(0, sbRisposta.Length);
            try
            {
                StringBuilder sb = new StringBuilder(":");
                int iChecksum = 0;
                for (int i = 0; i < b.Length-1; i++)
                {
                    iChecksum = iChecksum + b[i];
                    iChecksum = iChecksum % 256;
                }
                // The other bytes are summed modulo 256 and the last byte is 256 minus that sum.
                // When the sum is 0, 256 casts to 0, so in every case all bytes of the packet sum
                // to 0 modulo 256.
                b[b.Length - 1] = (byte)(256 - iChecksum);
                for (int i = 0; i < b.Length; i++)
                {
                    String szTemp = String.Format("{0:x2}", b[i]);
                    sb.Append(szTemp.ToUpper());
                }
                MainForm.SerialPort.Write(sb.ToString());
                return sb.ToString();
            }
            catch (Exception)
            {
                iStato = StatoConnessione.Error;
                return null;
            }
        }
        /// <summary>
        /// Checks the slave's current content before it is erased, using two reads. The first reads
        /// positions 0 to 2; a reply of FFFFFF returns true at once, and otherwise the last two
        /// bytes are parsed as a 16-bit value. The second reads five bytes starting nine below that
        /// value and succeeds only if the reply equals UpgradeCode. Any other reply shows a warning
        /// and returns false.
        /// </summary>
        private bool SoftwareVerify()
        {
            DelegateStringParameter dSetText = new DelegateStringParameter(MainForm.SetText);
            DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);

            if (MainForm.SerialPort.IsOpen)
            {
                MainForm.Invoke(dSetText, new object[] { "Verifica compatibilità..." });
                int start = 0;
                int end = 3;
                // start 0 and end 3 give the range 0 to start + end - 1 = 2, which is three bytes.
                byte[] arVerify = new byte[] { 0x05, 0x00, 0x00, 0x04, (byte)(start / 256), (byte)(start % 256), (byte)((start + end - 1) / 256), (byte)((start + end - 1) % 256), 0x00, 0x00 };
                iStato = StatoConnessione.WaitRxData;
                String szCommand = WriteComm(arVerify);
                time.Change(3000, Timeout.Infinite);
                
                while (iStato == StatoConnessione.WaitRxData)
                {
                    Thread.Sleep(1);
                    if (MainForm.SerialPort.BytesToRead > 0)
                    {
                        time.Change(3000, Timeout.Infinite);
                        String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                        sbRisposta.Append(szRispostaPorta);
                        if (sbRisposta.ToString().StartsWith(szCommand + "\r\n"))
                            sbRisposta.Replace(szCommand + "\r\n", "");
                        if (sbRisposta.ToString().IndexOf("\r\n") >= 0)
                        {
                            time.Change(Timeout.Infinite, 1000);
                            String szRisp = sbRisposta.ToString().Replace("\r\n", "");
                            szRisp = szRisp.Remove(0, szRisp.IndexOf("=") + 1);
                            // A blank first reply counts as success without the second read, so
                            // this return leaves iStato at WaitRxData with the timer disarmed. The
                            // next step sets iStato again before it waits.
                            if (szRisp.Equals("FFFFFF"))
                                return true;
                            // Drops the first byte's two hex digits. Example: "02ABCD" leaves
                            // "ABCD", which is parsed as 0xABCD = 43981.
                            szRisp = szRisp.Remove(0, 2);
                            //ottengo la dimensione del firmware
                            start = Int32.Parse(szRisp, System.Globalization.NumberStyles.HexNumber);
                            iStato = StatoConnessione.StandBy;
                        }
                    }
                }
                if (iStato != StatoConnessione.StandBy)
                {
                    iStato = StatoConnessione.StandBy;
                    return false;
                }
                else
                {
                    // The second read covers start - 9 to start - 5. Example: 0xABCD gives the
                    // range 0xABC4 to 0xABC8.
                    start = start - 9;
                    end = 5;
                    byte[] arVerify2 = new byte[] { 0x05, 0x00, 0x00, 0x04, (byte)(start / 256), (byte)(start % 256), (byte)((start + end - 1) / 256), (byte)((start + end - 1) % 256), 0x00, 0x00 };
                    iStato = StatoConnessione.WaitRxData;
                    szCommand = WriteComm(arVerify2);
                    time.Change(3000, Timeout.Infinite);
                    while (iStato == StatoConnessione.WaitRxData)
                    {
                        Thread.Sleep(1);
                        if (MainForm.SerialPort.BytesToRead > 0)
                        {
                            time.Change(3000, Timeout.Infinite);
                            String szRispostaPorta = MainForm.SerialPort.ReadExisting();
                            sbRisposta.Append(szRispostaPorta);
                            if (sbRisposta.ToString().StartsWith(szCommand + "\r\n"))
                                sbRisposta.Replace(szCommand + "\r\n", "");
                            if (sbRisposta.ToString().IndexOf("\r\n") >= 0)
                            {
                                time.Change(Timeout.Infinite, 1000);
                                String szRisp = sbRisposta.ToString().Replace("\r\n", "");
                                szRisp = szRisp.Remove(0, szRisp.IndexOf("=") + 1);
                                // The five bytes come back as ten hex digits, compared exactly and
                                // case-sensitively with UpgradeCode.
                                if (szRisp.Equals(UpgradeCode))
                                    iStato = StatoConnessione.StandBy;
                                else
                                    iStato = StatoConnessione.Error;
                            }
                        }
                    }
                    time.Change(Timeout.Infinite, 1000);
                    if (iStato == StatoConnessione.StandBy)
                        return true;
                    else
                    {
                        MainForm.Invoke(dSetText, new object[] { "Attenzione! Aggiornamento firmware incompatibile con il dispositivo!" });
                        iStato = StatoConnessione.StandBy;
                        return false;
                    }
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Writes one raw byte with no ':' framing or checksum. A write exception is logged to the
        /// console and sets iStato to Error.
        /// </summary>
        private void WriteCommand(byte b)
        {
            byte[] arbuffer = { b };
            try
            {
                MainForm.SerialPort.Write(arbuffer, 0, 1);
            }
            catch (Exception e)
            {
                Console.WriteLine("Si è verificato un errore nell'invio dati.");
                Console.WriteLine("{0}", e.Message);
                iStato = StatoConnessione.Error;
            }
        }
        /// <summary>
        /// Writes the first len bytes of buffer with no framing, handling errors the same way as
        /// WriteCommand.
        /// </summary>
        private void WriteCommBlock(byte[] buffer, int len)
        {
            try
            {
                MainForm.SerialPort.Write(buffer, 0, len);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Si è verificato un errore nell'invio dati.");
                Console.WriteLine("{0}", ex.Message);
                iStato = StatoConnessione.Error;
            }
        }

        /// <summary>
        /// Waits up to 5000 ms for the bytes.
        /// </summary>
        private byte[] ReadCommBlock(int len)
        {
            //attendo per 5 secondi
            return ReadCommBlock(len, 5000);
        }
        /// <summary>
        /// Waits until at least len bytes are buffered, then reads exactly len of them and returns
        /// them, or returns null if TimerProc fires first. The timer is not disarmed on success, so
        /// it fires later and does nothing while iStato is StandBy.
        /// </summary>
        private byte[] ReadCommBlock(int len, int timeout)
        {
            iStato = StatoConnessione.WaitRxData;
            time.Change(timeout , Timeout.Infinite);
            byte[] rxBuffer = new byte[len];
            while (iStato == StatoConnessione.WaitRxData)
            {
                Thread.Sleep(1);
                // Using >= len means a longer arrival is still accepted; the extra bytes stay in
                // the port buffer for the next read.
                if (MainForm.SerialPort.BytesToRead >= len)
                {
                    for (int i = 0; i < len; i++)
                        rxBuffer[i] = (byte)MainForm.SerialPort.ReadByte();
                    iStato = StatoConnessione.StandBy;
                }
            }
            if (iStato == StatoConnessione.StandBy)
                return rxBuffer;
            else
                return null;
        }

        /// <summary>
        /// Runs on a thread-pool thread when the armed watchdog expires, and disarms the timer
        /// first. If the exchange has already finished (StandBy) it does nothing more. Otherwise it
        /// sets iStato to Timeout, which ends the waiting loop. It shows "errore di timeout!" for
        /// every state except Reset, where the timer is how HardwareReset's wait ends.
        /// </summary>
        private void TimerProc(object state)
        {
            time.Change(Timeout.Infinite, 1000);
            if(iStato != StatoConnessione.StandBy)
            {
                if (iStato != StatoConnessione.Reset)
                {
                    DelegateStringParameter dAddText = new DelegateStringParameter(MainForm.AddText);
                    MainForm.Invoke(dAddText, new object[] { "errore di timeout!" });
                }
                iStato = StatoConnessione.Timeout;
            }
        }
        #endregion

        #region Public Property AVR
        /// <summary>
        /// Working image used by Programming and Verify; FullSingleUpgrade and FullDoubleUpgrade
        /// replace it with a copy of BufferMaster or BufferSlave before use.
        /// </summary>
        public byte[] Buffer                
        {
            get { return m_Buffer; }             
            set { m_Buffer = value; }               
        }
        public byte[] BufferMaster
        {
            get { return m_BufferMaster; }
            set { m_BufferMaster = value; }
        }
        public byte[] BufferSlave
        {
            get { return m_BufferSlave; }
            set { m_BufferSlave = value; }
        }
        public String UpgradeCode
        {
            get { return m_UpgradeCode; }
            set { m_UpgradeCode = value; }
        }
        public Boolean StartSlave
        {
            get { return m_StartSlave; }
            set { m_StartSlave = value; }
        }
        #endregion
        #region Public property 8052

        public TYPE_MICRO MasterType
        {
            get { return m_MasterType; }
            set { m_MasterType = value; }
        }

        public TYPE_MICRO SlaveType
        {
            get { return m_SlaveType; }
            set { m_SlaveType = value; }
        }
        /// <summary>
        /// Sum of all BufferMaster bytes, plus all BufferSlave bytes when it is set, taken modulo
        /// 0xFFFFFF (16777215) and shown as at least six uppercase hex digits. Example: master
        /// bytes 0x10 and 0x20 with no slave give 0x30, shown as "000030". A null BufferMaster
        /// gives "000000" even when BufferSlave is set.
        /// </summary>
        public String Checksum
        {
            get
            {
                if ((BufferMaster == null))
                    return "000000";

                int ichecksum = 0;
                for (int i = 0; i < BufferMaster.Length; i++)
                    ichecksum += BufferMaster[i];
                if (BufferSlave != null)
                    for (int i = 0; i < BufferSlave.Length; i++)
                        ichecksum += BufferSlave[i];
                ichecksum = ichecksum % 0xFFFFFF;

                String ret = String.Format("{0:x6}", ichecksum);
                return ret.ToUpper();
            }
        }
        /// <summary>
        /// Same sum over BufferMaster alone. The null result is the four-character "0000", while
        /// computed values have at least six digits.
        /// </summary>
        public String MasterChecksum
        {
            get
            {
                if ((BufferMaster == null))
                    return "0000";

                int ichecksum = 0;
                for (int i = 0; i < BufferMaster.Length; i++)
                    ichecksum += BufferMaster[i];
                ichecksum = ichecksum % 0xFFFFFF;

                String ret = String.Format("{0:x6}", ichecksum);
                return ret.ToUpper();
            }
        }
        /// <summary>
        /// Same sum over BufferSlave alone, giving "0000" when BufferSlave is null.
        /// </summary>
        public String SlaveChecksum
        {
            get
            {
                if ((BufferSlave == null))
                    return "0000";

                int ichecksum = 0;
                for (int i = 0; i < BufferSlave.Length; i++)
                    ichecksum += BufferSlave[i];
                ichecksum = ichecksum % 0xFFFFFF;

                String ret = String.Format("{0:x6}", ichecksum);
                return ret.ToUpper();
            }
        }

        #endregion
    }
}
