/*
 * Expands bracketed placeholder tokens in a path or registry template into concrete values: the
 * latest-update folder, the executable's folder, the system drive, the Program Files folders,
 * System32, SysWOW64, the Windows folder and registry subkey paths. Convert checks each token in a
 * fixed sequence and replaces it with case-sensitive String.Replace. Only the exact spellings
 * listed are recognized, so each case variant needs its own check. Tokens it does not know stay in
 * the result as written. Folder values end in a backslash, so the text after a token becomes a
 * file or folder name.
 */
using System.Collections;
using System.Reflection;
using System.IO;
using System;
using System.Windows.Forms;
using Lorvolin.Common.WinVersion;

namespace ManualSelector.Update.Search
{
    public static class ConvertSpetialPath
    {

        static ArrayList _listConvertString = new ArrayList();

        public static ArrayList ListConvertString
        {
            get
            {
                return _listConvertString;
            }
        }

       
        /// <summary>
        /// Returns null for null, empty or whitespace-only input. Otherwise returns the input with
        /// every recognized token replaced, or the input unchanged if no token occurs.
        /// </summary>
        public static string Convert( string stSrc)
        {
            
            string stDst = stSrc;
            CWinVersion cWinVersion = new CWinVersion();
            if (string.IsNullOrWhiteSpace(stDst) || string.IsNullOrEmpty(stDst)) return null;
  

            //最新マニュアルフォルダパス
            if (stDst.Contains("[lastest_update]"))
            {
                // Example: "[lastest_update]manual.pdf" becomes TEMP_LASTEST_MANUSEL_FOLDER_PATH
                // followed by "\manual.pdf". Both spellings map to the same folder.
                stDst = stDst.Replace("[lastest_update]", AppConstants.TEMP_LASTEST_MANUSEL_FOLDER_PATH + "\\");
            }
            if (stDst.Contains("[LastestUpdate]"))
            {
                stDst = stDst.Replace("[LastestUpdate]", AppConstants.TEMP_LASTEST_MANUSEL_FOLDER_PATH + "\\");
            }

            //ManuDirパス
            if (stDst.Contains("[ManuselDir]"))
            {
                // Uses the folder of the running assembly, so the result follows wherever the
                // program is installed.
                string manuDirPath =Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location) + "\\";
                stDst = stDst.Replace("[ManuselDir]", manuDirPath);
            }
            if (stDst.Contains("[MANUSELDIR]"))
            {
                string manuDirPath =Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location) + "\\";
                stDst = stDst.Replace("[MANUSELDIR]", manuDirPath);
            }

            //システムドライブ（Ｃドライブ）
            if (stDst.Contains("[SystemDrive]"))
            {
                // GetDirectoryRoot of the System folder gives the drive root, which already ends
                // in a backslash, such as "C:\". So "[SystemDrive]Temp" becomes "C:\Temp" without
                // adding a separator here.
                string systemDrive =  Directory.GetDirectoryRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
                stDst = stDst.Replace("[SystemDrive]", systemDrive);
            }
            if (stDst.Contains("[SYSTEMDRIVE]"))
            {
                string systemDrive =Directory.GetDirectoryRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
                stDst = stDst.Replace("[SYSTEMDRIVE]", systemDrive);
            }

            //Program files (X86)
            if (stDst.Contains("[PROGRAMFILES(X86)]"))
            {
                // The closing bracket keeps the tokens from overlapping, so "[PROGRAMFILES]"
                // cannot match inside "[PROGRAMFILES(X86)]", and "[SystemX86]" cannot match inside
                // "[SystemX86Folder]".
                string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\";
                stDst = stDst.Replace("[PROGRAMFILES(X86)]", programFilesX86);
            }
            if (stDst.Contains("[PROGRAMFILESX86]"))
            {
                string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\";
                stDst = stDst.Replace("[PROGRAMFILESX86]", programFilesX86);
            }
            if (stDst.Contains("[ProgramFilesX86]"))
            {
                string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\";
                stDst = stDst.Replace("[ProgramFilesX86]", programFilesX86);
            }
            if (stDst.Contains("[ProgramFiles(X86)]"))
            {
                string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\";
                stDst = stDst.Replace("[ProgramFiles(X86)]", programFilesX86);
            }

