using System;
using System.Windows.Forms;

namespace CustomerApp {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Runs the tray form; the message loop ends when this form closes.
            Application.Run(new CustomerAppUI());
        }
    }
}
