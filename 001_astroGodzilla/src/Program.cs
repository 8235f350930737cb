/*
 * Starts the Windows Forms program with en-US as the culture of later threads and of this one,
 * then runs the main form, kept in Globals.form.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace astroGodzilla
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Globals.form = new MainForm();
            Application.Run(Globals.form);
        }
    }
}
