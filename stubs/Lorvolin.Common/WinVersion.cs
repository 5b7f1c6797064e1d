// Stand-in for the maker's Lorvolin.Common.WinVersion: the OS and processor type of this machine.
using System;

namespace Lorvolin.Common.WinVersion
{
    public class CWinVersion
    {
        public enum WINDOWS_PROCESSOR
        {
            PROCESSOR_TYPE_32,
            PROCESSOR_TYPE_64,
        }

        /// <summary>
        /// "Win11", "Win10", "Win8.1", "Win8" or "Win7" on Windows; elsewhere the platform's name,
        /// such as "Unix" under Mono.
        /// </summary>
        public string OSType
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;
                Version ver = os.Version;
                if (os.Platform != PlatformID.Win32NT)
                    return os.Platform.ToString();
                if (ver.Major == 10)
                    return ver.Build >= 22000 ? "Win11" : "Win10";
                if (ver.Major == 6 && ver.Minor == 3)
                    return "Win8.1";
                if (ver.Major == 6 && ver.Minor == 2)
                    return "Win8";
                if (ver.Major == 6 && ver.Minor == 1)
                    return "Win7";
                return "Windows " + ver.ToString(2);
            }
        }

        public WINDOWS_PROCESSOR ProcessorType
        {
            get
            {
                return Environment.Is64BitOperatingSystem ? WINDOWS_PROCESSOR.PROCESSOR_TYPE_64 : WINDOWS_PROCESSOR.PROCESSOR_TYPE_32;
            }
        }
    }
}
