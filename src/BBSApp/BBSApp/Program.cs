/*
 * Starts the form only if no other process holds the named mutex, and releases the mutex after the
 * form closes.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace BBSApp
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            bool NewInstanceRequest = true;
            bool IsSingleInstance;

            // IsSingleInstance is true only if this call created the mutex and so owns it.
            Mutex NyInstans = new Mutex(NewInstanceRequest, "RenvadorApp", out IsSingleInstance);
            

            if (!IsSingleInstance)
            {
                MessageBox.Show("NetsApp ser ut til å kjøre allerede");
                Application.Exit();
            }
            else
            {

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new MainForm());
            }

            //Frigir mutex når programmet avsluttes
            if (IsSingleInstance)
            {
                // Only the owning thread may release the mutex.
                NyInstans.ReleaseMutex();
            }

        }
    }
}
