using System;
using System.Windows.Forms;

namespace ZENVIREX.MFPM.PrinterTest
{
    static class Program
    {
        /// <summary>
        /// Opens the printer test window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new TestCollect());
        }
    }
}
