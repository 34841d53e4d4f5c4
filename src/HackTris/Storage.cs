/*
 * Saves and loads the player name, score record, sound-effect setting and volume as an XML file on
 * an Xbox storage device, using the Guide sign-in, device selector and message box. SaveData and
 * LoadData are polled on every call until SaveDone or LoadDone turns true. Each call checks
 * sign-in, then starts or polls an asynchronous device selector. Once a connected device is known,
 * DoSaveGame or DoLoadGame does the blocking file work. Flags kept between calls stop the selector
 * and the device-required message from opening twice, and the message box callbacks re-arm the
 * selector, so declining a device leads back to asking again. Save and load share the result and
 * device fields, so a device chosen for one is reused by the other.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using HackTris.EngineLib;
using HackTris.Game;
#endregion

namespace HackTris
{
    public class Storage
    {
        public bool SaveDone;
        public bool LoadDone;
        /// <summary>
        /// Name of the storage container that holds the save file.
        /// </summary>
        public string SaveName = "Sidewinder Save";
        
        /// <summary>
        /// The selector call in progress, shared by save and load and polled through IsCompleted.
        /// </summary>
        IAsyncResult result;
        StorageDevice device;
        /// <summary>
        /// True when a selector may open. It is cleared when one opens, and set again after a
        /// finished transfer or when the device-required message is dismissed.
        /// </summary>
        private bool showLoadGuide = true;
        private bool showSaveGuide = true;

        private bool GameSaveRequested = false;
        /// <summary>
        /// True when result is a save-side selector that still has to be ended. When false, a save
        /// reuses the known device.
        /// </summary>
        private bool DeviceHasBeenDisconnected = false;
        private bool GameLoadRequested = false;
        /// <summary>
        /// The retry flags stop the device-required message from reopening before the selector has
        /// been shown again.
        /// </summary>
        private bool retryToLoad = false;
        IAsyncResult MessageResult;
        private bool retryToSave = false;

        private void Load(ref SaveGameData data)
        {
            Var.PlayerName = data.PlayerName;
            Var.scoreRecord = data.scoreRecord;
            Var.sfx = data.sfx;
            Var.volume = data.volume;
        }

        /// <summary>
        /// Writes the current Var.score as the saved record; Load reads that field back into
        /// Var.scoreRecord.
        /// </summary>
        private void Save(ref SaveGameData data)
        {
            data.PlayerName = Var.PlayerName;
            data.scoreRecord = Var.score;
            data.sfx = Var.sfx;
            data.volume = Var.volume;
        }

        /// <summary>
        /// Closing either message box re-arms its selector for the next call.
        /// </summary>
        protected void GetMBResult_Loading(IAsyncResult r)
        {
            Guide.EndShowMessageBox(r);
            showLoadGuide = true;
        }

        protected void GetMBResult_Saving(IAsyncResult r)
        {
            Guide.EndShowMessageBox(r);
            showSaveGuide = true;
        }

        public void SaveData()
        {
            if (SaveDone == false)
            {
                // A null entry means no profile is signed in on this controller, and the else
                // branch then opens the sign-in panel.
                Input.gamer = SignedInGamer.SignedInGamers[Input.playerIndex];
                if (Input.gamer != null)
                {
                    if (showSaveGuide)
                    {
                        // The chosen device was removed, so the player is asked for another.
                        if (device != null && !Guide.IsVisible)
                        {
                            if (!device.IsConnected && !GameSaveRequested)
                            {
                                showSaveGuide = false;
                                retryToSave = false;
                                GameSaveRequested = true;
                                DeviceHasBeenDisconnected = true;
                                result = StorageDevice.BeginShowSelector(Input.playerIndex,
                                    null, null);
                            }
                        }

                        if (device == null && !Guide.IsVisible && !GameSaveRequested)
                        {
                            showSaveGuide = false;
                            retryToSave = false;
                            GameSaveRequested = true;
                            DeviceHasBeenDisconnected = true;
                            result = StorageDevice.BeginShowSelector(Input.playerIndex,
                                null, null);
                        }
                    }

                    // The selector ended with no device, so the message is shown once. Dismissing
                    // it sets showSaveGuide, and the selector then opens again.
                    if (!Guide.IsVisible && device == null && !GameSaveRequested && !retryToSave)
                    {
                        retryToSave = true;
                        List<string> buttons = new List<string>();
                        buttons.Add("OK");
                        string message = "A Storage Device must be Selected";
                        MessageResult = Guide.BeginShowMessageBox("Storage Device Required",
                        message, buttons, 0, MessageBoxIcon.Alert, GetMBResult_Saving, null);
                    }

                    // A connected device is already known, so the save goes ahead using the
                    // earlier, completed result. DeviceHasBeenDisconnected is false, so that call
                    // is not ended twice.
                    if (device != null && !Guide.IsVisible && device.IsConnected)
                    {
                        GameSaveRequested = true;
                    }

                    if (GameSaveRequested)
                    {
                        if (result.IsCompleted)
                        {
                            if (DeviceHasBeenDisconnected)
                            {
                                device = StorageDevice.EndShowSelector(result);
                                DeviceHasBeenDisconnected = false;
                            }

                            // Without a connected device, GameSaveRequested clears and the message
                            // path above takes over on the next call.
                            if (device != null && device.IsConnected)
                            {
                                DoSaveGame(device);
                                showSaveGuide = true;
                            }

                            GameSaveRequested = false;
                        }
                    }
                }
                else
                {
                    if (!Guide.IsVisible)
                    {
                        // Opens one sign-in pane and accepts profiles that are not online.
                        Guide.ShowSignIn(1, false);
                    }
                }
            }
        }

        public void LoadData()
        {
            if (LoadDone == false)
            {
                Input.gamer = SignedInGamer.SignedInGamers[Input.playerIndex];
                if (Input.gamer != null)
                {
                    // Load always opens the selector first, even when a device is already known.
                    if (showLoadGuide && !Guide.IsVisible && !GameLoadRequested)
                    {
                        showLoadGuide = false;
                        retryToLoad = false;
                        GameLoadRequested = true;
                        LoadDone = false;
                        result = StorageDevice.BeginShowSelector(
                        Input.playerIndex, null, null);
                    }

                    if (!Guide.IsVisible && device == null && !GameLoadRequested && !retryToLoad)
                    {
                        retryToLoad = true;
                        List<string> buttons = new List<string>();
                        buttons.Add("OK");
                        string message = "No Storage Device was selected. A Storage Device is required to continue.";
                        MessageResult = Guide.BeginShowMessageBox("Storage Device Required",
                        message, buttons, 0, MessageBoxIcon.Alert, GetMBResult_Loading, null);
                    }

                    if (GameLoadRequested)
                    {
                        if (result.IsCompleted)
                        {
                            // Every completed load selector is ended, and its device, possibly
                            // null, replaces the stored one.
                            device = StorageDevice.EndShowSelector(result);

                            if (device != null && device.IsConnected)
                            {
                                DoLoadGame(device);
                                showLoadGuide = true;
                            }

                            GameLoadRequested = false;
                        }
                    }
                }
                else
                {
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowSignIn(1, false);
                    }
                }
            }
        }

        /// <summary>
        /// Blocks until the container opens, then replaces any existing savegame.sav with a freshly
        /// serialized SaveGameData. XNA writes container changes to the device when the container
        /// is disposed, which happens here after the stream is closed.
        /// </summary>
        private void DoSaveGame(StorageDevice device)
        {
            SaveGameData data = new SaveGameData();
            Save(ref data);

            // Open a storage container. 
            IAsyncResult result =
                device.BeginOpenContainer(SaveName, null, null);

            // Wait for the WaitHandle to become signaled. 
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // Close the wait handle. 
            result.AsyncWaitHandle.Close();

            string filename = "savegame.sav";

            // Check to see whether the save exists. 
            if (container.FileExists(filename))
            {
                // Delete it so that we can create one fresh. 
                container.DeleteFile(filename);
            }

            // Create the file. 
            Stream stream = container.CreateFile(filename);

            // Convert the object to XML data and put it in the stream. 
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            serializer.Serialize(stream, data);
            stream.Close();
            container.Dispose();

            // Stops SaveData from acting on later calls.
            SaveDone = true;
        }

        private void DoLoadGame(StorageDevice device)
        {
            // Open a storage container. 

            IAsyncResult result =
                device.BeginOpenContainer(SaveName, null, null);

            // Wait for the WaitHandle to become signaled. 
            result.AsyncWaitHandle.WaitOne();

            StorageContainer container = device.EndOpenContainer(result);

            // Close the wait handle. 
            result.AsyncWaitHandle.Close();

            string filename = "savegame.sav";

            // Check to see whether the save exists. 
            if (!container.FileExists(filename))
            {
                // If not, dispose of the container and return. 
                container.Dispose();
                // A missing file still counts as loaded, and the Var settings stay as they were.
                LoadDone = true;
                return;
            }
            // Open the file. 
            Stream stream = container.OpenFile(filename, FileMode.Open);

            // Read the data from the file. 
            XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
            SaveGameData data = (SaveGameData)serializer.Deserialize(stream);

            // Close the file. 
            stream.Close();

            // Dispose the container. 
            container.Dispose();

            // Var is updated only after the stream and container are closed.
            Load(ref data);

            LoadDone = true;
        }
    }
}
