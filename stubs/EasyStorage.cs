// Stand-in for EasyStorage, the save-device library the game was built with; it is served by no
// registry here. A small working replacement with only the members SaveHandler calls: the storage
// device is a folder on this machine's disk (the user's local application data), with a folder per
// container and a real file per save file.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
    public delegate void FileAction(Stream stream);

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response = SaveDeviceEventResponse.Nothing;
    }

    public class SaveDevicePromptEventArgs : EventArgs
    {
    }

    public class SharedSaveDevice : IGameComponent, IUpdateable
    {
        string root;
        bool promptPending;

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDevicePromptEventArgs> DeviceReselectPromptClosed;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;

        public bool Enabled
        {
            get { return true; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public bool HasValidStorageDevice
        {
            get { return root != null && Directory.Exists(root); }
        }

        public void Initialize() { }

        /// <summary>
        /// Asks for a storage device; it is chosen on the next update.
        /// </summary>
        public void PromptForDevice()
        {
            // Only sets a flag, and the next Update picks a local folder with no selector shown.
            // EasyStorage instead shows the platform's storage device selector.
            promptPending = true;
        }

        public void Update(GameTime gameTime)
        {
            if (root != null && !HasValidStorageDevice)
            {
                root = null;
                SaveDeviceEventArgs args = new SaveDeviceEventArgs();
                if (DeviceDisconnected != null)
                    DeviceDisconnected(this, args);
                promptPending = args.Response == SaveDeviceEventResponse.Prompt;
                if (DeviceReselectPromptClosed != null)
                    DeviceReselectPromptClosed(this, new SaveDevicePromptEventArgs());
            }

            if (!promptPending)
                return;
            promptPending = false;

            try
            {
                root = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "EasyStorage")).FullName;
            }
            catch (Exception)
            {
                SaveDeviceEventArgs args = new SaveDeviceEventArgs();
                if (DeviceSelectorCanceled != null)
                    DeviceSelectorCanceled(this, args);
                promptPending = args.Response == SaveDeviceEventResponse.Prompt;
                return;
            }

            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }

        public void Save(string containerName, string fileName, FileAction saveAction)
        {
            Directory.CreateDirectory(Path.Combine(root, containerName));
            using (FileStream stream = File.Create(Path.Combine(root, containerName, fileName)))
                saveAction(stream);
        }

        public void Load(string containerName, string fileName, FileAction loadAction)
        {
            using (FileStream stream = File.OpenRead(Path.Combine(root, containerName, fileName)))
                loadAction(stream);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(Path.Combine(root, containerName, fileName));
        }
    }
}

// EasyStorage's compression helpers, named by a using line of Program.cs; nothing uses them.
namespace EasyStorage.Compression { }
