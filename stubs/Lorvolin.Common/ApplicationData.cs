// Stand-in for the app package API Windows.Storage.ApplicationData: only LocalFolder.Path, the
// program's per-user local data folder.
using System;
using System.IO;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder { get; } = new StorageFolder(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName)));
    }

    public sealed class StorageFolder
    {
        public StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
