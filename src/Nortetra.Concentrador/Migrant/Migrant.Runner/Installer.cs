/*
 * Starts the program: it registers embedded-assembly resolution, then opens the script runner
 * window when there are no arguments, or runs from the command line otherwise. Any exception that
 * reaches Main is shown in a message box.
 */
using Migrant.Lib.Forms.Running;
using System;
using System.Windows.Forms;

namespace Migrant.Runner
{
    public class Installer
    {
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // Form types are used only in the methods called below, so the resolver is
                // registered before those types are loaded.
                Dependencies.Initialize();

                if (args.Length == 0)
                {
                    RunApplication();
                }
                else
                {
                    RunCommandLine(args);
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private static void RunApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(true);
            Application.Run(new ScriptRunnerMainForm());
        }

        private static void RunCommandLine(string[] args)
        {
            // Only the first argument is passed on, and output goes to the console.
            ScriptRunnerMainForm.Run(args[0], Console.WriteLine);
        }
    }
}
