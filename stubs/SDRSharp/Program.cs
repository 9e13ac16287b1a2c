// Stand-in for the radio host program's start.
using System;
using System.Windows.Forms;

namespace SDRSharp
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
