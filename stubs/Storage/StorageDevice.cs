// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageDevice (the Xbox storage device),
// which MonoGame does not provide. The one device is the user's local data folder, selected at once
// without any UI; a container is a folder under LocalApplicationData/RocketXNA. Every request is
// finished when it is handed out (the game passes no callbacks or states).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string rootFolder;

        private StorageDevice()
        {
            rootFolder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RocketXNA");
        }

        // the folder is always there to use
        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return new CompletedAsyncResult(new StorageDevice());
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedAsyncResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(rootFolder, displayName);
            return new CompletedAsyncResult(folder);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            string folder = (string)((CompletedAsyncResult)result).Value;
            Directory.CreateDirectory(folder);
            return new StorageContainer(folder);
        }
    }
}
