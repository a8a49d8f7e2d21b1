using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace RocketXNA
{
    /// <summary>
    /// Asks for a storage device and keeps an eye on it. The events are raised from Update,
    /// on the game's thread.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        #region Fields
        //the chosen storage device (null until one has been selected)
        public StorageDevice Device;

        //raised when a device has been chosen (a plain EventHandler: the game subscribes an
        //anonymous delegate(object, EventArgs), which only converts to that type; the args passed
        //are a StorageDeviceEventArgs all the same)
        public event EventHandler DeviceSelected;
        //raised when the selector was closed without choosing a device
        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        //raised when the chosen device is no longer connected
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        //the selector that has been asked for and not finished yet
        private IAsyncResult selectorResult;
        #endregion

        #region Public Methods
        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Show the storage device selector; DeviceSelected is raised every time a device
        /// is chosen. Ignored while a selection is pending.
        /// </summary>
        public void PromptForDevice()
        {
            if (selectorResult != null)
                return;

            selectorResult = StorageDevice.BeginShowSelector(null, null);
        }

        public override void Update(GameTime gameTime)
        {
            if (selectorResult != null)
            {
                //finish the selection once the selector is done
                if (selectorResult.IsCompleted)
                {
                    StorageDevice chosen = StorageDevice.EndShowSelector(selectorResult);
                    selectorResult = null;

                    StorageDeviceEventArgs args = new StorageDeviceEventArgs();
                    if (chosen != null)
                    {
                        Device = chosen;
                        if (DeviceSelected != null)
                            DeviceSelected(this, args);
                    }
                    else
                    {
                        if (DeviceSelectorCanceled != null)
                            DeviceSelectorCanceled(this, args);
                        RespondTo(args);
                    }
                }
            }
            else if (Device != null && !Device.IsConnected)
            {
                //the device went away: forget it so that it is reported once
                Device = null;

                StorageDeviceEventArgs args = new StorageDeviceEventArgs();
                if (DeviceDisconnected != null)
                    DeviceDisconnected(this, args);
                RespondTo(args);
            }

            base.Update(gameTime);
        }
        #endregion

        #region Private Methods
        //show the selector again if the event's handler asked for it
        private void RespondTo(StorageDeviceEventArgs args)
        {
            if (args.EventResponse == StorageDeviceSelectorEventResponse.Prompt ||
                args.EventResponse == StorageDeviceSelectorEventResponse.Force)
            {
                PromptForDevice();
            }
        }
        #endregion
    }
}
