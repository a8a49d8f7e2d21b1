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

        public bool FileExists(string file)
        {
            return File.Exists(PathOf(file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return new FileStream(PathOf(file), mode);
        }

        public Stream CreateFile(string file)
        {
            return OpenFile(file, FileMode.Create);
        }

        public void DeleteFile(string file)
        {
            File.Delete(PathOf(file));
        }

        // the folder is all there is to a container: nothing to close
        public void Dispose()
        {
        }

        // where a file of this container lives
        private string PathOf(string file)
        {
            return Path.Combine(folder, file);
        }
    }
}
