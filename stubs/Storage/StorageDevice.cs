// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage.StorageDevice (the Xbox storage device),
// which MonoGame does not provide. The one device is the user's local data folder, selected at once
// without any UI; a container is a folder under LocalApplicationData/RocketXNA.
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
            return Complete(new StorageDevice(), callback, state);
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)ResultOf(result);
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(rootFolder, displayName);
            return Complete(folder, callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            string folder = (string)ResultOf(result);
            Directory.CreateDirectory(folder);
            return new StorageContainer(folder);
        }

        // hands out a finished result and tells the caller straight away
        private static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedAsyncResult result = new CompletedAsyncResult(value, state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        private static object ResultOf(IAsyncResult result)
        {
            CompletedAsyncResult completed = result as CompletedAsyncResult;
            if (completed == null)
            {
                throw new ArgumentException("The result did not come from a StorageDevice Begin call.", "result");
            }
            return completed.Value;
        }
    }
}
