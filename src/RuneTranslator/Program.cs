using System;
using System.Windows.Forms;

namespace RuneTranslator {
    /// <summary>
    /// Starts RuneTranslator with its main window.
    /// </summary>
    public static class Program {
        [STAThread]
        public static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
