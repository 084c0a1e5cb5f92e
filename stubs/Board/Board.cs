// Stand-in della scheda AMICA (un dispositivo che qui manca): i bootloader seriali del master
// e, se presente, dello slave, come li legge Programmer.cs. Legge i comandi da stdin e risponde
// su stdout; socat li collega a una pseudo-terminale (vedi README). Una riga per record su stderr.
using System;
using System.IO;
using System.Text;

namespace MelneRel.Stubs
{
    class Micro
    {
        public string Nome;
        public bool Is64k;
        public byte[] Flash;
        public byte Hardware;       // bit 0x40 = BLJB
        public byte Bsb = 0xFF;
        public byte Sicurezza;
        public bool Sync;           // ha ricevuto "U"
        public bool Uscito;         // ha lasciato il bootloader

        public Micro(string nome, string tipo, string immagine)
        {
            Nome = nome;
            Is64k = tipo == "64K";
            Flash = new byte[Is64k ? 0x10000 : 0x8000];
            Cancella();
            if (immagine != null)
                File.ReadAllBytes(immagine).CopyTo(Flash, 0);
        }

        // flash vuota: tutti i byte a FF
        void Cancella()
        {
            for (int i = 0; i < Flash.Length; i++)
                Flash[i] = 0xFF;
        }

        // esegue un record e restituisce la risposta (null se il micro non risponde)
        public string Esegui(int indirizzo, byte tipo, byte[] d)
        {
            switch (tipo)
            {
            case 0x00:
                Array.Copy(d, 0, Flash, indirizzo, d.Length);
                Log("scrittura {0} byte a {1:X4}", d.Length, indirizzo);
                return ".\r\n";
            case 0x03:
                if (d[0] == 0x07)
                {
                    Cancella();
                    Sicurezza = 0;
                    Log("cancellazione completa");
                }
                else if (d[0] == 0x0A && d[1] == 0x04)
                {
                    Hardware = (byte)((Hardware & ~0x40) | (d[2] != 0 ? 0x40 : 0));
                    Log("BLJB = {0}", d[2]);
                }
                else if (d[0] == 0x06 && d[1] == 0x00)
                {
                    Bsb = 0;
                    Log("BSB = 0");
                }
                else if (d[0] == 0x05)
                {
                    Sicurezza = d[1];
                    Log("livello di sicurezza {0}", d[1]);
                }
                else if (d[0] == 0x03 && d[1] == 0x00)
                {
                    // il micro da 32K ignora il reset e attende di nuovo la sincronizzazione
                    Uscito = Is64k;
                    Sync = false;
                    Log(Is64k ? "reset: lascia il bootloader" : "reset ignorato: attende la sincronizzazione");
                    return null;
                }
                else if (d[0] == 0x03 && d[1] == 0x01)
                {
                    Uscito = true;
                    Log("avvio applicazione da {0:X2}{1:X2}: lascia il bootloader", d[2], d[3]);
                    return null;
                }
                else
                {
                    Log("comando 03 {0:X2} sconosciuto", d[0]);
                    return null;
                }
                return ".\r\n";
            case 0x04:
                int inizio = d[0] * 256 + d[1];
                int fine = d[2] * 256 + d[3];
                if (d[4] == 0x01)
                {
                    Log("blank check {0:X4}-{1:X4}", inizio, fine);
                    for (int i = inizio; i <= fine; i++)
                        if (Flash[i] != 0xFF)
                            return String.Format("{0:X4}\r\n", i);
                    return ".\r\n";
                }
                Log("lettura {0:X4}-{1:X4}", inizio, fine);
                StringBuilder sb = new StringBuilder();
                for (int i = inizio; i <= fine; i += 16)
                {
                    sb.AppendFormat("{0:X4}=", i);
                    for (int j = i; j <= fine && j < i + 16; j++)
                        sb.AppendFormat("{0:X2}", Flash[j]);
                    sb.Append("\r\n");
                }
                return sb.ToString();
            case 0x05:
                Log("lettura byte hardware {0:X2}", Hardware);
                return String.Format("{0:X2}.\r\n", Hardware);
            }
            Log("record di tipo {0:X2} sconosciuto", tipo);
            return null;
        }

        public void Log(string formato, params object[] args)
        {
            Console.Error.WriteLine(Nome + ": " + String.Format(formato, args));
        }
    }

    static class Board
    {
        static Stream Ingresso = Console.OpenStandardInput();
        static Stream Uscita = Console.OpenStandardOutput();

        // uso: Board.exe [--senza-slave] [--master 32K|64K] [--slave 32K|64K] [--flash-master FILE] [--flash-slave FILE]
        static void Main(string[] args)
        {
            System.Resources.ResourceManager res = new System.Resources.ResourceManager("MelneRel.Properties.Resources", typeof(MelneRel.Programmer).Assembly);
            string tipoMaster = res.GetString("TipoMaster"), tipoSlave = res.GetString("TipoSlave");
            string flashMaster = null, flashSlave = null;
            bool slave = true;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                case "--senza-slave": slave = false; break;
                case "--master": tipoMaster = args[++i]; break;
                case "--slave": tipoSlave = args[++i]; break;
                case "--flash-master": flashMaster = args[++i]; break;
                case "--flash-slave": flashSlave = args[++i]; break;
                }
            }

            Micro[] micro = slave
                ? new Micro[] { new Micro("MASTER", tipoMaster, flashMaster), new Micro("SLAVE", tipoSlave, flashSlave) }
                : new Micro[] { new Micro("MASTER", tipoMaster, flashMaster) };
            int linea = 0;
            int c;
            while ((c = Ingresso.ReadByte()) != -1)
            {
                // quando il micro sulla linea lascia il bootloader, la linea passa al successivo
                if (linea < micro.Length && micro[linea].Uscito)
                    linea++;
                if (linea >= micro.Length)
                    continue;
                Micro m = micro[linea];
                if (c == 'U' && !m.Sync)
                {
                    m.Sync = true;
                    m.Log("sincronizzazione");
                    Scrivi("U");
                }
                else if (c == ':' && m.Sync)
                {
                    byte[] record = new byte[1];
                    record[0] = LeggiByte();
                    Array.Resize(ref record, record[0] + 5);
                    int somma = record[0];
                    for (int i = 1; i < record.Length; i++)
                        somma += record[i] = LeggiByte();
                    if (somma % 256 != 0)
                    {
                        m.Log("checksum errato");
                        Scrivi("X\r\n");
                        continue;
                    }
                    byte[] dati = new byte[record[0]];
                    Array.Copy(record, 4, dati, 0, dati.Length);
                    string risposta = m.Esegui(record[1] * 256 + record[2], record[3], dati);
                    if (risposta != null)
                        Scrivi(risposta);
                }
            }
        }

        static byte LeggiByte()
        {
            char[] hex = { (char)Ingresso.ReadByte(), (char)Ingresso.ReadByte() };
            return Convert.ToByte(new string(hex), 16);
        }

        static void Scrivi(string s)
        {
            byte[] b = Encoding.ASCII.GetBytes(s);
            Uscita.Write(b, 0, b.Length);
            Uscita.Flush();
        }
    }
}
