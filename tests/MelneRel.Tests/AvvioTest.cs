/*
 * Checks what the main window shows right after start with no saved settings: the title, the
 * sorted port list, the Scheda pty selected, and the image checksum in the status bar.
 */
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace MelneRel.Tests
{
    public class AvvioTest
    {
        [Fact]
        public void MainFormCaricaLeRisorse()
        {
            Programma.AzzeraRegistro();
            using (new Scheda())
            using (Programma p = new Programma())
            {
                Assert.Equal("Aggiornamento firmware AMICA Plus 2009 vers. 4.0", p.Esegui(() => p.Form.Text));
                ComboBox porte = p.Campo<ComboBox>("ComboBoxPort");
                Assert.Equal(SerialPort.GetPortNames().OrderBy(s => s), p.Esegui(() => porte.Items.Cast<string>().ToArray()));
                // /dev/ttyACM0 is the pty that the Scheda has just created.
                Assert.Equal("/dev/ttyACM0", p.Esegui(() => porte.SelectedItem));
                Assert.Equal("Checksum: " + p.Campo<Programmer>("programmer").Checksum, p.Esegui(() => p.Campo<ToolStripStatusLabel>("StatusLabelChecksum").Text));
            }
        }
    }
}
