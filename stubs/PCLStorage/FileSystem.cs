// Stand-in for PCLStorage: the app's local storage folder and its files, over System.IO.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// PCLStorage's FailIfExists and OpenIfExists options are absent here.
    /// </summary>
    public enum CreationCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting
    }

    /// <summary>
    /// PCLStorage's Read value is absent; only read-write access exists.
    /// </summary>
    public enum FileAccess
    {
        ReadAndWrite
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public interface IFolder
    {
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default);
    }

    public interface IFile
    {
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default);
    }

    public class FileSystem : IFileSystem
    {
        public static IFileSystem Current { get; } = new FileSystem();

        /// <summary>
        /// The app's private files folder, as on the phone the user's personal folder; the host
        /// points it at the device's data folder.
        /// </summary>
        public static string LocalStoragePath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        public IFolder LocalStorage => new LocalFolder(LocalStoragePath);
    }

    public class SpecialFolder
    {
        public static SpecialFolder Current { get; } = new SpecialFolder();

        public IFolder Local => FileSystem.Current.LocalStorage;
    }

    class LocalFolder : IFolder
    {
        public LocalFolder(string path) => Path = path;

        public string Path { get; }

        /// <summary>ReplaceExisting empties a file of that name; GenerateUniqueName picks "name (2).ext", "name (3).ext"… when it is taken.</summary>
        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            Directory.CreateDirectory(Path);
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.GenerateUniqueName)
            {
                var stem = System.IO.Path.GetFileNameWithoutExtension(desiredName);
                var extension = System.IO.Path.GetExtension(desiredName);
                for (var n = 2; File.Exists(path); n++)
                    path = System.IO.Path.Combine(Path, $"{stem} ({n}){extension}");
            }
            File.WriteAllBytes(path, Array.Empty<byte>());
            return Task.FromResult<IFile>(new LocalFile(path));
        }
    }

    class LocalFile : IFile
    {
        public LocalFile(string path) => Path = path;

        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            // The access argument is ignored; the file always opens read-write.
            return Task.FromResult<Stream>(new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
        }
    }
}
