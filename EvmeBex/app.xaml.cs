/*
 * Launches a helper executable from the program's own folder, waits for it, then shuts down with
 * the helper's exit code. With no arguments it runs ManuSelector.exe; with exactly one it runs
 * srchupdt.exe and forwards that argument as a single quoted value.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;

namespace EvmeBex
{
    public partial class App : System.Windows.Application
    {
        private void Application_Startup(object sender, System.Windows.StartupEventArgs e)
        {
            // Stays -1 when two or more arguments are given, because neither branch then runs.
            int ExitCode = -1;
            string[] CmdLineArgs = Environment.GetCommandLineArgs();
            // Element zero is the program's own path, so a length of one means nothing else was
            // passed.
            if (CmdLineArgs.Length <= 1)	// No command-line arguments
            {
                // Helpers are found beside the running assembly, not in the current directory.
                string WorkingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Process SelMan = Process.Start(new ProcessStartInfo()
                    {
                        FileName         = Path.Combine(WorkingDir, "ManuSelector.exe"),
                        Verb             = "Open",
                        WorkingDirectory = WorkingDir
                    });
                
                // Blocks startup until the helper ends, keeping the application open meanwhile.
                SelMan.WaitForExit();
                if (SelMan.HasExited) { ExitCode = SelMan.ExitCode; }
            }
            else if (CmdLineArgs.Length == 2)
            {
                string WorkingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                Process SchUpdt  = Process.Start(new ProcessStartInfo()
                    {
                        FileName         = Path.Combine(WorkingDir, "srchupdt.exe"),
                        // Quoted whole for Windows command-line parsing, so a value with spaces stays
                        // one argument: inner double quotes are escaped, and backslashes before them
                        // or before the closing quote are doubled.
                        Arguments        = "\"" + Regex.Replace(Regex.Replace(CmdLineArgs[1], @"(\\*)""", @"$1$1\"""), @"(\\+)\z", "$1$1") + "\"",
                        Verb             = "Open",
                        WorkingDirectory = WorkingDir
                    });
                
                SchUpdt.WaitForExit();
                if (SchUpdt.HasExited) { ExitCode = SchUpdt.ExitCode; }
            }

            // Ends the application with the helper's exit code as its own.
            Shutdown(ExitCode);
        }
    }
}
