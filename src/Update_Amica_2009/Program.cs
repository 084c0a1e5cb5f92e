/*
 * Entry point that runs MainForm on a single-threaded apartment thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace MelneRel
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
