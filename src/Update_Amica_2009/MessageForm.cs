/*
 * Shows one step of the update sequence: the constructor picks a picture and an instruction text
 * from the step number it is given. Steps 1 and 2 each have their own pair, and every other value
 * shares the third.
 */
using System.Windows.Forms;

namespace MelneRel
{
    public partial class MessageForm : Form
    {
        /// <summary>
        /// mostra l'immagine e l'istruzione del passo indicato della sequenza di aggiornamento
        /// </summary>
        public MessageForm(int step)
        {
            // Runs before the switch so the designer-built picture box and label exist when their
            // image and text are set.
            InitializeComponent();

            switch (step)
            {
                case 1:
                    PictureProg.Image = global::MelneRel.Properties.Resources.PROG1;
                    LabelMessage.Text = "Prima di iniziare, collegare la scheda da aggiornare (spenta) al PC tramite il cavo seriale di programmazione.";
                    break;
                case 2:
                    PictureProg.Image = global::MelneRel.Properties.Resources.PROG2;
                    LabelMessage.Text = "Accendere la scheda per aggiornare il firmware del master.";
                    break;
                // Catches 3 and any other value, including zero or negative numbers. For example,
                // step 7 also shows PROG3 and the slave instruction.
                default:
                    PictureProg.Image = global::MelneRel.Properties.Resources.PROG3;
                    LabelMessage.Text = "Spostare il connettore del cavo di programmazione sul connettore a pettine FPE per aggiornare il firmware dello slave.";
                    break;
            }
        }
    }
}
