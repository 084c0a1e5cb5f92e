using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

// le prove usano tutte /dev/ttyACM0 e il registro: una alla volta
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MelneRel.Tests
{
    /// <summary>
    /// una scheda nuova (stubs/Board) collegata da socat alla porta indicata;
    /// con comando "sleep 600" la porta non ha nessuna scheda dietro; Log raccoglie le righe della scheda
    /// </summary>
    sealed class Scheda : IDisposable
    {
        /// <summary>
        /// Board.exe is expected next to the test assembly.
        /// </summary>
        public static string Board = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Board.exe");
        public StringBuilder Log = new StringBuilder();
        Process socat;
        string porta;

        public Scheda(string argomenti = "", string porta = "/dev/ttyACM0", string comando = null)
        {
            this.porta = porta;
            // A given comando replaces the whole board process, and argomenti is ignored then.
            string exec = comando ?? "mono " + Board + " " + argomenti;
            // socat creates a pseudo-terminal with a symlink at porta. rawer passes bytes
            // unchanged. The board's stderr lines arrive on socat's stderr.
            socat = Process.Start(new ProcessStartInfo("socat", String.Format("pty,link={0},rawer \"EXEC:{1}\"", porta, exec)) { UseShellExecute = false, RedirectStandardError = true });
            // The handler runs on another thread while tests read Log, hence the lock.
            socat.ErrorDataReceived += (s, e) => { lock (Log) Log.AppendLine(e.Data); };
            socat.BeginErrorReadLine();
            // The program lists ports at start, so the link must exist before it is launched.
            while (!File.Exists(porta))
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            // SIGTERM: socat rimuove il collegamento e chiude la scheda
            Process.Start("kill", socat.Id.ToString()).WaitForExit();
            // Waiting here removes the link before the next test creates one with the same name.
            socat.WaitForExit();
        }
    }

    /// <summary>
    /// il programma avviato da Program.Main su un thread STA; le finestre modali
    /// ricevono la risposta come da un utente
    /// </summary>
    sealed class Programma : IDisposable
    {
        public MainForm Form;
        /// <summary>
        /// These are windows already answered, so one still closing is not answered twice.
        /// </summary>
        HashSet<Form> risposte = new HashSet<Form>();

        /// <summary>
        /// The static constructor runs before the first window is opened.
        /// </summary>
        static Programma()
        {
            // il metodo di input X (XIM) di Mono va in crash quando più thread aprono e chiudono finestre
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
        }

        public Programma()
        {
            // Main is invoked with no arguments, so it must take none. A background thread does
            // not keep the test process alive.
            Thread thread = new Thread(() => typeof(MainForm).Assembly.EntryPoint.Invoke(null, null));
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // This blocks until the main window is shown, up to 60 s.
            Form = (MainForm)Attendi(f => f is MainForm);
        }

        public static void AzzeraRegistro()
        {
            // CreateSubKey makes the key on first use. Only the values are deleted, so Registro
            // always finds the key afterwards.
            using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(@"Software\Dalvidor\Upgrade"))
                foreach (string nome in rk.GetValueNames())
                    rk.DeleteValue(nome);
        }

        public static string Registro(string nome)
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Dalvidor\Upgrade"))
                return (string)rk.GetValue(nome);
        }

        public T Campo<T>(string nome)
        {
            // The field is found by name: if it is renamed in MainForm, GetField gives null and
            // the test fails at run time.
            return (T)typeof(MainForm).GetField(nome, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public T Esegui<T>(Func<T> f)
        {
            // This runs on the window's thread and waits for the result.
            return (T)Form.Invoke(f);
        }

        /// <summary>
        /// clic su un pulsante o una voce di menu; con modale, senza attendere le finestre che apre
        /// </summary>
        public void Clicca(string nome, bool modale = false)
        {
            object c = Campo<object>(nome);
            Action clic = () =>
            {
                if (c is Button)
                    ((Button)c).PerformClick();
                else
                    ((ToolStripItem)c).PerformClick();
            };
            // PerformClick blocks until a modal window closes, so a modal click must not wait.
            if (modale)
                Form.BeginInvoke(clic);
            else
                Form.Invoke(clic);
        }

        /// <summary>
        /// attende la prossima finestra modale con il pulsante indicato, ne legge il testo e preme il pulsante
        /// </summary>
        public string Rispondi(string pulsante)
        {
            Func<Form, Button> bottone = x => Controlli(x).OfType<Button>().FirstOrDefault(b => b.Text == pulsante);
            // The main window and windows already answered are skipped, and a window counts only
            // once it shows the wanted button.
            Form f = Attendi(x => x != Form && x.Visible && !risposte.Contains(x) && bottone(x) != null);
            risposte.Add(f);
            return (string)f.Invoke(new Func<string>(() =>
            {
                FieldInfo msgbox = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // A Mono message box keeps its text in msgbox_text. Other windows, such as
                // MessageForm, give all their control texts, one per line.
                string testo = msgbox != null ? (string)msgbox.GetValue(f) : String.Join("\n", Controlli(f).Select(c => c.Text));
                // The click happens in the same Invoke, so the text is read before the window
                // closes.
                bottone(f).PerformClick();
                return testo;
            }));
        }

        static IEnumerable<Control> Controlli(Control padre)
        {
            foreach (Control c in padre.Controls)
            {
                yield return c;
                foreach (Control figlio in Controlli(c))
                    yield return figlio;
            }
        }

        /// <summary>
        /// attende una finestra mostrata (Load e Shown eseguiti, campo shown_raised di Mono) che soddisfa la condizione
        /// </summary>
        public static Form Attendi(Func<Form, bool> condizione)
        {
            FieldInfo mostrata = typeof(Form).GetField("shown_raised", BindingFlags.NonPublic | BindingFlags.Instance);
            // 1200 tries of 50 ms give at most 60 s.
            for (int i = 0; i < 1200; i++)
            {
                try
                {
                    // OpenForms changes while windows open and close. The copy can still fail, and
                    // then the next try repeats it.
                    Form f = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(x => (bool)mostrata.GetValue(x) && condizione(x));
                    if (f != null)
                        return f;
                }
                catch (InvalidOperationException)
                {
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("finestra non comparsa");
        }

        /// <summary>
        /// attende che il programma termini (la finestra principale chiusa)
        /// </summary>
        public bool Terminato(int millisecondi = 10000)
        {
            // The default of 10000 ms gives 200 checks of 50 ms.
            for (int i = 0; i < millisecondi / 50 && !Form.IsDisposed; i++)
                Thread.Sleep(50);
            return Form.IsDisposed;
        }

        public void Dispose()
        {
            // la chiusura è rifiutata finché il thread di aggiornamento non è terminato: si riprova
            for (int i = 0; i < 20 && !Form.IsDisposed; i++)
            {
                try
                {
                    Form.BeginInvoke(new Action(Form.Close));
                }
                catch (InvalidOperationException)
                {
                }
                Terminato(500);
            }
        }
    }
}
