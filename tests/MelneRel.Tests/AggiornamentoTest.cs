/*
 * Drives the firmware update end to end against the board stub. Each test starts a Scheda on the
 * pty, launches the program through Programma, clicks BtnUpgrade without waiting, and then answers
 * the modal dialogs one at a time, checking their texts. Rispondi returns the text of the dialog
 * it has just closed, so the calls must follow the order in which the program opens its dialogs.
 * Some tests change the Programmer's buffers on the UI thread before clicking, and some read the
 * board's stderr lines through Scheda.Log.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace MelneRel.Tests
{
    public class AggiornamentoTest
    {
        const string Successo = "Aggiornamento eseguito con successo.";
        const string Errore = "Si è verificato il sequente errore durante l'aggiornamento del firmware.";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with no values under the
        /// program's registry key.
        /// </summary>
        public AggiornamentoTest()
        {
            Programma.AzzeraRegistro();
        }

        // Aggiorna, OK alle finestre dei passi indicati, poi il testo del messaggio finale
        static string Aggiorna(Programma p, int passi)
        {
            // The click goes through BeginInvoke, so the call returns while the first dialog is
            // still open. With passi 2, the third dialog is the one whose text is returned.
            p.Clicca("BtnUpgrade", true);
            for (int i = 0; i < passi; i++)
                p.Rispondi("OK");
            return p.Rispondi("OK");
        }

        [Fact]
        public void AggiornaMasterESlave()
        {
            using (new Scheda())
            using (Programma p = new Programma())
            {
                p.Clicca("BtnUpgrade", true);
                // With both micros, the program shows four dialogs in this order, and the last one
                // gives the outcome.
                Assert.Contains("collegare la scheda da aggiornare (spenta)", p.Rispondi("OK"));
                Assert.Contains("Accendere la scheda", p.Rispondi("OK"));
                Assert.Contains("connettore a pettine FPE", p.Rispondi("OK"));
                Assert.StartsWith(Successo, p.Rispondi("OK"));
            }
        }

        [Fact]
        public void AggiornaSoloMaster()
        {
            using (new Scheda("--senza-slave"))
            using (Programma p = new Programma())
            {
                // Runs on the UI thread. With no slave image, the sequence shrinks to two dialogs.
                p.Esegui(() => p.Campo<Programmer>("programmer").BufferSlave = null);
                p.Clicca("BtnUpgrade", true);
                Assert.Contains("Accendere la scheda.", p.Rispondi("OK"));
                Assert.StartsWith(Successo, p.Rispondi("OK"));
            }
        }

        // l'immagine lascia un solo byte dopo i pacchetti interi: anche quello è scritto e verificato
        [Fact]
        public void AggiornaUltimoByteDopoIPacchetti()
        {
            using (Scheda scheda = new Scheda("--senza-slave"))
            using (Programma p = new Programma())
            {
                p.Esegui(() =>
                {
                    Programmer programmer = p.Campo<Programmer>("programmer");
                    programmer.BufferSlave = null;
                    // 3969 is 3968 plus one, and 3968 is a multiple of 16, 32, 64 and 128.
                    // Whatever the packet length, one byte is left over at address 3968, which is
                    // 0F80, and the board log must show both its write and its verification read.
                    programmer.BufferMaster = programmer.BufferMaster.Take(3969).ToArray();
                    // Esegui takes a Func, so the block returns a dummy value.
                    return 0;
                });
                Assert.StartsWith(Successo, Aggiorna(p, 1));
                Assert.Contains("MASTER: scrittura 1 byte a 0F80", scheda.Log.ToString());
                Assert.Contains("MASTER: lettura 0F80-0F80", scheda.Log.ToString());
            }
        }

        // la scheda si scollega mentre lo slave è in programmazione: la scrittura sulla porta fallisce
        [Fact]
        public void SchedaScollegataDuranteAggiornamento()
        {
            using (Scheda scheda = new Scheda())
            using (Programma p = new Programma())
            {
                p.Clicca("BtnUpgrade", true);
                for (int i = 0; i < 3; i++)
                    p.Rispondi("OK");
                ToolStripStatusLabel stato = p.Campo<ToolStripStatusLabel>("StatusLabelDescrizione");
                // Polls from the test thread until the status label shows that the erase phase has
                // begun.
                while (!p.Esegui(() => stato.Text.StartsWith("Cancellazione")))
                    Thread.Sleep(1);
                // la finestra resta occupata: l'aggiornamento si ferma alla prossima Invoke e la scheda si scollega
                p.Esegui(() => { Thread.Sleep(500); scheda.Dispose(); return 0; });
                Assert.StartsWith(Errore, p.Rispondi("OK"));
            }
        }

        // lo slave contiene già il firmware di serie, con il codice di una centrale P09 o PG09
        [Theory]
        [InlineData("1337811074", Successo)]
        [InlineData("3351208945", "Attenzione! Aggiornamento firmware incompatibile con il dispositivo!")]
        public void VerificaCompatibilitaSlave(string codice, string atteso)
        {
            byte[] slave = (byte[])new ResourceManager("MelneRel.Properties.Resources", typeof(MainForm).Assembly).GetObject("SlaveProg");
            // Writes the ten hex digits as five bytes at offsets F7 to FB. For "1337811074", those
            // bytes are 13, 37, 81, 10 and 74.
            for (int i = 0; i < 5; i++)
                slave[0x100 - 9 + i] = Convert.ToByte(codice.Substring(2 * i, 2), 16);
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, slave);
            // The board starts with its slave flash already holding the patched image. The verdict
            // is the dialog that follows the three step dialogs.
            using (new Scheda("--flash-slave " + file))
            using (Programma p = new Programma())
                Assert.Contains(atteso, Aggiorna(p, 3));
            File.Delete(file);
        }

        [Fact]
        public void PortaSenzaScheda()
        {
            // socat creates the pty, but nothing answers on it. After the connect and power-on
            // dialogs the program times out, so the third dialog is the error.
            using (new Scheda(comando: "sleep 600"))
            using (Programma p = new Programma())
            {
                string s = Aggiorna(p, 2);
                Assert.StartsWith(Errore, s);
                Assert.Contains("errore di timeout!", s);
            }
        }

        [Fact]
        public void PortaNonApribile()
        {
            Programma p;
            // The pty exists while the program starts, so it is listed and selected. It is gone by
            // the time the update tries to open it.
            using (new Scheda())
                p = new Programma();
            using (p)
                Assert.StartsWith("Errore apertura porta", Aggiorna(p, 1));
        }

        [Fact]
        public void AnnullaNonAvviaNulla()
        {
            using (new Scheda())
            using (Programma p = new Programma())
            {
                p.Clicca("BtnUpgrade", true);
                Assert.Contains("collegare la scheda", p.Rispondi("Annulla"));
                // Gives a wrongly started update time to show its next dialog, so that the checks
                // below would catch it. A null tr means no update thread was created.
                Thread.Sleep(500);
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToArray(), f => f is MessageForm && f.Visible);
                Assert.Null(p.Campo<Thread>("tr"));
                Assert.False(p.Form.SerialPort.IsOpen);
            }
        }
    }
}