            //Program files
            if (stDst.Contains("[PROGRAMFILES]"))
            {
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\";
                stDst = stDst.Replace("[PROGRAMFILES]", programFiles);
            }
            if (stDst.Contains("[ProgramFiles]"))
            {
                string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\";
                stDst = stDst.Replace("[ProgramFiles]", programFiles);
            }

            //System32
            if (stDst.Contains("[SYSTEM32]"))
            {
                // SpecialFolder.System is the native system folder. SystemX86 below gives the
                // 32-bit one, which is SysWOW64 on 64-bit Windows.
                string system = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\";
                stDst = stDst.Replace("[SYSTEM32]", system);
            }
            if (stDst.Contains("[System32]"))
            {
                string system = Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\";
                stDst = stDst.Replace("[System32]", system);
            }

            //システムドライブ配下のSysWOW64
            if (stDst.Contains("[SystemX86Folder]"))
            {
                string systemX86 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\";
                stDst = stDst.Replace("[SystemX86Folder]", systemX86);
            }
            if (stDst.Contains("[SystemX86]"))
            {
                string systemX86 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\";
                stDst = stDst.Replace("[SystemX86]", systemX86);
            }
            if (stDst.Contains("[SysWOW64]"))
            {
                string systemX86 = Environment.GetFolderPath(Environment.SpecialFolder.SystemX86) + "\\";
                stDst = stDst.Replace("[SysWOW64]", systemX86);
            }

            //Windowsインストールパス
            if (stDst.Contains("[WINDIR]"))
            {
                string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\";
                stDst = stDst.Replace("[WINDIR]", windows);
            }
            if (stDst.Contains("[WinDir]"))
            {
                string windows = Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "\\";
                stDst = stDst.Replace("[WinDir]", windows);
            }

            //アンインストール情報レジストリキー
            if (stDst.Contains("[RegKeyUninstall]"))
            {
                // Registry values are relative subkey paths with no hive and a trailing backslash.
                // For example, "[RegKeyUninstall]App" becomes
                // "Software\Microsoft\Windows\CurrentVersion\Uninstall\App".
                string regUninstall = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
                stDst = stDst.Replace("[RegKeyUninstall]", regUninstall);
            }

            //Lorvolin情報レジストリキー
            if (stDst.Contains("[RegKeyLorvolin]"))
            {
                string regLorvolin = "Software\\Lorvolin\\";
                stDst = stDst.Replace("[RegKeyLorvolin]", regLorvolin);
            }


            // On a 64-bit processor type the Wow6432Node tokens resolve to the redirected 32-bit
            // registry view. Otherwise they resolve to the ordinary paths, so one template works
            // on both, and each of these tokens is handled in exactly one branch.
            if(cWinVersion.ProcessorType == CWinVersion.WINDOWS_PROCESSOR.PROCESSOR_TYPE_64)
            {
                //アンインストール情報レジストリキー（WOW6432Node）
                if (stDst.Contains("[RegKeyWow6432NodeUninstall]"))
                {
                    string regWow6432NodeUninstall = "Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
                    stDst = stDst.Replace("[RegKeyWow6432NodeUninstall]", regWow6432NodeUninstall);
                }

                //Lorvolin情報レジストリキー（WOW6432Node）
                if (stDst.Contains("[RegKeyWow6432NodeLorvolin]"))
                {
                    string regWow6432NodeLorvolin = "Software\\Wow6432Node\\Lorvolin\\";
                    stDst = stDst.Replace("[RegKeyWow6432NodeLorvolin]", regWow6432NodeLorvolin);
                }
            }
            else
            {
                //アンインストール情報レジストリキー（32Bit）
                if (stDst.Contains("[RegKeyWow6432NodeUninstall]"))
                {
                    string regUninstall = "Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";
                    stDst = stDst.Replace("[RegKeyWow6432NodeUninstall]", regUninstall);
                }

                //Lorvolin情報レジストリキー（32Bit）
                if (stDst.Contains("[RegKeyWow6432NodeLorvolin]"))
                {
                    string regLorvolin = "Software\\Lorvolin\\";
                    stDst = stDst.Replace("[RegKeyWow6432NodeLorvolin]", regLorvolin);
                }
            }

            return stDst;
        }


    }
}
