/*
 * Runs a program from the executable's folder with elevated rights and returns its exit code.
 * RunAsAdmin copies the program and any extra files into the app's local data folder, quotes the
 * arguments, starts the copy with the "RunAs" verb and waits for it to exit. The copies are
 * deleted afterwards in every case. The result is the exit code, -1 when a copy fails, or null
 * when starting or waiting fails.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;  
using Windows.Storage;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Lorvolin.Common.DebugLog;

namespace ManualSelector.Update.Search
{
    class LaunchAsAdmin
    {
        private CDebugLog cDebLog = new CDebugLog();

        public int? RunAsAdmin(string launchFile, string[] appendFiles, string[] args)
        {

            cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "RunAsAdmin start."); 

            var tmpFiles = new List<string>();
            int? result = null;
            try
            {

                // Launch file copy to temporary folder
                var baseDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var tmpDir = ApplicationData.Current.LocalFolder.Path;
                
                Directory.CreateDirectory(tmpDir);
                {
                    try{
                        var srcFile = Path.Combine(baseDir, launchFile);
                        var destFile = Path.Combine(tmpDir, launchFile);
                        cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "\t src file: " + srcFile);
                        cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, "\t dest file: " + destFile);
                        // The path is recorded before copying so the finally block also removes a
                        // partly written copy. Returning -1 here still runs that cleanup.
                        tmpFiles.Add(destFile);
                        File.Copy(srcFile, destFile, true);
                    }
                    catch (Exception ex){
                        cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR,  string.Format("{0}", ex));
                        return -1;
                    }
                }

                // If any extra file fails to copy, the launch is abandoned with -1, and the copies
                // already made are removed by the finally block.
                if (appendFiles != null && appendFiles.Length > 0){
                    foreach (var tmpFile in appendFiles){
                        try{
                            var srcFile = Path.Combine(baseDir, tmpFile);
                            var destFile = Path.Combine(tmpDir, tmpFile);
                            tmpFiles.Add(destFile);
                            File.Copy(srcFile, destFile, true);
                        }catch (Exception ex){
                            cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, string.Format("{0}", ex));
                            return -1;
                        }
                    }
                }
                StringBuilder sb = null;
                if (args != null && args.Count() > 0){
                    sb = new StringBuilder();
                    // Example: the argument C:\a b\ contains no quotes, so only its trailing
                    // backslash is doubled, giving "C:\a b\\" followed by a space.
                    foreach (var arg in args){
                        // Each argument is quoted for Windows command-line parsing: inner double
                        // quotes are escaped as \", and backslashes before them or before the closing
                        // quote are doubled. A null argument becomes "".
                        sb.AppendFormat("\"{0}\" ", Regex.Replace(Regex.Replace(arg ?? "", @"(\\*)""", @"$1$1\"""), @"(\\+)\z", "$1$1"));
                    }
                }

                // The RunAs verb asks Windows to show the elevation prompt. Arguments is null when
                // no arguments were given.
                var pi = new ProcessStartInfo(){
                    FileName = Path.Combine(tmpDir, launchFile),
                    Arguments = (sb != null ? sb.ToString() : null),
                    Verb = "RunAs",
                };

                // If we do not wait, process cannot be managed
                using (var process = Process.Start(pi))
                {
                    // Blocks the calling thread until the elevated process ends. If the user
                    // declines the elevation prompt, Process.Start throws and the outer catch
                    // leaves the result null.
                    process.WaitForExit();

                    if (process.HasExited)
                    {
                        result = process.ExitCode;
                    }
                }

            }catch (Exception ex){
                cDebLog.OutWithTag(this, CDebugLog.LOG_ERROR, string.Format("{0}", ex));
            }
            finally{
                // Runs only after the child has exited, so the launched program can use the copies
                // for as long as it runs. Errors while deleting are ignored.
                foreach (var tmpFile in tmpFiles){
                    try{
                        File.Delete(tmpFile);
                    }catch (Exception){}
                }
            }
            return result;
        }


    }
}
