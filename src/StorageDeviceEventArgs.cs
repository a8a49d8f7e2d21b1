using System;

namespace RocketXNA
{
    /// <summary>
    /// Passed to the StorageDeviceManager events; a handler of DeviceSelectorCanceled or
    /// DeviceDisconnected sets EventResponse to ask for the selector again
    /// </summary>
    public class StorageDeviceEventArgs : EventArgs
    {
        public StorageDeviceSelectorEventResponse EventResponse = StorageDeviceSelectorEventResponse.None;
    }
}
