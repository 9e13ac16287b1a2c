/*
 * Runs the Installer form as the application's window, with visual styles, until it closes.
 */
using System;
using System.Windows.Forms;

namespace FMSuite.Installer
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Installer());
        }
    }
}
