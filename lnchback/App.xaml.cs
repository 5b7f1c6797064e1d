/*
 * Passes the application's own command-line arguments to a fixed executable launched through
 * hidden PowerShell, waits for it to finish, and shuts the application down with that process's
 * exit code, or -1 if launching or waiting fails.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Text;
using System.Text.RegularExpressions;

namespace lnchback
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            int exitCode = -1;

            try
            {
                // Each argument becomes a single-quoted PowerShell string followed by a space, so
                // the arguments it's and x become 'it''s' 'x' .
                StringBuilder arguments = new StringBuilder();
                if (e != null && e.Args != null)
                    if (e.Args.Length > 0)
                        foreach (string arg in e.Args)
                            arguments.AppendFormat(@"'{0}' ", QuoteArgument(arg));
                const string command = @"-Command PanasonicPcManualSelector.exe ";
                Process hostProcess = Process.Start(new ProcessStartInfo()
                {
                    Arguments = command + arguments.ToString() ,
                    FileName = @"PowerShell.exe",
                    Verb = @"Open",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    CreateNoWindow = true,
                    UseShellExecute = false  // use create_no_window instead of offloading SW_HIDE to shellapi
                });
                hostProcess.WaitForExit();
                if (hostProcess.HasExited)
                    exitCode = hostProcess.ExitCode;
            }
            catch (Exception)
            {
                // Any failure, such as PowerShell not being found, exits with -1.
                exitCode = -1;
            }

            Shutdown(exitCode);
        }

        // Escapes a value for a single-quoted PowerShell string that is itself passed on a Windows command line.
        private static string QuoteArgument(string arg)
        {
            string value = (arg ?? string.Empty).Replace("'", "''");
            // Backslashes before a double quote are doubled and the quote gets a backslash, so
            // a\"b becomes a\\\"b.
            return Regex.Replace(value, @"(\\*)""", @"$1$1\""");
        }
    }
}
