// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageContainer,
// which MonoGame does not provide. A container is a real folder; its files are real files in it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool IsDisposed { get; private set; }

        public bool FileExists(string file)
        {
            return File.Exists(PathOf(file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            string path = PathOf(file);
            if (mode != FileMode.Open && mode != FileMode.Truncate)
            {
                // modes that may make the file also make its folder
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            return new FileStream(path, mode);
        }

        public Stream CreateFile(string file)
        {
            return OpenFile(file, FileMode.Create);
        }

        public void DeleteFile(string file)
        {
            File.Delete(PathOf(file));
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        // where a file of this container lives; a disposed container can no longer be used
        private string PathOf(string file)
        {
            if (IsDisposed)
            {
                throw new ObjectDisposedException("StorageContainer");
            }
            return Path.Combine(folder, file);
        }
    }
}
