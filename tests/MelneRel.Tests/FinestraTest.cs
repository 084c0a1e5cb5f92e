/*
 * Exercises the main window's menus, buttons and keys, and the settings they save. The persistence
 * tests change a setting in one Programma, check the stored string through Programma.Registro,
 * then start a second Programma and check that the choice is read back. A Scheda is started in
 * every test so that a port exists at start. Tests that close the window rely on Terminato, which
 * waits for the main form to be disposed.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MelneRel.Tests
{
    public class FinestraTest
    {
        public FinestraTest()
        {
            // xUnit builds a new instance for each test, so each test begins with the registry key
            // emptied.
            Programma.AzzeraRegistro();
        }

        [Fact]
        public void BitDiStopSalvatiERiletti()
        {
            using (new Scheda())
            {
                using (Programma p = new Programma())
                {
                    // Two stop bits is the value used when nothing has been saved.
                    Assert.Equal(StopBits.Two, p.Form.SerialPort.StopBits);
                    p.Clicca("MnuStopBit1");
                    Assert.Equal(StopBits.One, p.Esegui(() => p.Form.SerialPort.StopBits));
                    Assert.False(p.Campo<ToolStripMenuItem>("MnuStopBit2").Checked);
                    // The choice is stored as a string, "1" for one stop bit.
                    Assert.Equal("1", Programma.Registro("StopBits"));
                }
                using (Programma p = new Programma())
                {
                    Assert.True(p.Campo<ToolStripMenuItem>("MnuStopBit1").Checked);
                    Assert.Equal(StopBits.One, p.Form.SerialPort.StopBits);
                }
            }
        }

        [Fact]
        public void TrasmissioneSalvataERiletta()
        {
            using (new Scheda())
            {
                using (Programma p = new Programma())
                {
                    p.Clicca("MnuPacket_32");
                    // The packet-length items act as a radio group: choosing 32 unchecks the other
                    // three, and Programmer.PacketLen follows.
                    Assert.Equal(new[] { false, true, false, false }, p.Esegui(() => new[] { "MnuPacket_16", "MnuPacket_32", "MnuPacket_64", "MnuPacket_128" }.Select(m => p.Campo<ToolStripMenuItem>(m).Checked).ToArray()));
                    Assert.Equal("32", Programma.Registro("PacketLen"));
                    Assert.Equal(32, p.Campo<Programmer>("programmer").PacketLen);
                }
                using (Programma p = new Programma())
                {
                    Assert.True(p.Campo<ToolStripMenuItem>("MnuPacket_32").Checked);
                    Assert.Equal(32, p.Campo<Programmer>("programmer").PacketLen);
                }
            }
        }

        [Fact]
        public void PortaSceltaSalvataERiletta()
        {
            using (new Scheda())
            {
                // A second pty with nothing behind it, so the program lists two ports.
                using (new Scheda(porta: "/dev/ttyACM1", comando: "sleep 600"))
                {
                    using (Programma p = new Programma())
                    {
                        // Changing the combo box selection is enough to switch the port and save
                        // it.
                        p.Esegui(() => p.Campo<ComboBox>("ComboBoxPort").SelectedItem = "/dev/ttyACM1");
                        Assert.Equal("/dev/ttyACM1", p.Form.SerialPort.PortName);
                        Assert.Equal("/dev/ttyACM1", Programma.Registro("ComPort"));
                    }
                    using (Programma p = new Programma())
                        Assert.Equal("/dev/ttyACM1", p.Esegui(() => p.Campo<ComboBox>("ComboBoxPort").SelectedItem));
                }
                // la porta salvata non c'è più: si torna alla prima
                using (Programma p = new Programma())
                {
                    Assert.Equal("/dev/ttyACM0", p.Esegui(() => p.Campo<ComboBox>("ComboBoxPort").SelectedItem));
                    // The fallback also overwrites the saved value.
                    Assert.Equal("/dev/ttyACM0", Programma.Registro("ComPort"));
                }
            }
        }

        [Fact]
        public void AiutoConESenzaSlave()
        {
            using (new Scheda())
            using (Programma p = new Programma())
            {
                // Opened through BeginInvoke so that the test can read the instructions dialog and
                // close it.
                p.Clicca("MnuInstruction", true);
                Assert.Contains("connettore a pettine FPE", p.Rispondi("OK"));
                p.Esegui(() => p.Campo<Programmer>("programmer").BufferSlave = null);
                p.Clicca("MnuInstruction", true);
                string s = p.Rispondi("OK");
                Assert.Contains("Cliccare sul pulsante Aggiorna", s);
                // Without a slave image, the instructions leave out the FPE connector step.
                Assert.DoesNotContain("FPE", s);
            }
        }

        [Fact]
        public void InfoMostraDispositivoEVersione()
        {
            using (new Scheda())
            using (Programma p = new Programma())
            {
                p.Clicca("MnuInfo", true);
                // Rispondi matches the button text exactly, and this dialog's button reads "Ok",
                // not "OK".
                string s = p.Rispondi("Ok");
                Assert.Contains("AMICA Plus 2009", s);
                Assert.Contains(p.Form.FileVersion, s);
            }
        }

        [Fact]
        public void CtrlF2MostraDimensioniEChecksum()
        {
            using (new Scheda())
            using (Programma p = new Programma())
            {
                Programmer programmer = p.Campo<Programmer>("programmer");
                Func<string> ctrlF2 = () =>
                {
                    // OnKeyDown is protected, so the key press is fed in through reflection.
                    // Esegui makes it run on the UI thread.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(p.Form, new object[] { new KeyEventArgs(Keys.Control | Keys.F2) });
                    return p.Campo<ToolStripStatusLabel>("StatusLabelDescrizione").Text;
                };
                Assert.Equal(String.Format("MASTER: 4000 bytes - cks {0}  |  SLAVE: 2500 bytes - cks {1}", programmer.MasterChecksum, programmer.SlaveChecksum), p.Esegui(ctrlF2));
                // A second Ctrl+F2 clears the label, so the key toggles the display.
                Assert.Equal("", p.Esegui(ctrlF2));
                programmer.BufferSlave = null;
                // With no slave image, only the master part is shown.
                Assert.Equal("MASTER: 4000 bytes - cks " + programmer.MasterChecksum, p.Esegui(ctrlF2));
            }
        }

        [Fact]
        public void EsciChiudeLaFinestra()
        {
            using (new Scheda())
            {
                foreach (string comando in new[] { "BtnEsci", "MnuExit" })
                {
                    using (Programma p = new Programma())
                    {
                        // Clicked through BeginInvoke so the test is not blocked. Terminato then
                        // waits up to ten seconds for the form to be disposed.
                        p.Clicca(comando, true);
                        Assert.True(p.Terminato());
                    }
                }
            }
        }

        [Fact]
        public void ChiusuraRifiutataDuranteAggiornamento()
        {
            using (new Scheda(comando: "sleep 600"))
            using (Programma p = new Programma())
            {
                p.Clicca("BtnUpgrade", true);
                p.Rispondi("OK");
                p.Rispondi("OK");
                // l'aggiornamento è in corso: attende la risposta della scheda
                p.Esegui(() => { p.Form.Close(); return 0; });
                // One second without disposal shows that the close was refused.
                Assert.False(p.Terminato(1000));
                // With no board answering, this dialog is the timeout error, as in
                // PortaSenzaScheda. Joining tr ensures the update thread has ended before the
                // window is closed again.
                p.Rispondi("OK");
                p.Campo<Thread>("tr").Join();
                p.Clicca("BtnEsci", true);
                Assert.True(p.Terminato());
            }
        }
    }
}
