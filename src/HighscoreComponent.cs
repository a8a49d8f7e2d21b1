using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace RocketXNA
{
    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);
    public enum StorageDeviceSelectorEventResponse
    {
        None,   // Take no action.
        Prompt, // Show the storage device selector with the message.
        Force,  // Force the selector to appear.
    }

    /// <summary>
    /// Keeps the local high-score table and loads/saves it as an XML file in a storage container
    /// </summary>
    public class HighscoreComponent : GameComponent
    {
        #region Fields
        public const string HighscoreFilename = "Highscores.xml";

        //the component made last
        public static HighscoreComponent Global;

        //true once the table has been read from the storage device (or there is no device to read)
        public bool HasReadFile;
        //true while the table has changes that still have to be written
        public bool SaveSoon;

        //raised with the highest score (or null) when the table has changed
        public event HighscoresChanged HighscoresChanged;

        private StorageDevice device;
        private string containerName;
        //best score first
        private List<Highscore> highscores = new List<Highscore>();

        //pending requests to the storage device
        private IAsyncResult selectorResult;
        private IAsyncResult containerResult;
        #endregion

        #region Public Methods
        public HighscoreComponent(Game game, StorageDevice device, string containerName)
            : base(game)
        {
            this.device = device;
            this.containerName = containerName;
            // A component made later replaces this one here.
            Global = this;
        }

        /// <summary>
        /// Returns the first component that is a T and passes the filter, or default(T)
        /// </summary>
        public static T Find<T>(GameComponentCollection components, Predicate<T> filter)
        {
            foreach (IGameComponent gc in components)
            {
                if (gc is T)
                {
                    T item = (T)(object)gc;
                    if (filter(item))
                        return item;
                }
            }
            // When nothing matches, this is null for reference types.
            return default(T);
        }

        /// <summary>
        /// The gamer tag of the player, or "* Not Signed In *"
        /// </summary>
        public static string NameFromPlayer(PlayerIndex player)
        {
            return RocketXNA.NameFromPlayer(player);
        }

        /// <summary>
        /// Ask for a storage device, unless there already is one or the question is pending
        /// </summary>
        public void InitDeviceSelector()
        {
            if (device != null)
                return;
            if (selectorResult != null)
                return;

            // There is no callback; Update polls this result and ends the request.
            selectorResult = StorageDevice.BeginShowSelector(null, null);
        }

        /// <summary>
        /// Add a score to the table; it is saved on a following Update
        /// </summary>
        public void SetNewScore(PlayerIndex player, int score, string message)
        {
            Highscore h = new Highscore();
            h.Gamer = NameFromPlayer(player);
            h.Score = score;
            // This time orders equal scores, older first.
            h.When = DateTime.Now;
            h.Message = message;

            highscores.Add(h);
            // Sorting after every add keeps index 0 the highest score, which OnHighscoresChanged
            // passes on.
            highscores.Sort(CompareScores);

            SaveSoon = true;
            OnHighscoresChanged();
        }

        /// <summary>
        /// Fill into with the player's own scores, best first; returns how many were filled in.
        /// There is one table: every type gives the same scores.
        /// </summary>
        public int GetHighscores(Highscore[] into, PlayerIndex player, HighscoreType type)
        {
            string name = NameFromPlayer(player);
            int count = 0;

            foreach (Highscore h in highscores)
            {
                // Stops when the array is full; slots after count are left as they were.
                if (count == into.Length)
                    break;
                // Scores are matched by name only, so players with the same name share entries.
                if (h.Gamer == name)
                {
                    into[count] = h;
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Fill into with all scores, best first; returns how many were filled in
        /// </summary>
        public int GetHighscores(Highscore[] into)
        {
            int count = 0;

            foreach (Highscore h in highscores)
            {
                if (count == into.Length)
                    break;
                into[count] = h;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Empty the table; the empty table is saved on a following Update
        /// </summary>
        public void ClearHighscores()
        {
            highscores.Clear();

            SaveSoon = true;
            OnHighscoresChanged();
        }

        /// <summary>
        /// Finish the device selection, read the table once and write it when SaveSoon.
        /// Every call makes progress, so the game may call it in a loop.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            #region device selection
            if (selectorResult != null)
            {
                // While the selector is open the whole Update returns, so no read or save happens
                // before a device is known.
                if (!selectorResult.IsCompleted)
                    return;

                device = StorageDevice.EndShowSelector(selectorResult);
                selectorResult = null;

                if (device != null)
                {
                    //read (and merge) the table on the chosen device
                    HasReadFile = false;
                }
                else
                {
                    //no device was chosen: the table stays in memory only
                    HasReadFile = true;
                    // There is nowhere to write, so the pending save is dropped; the scores stay
                    // in the list.
                    SaveSoon = false;
                }
            }

            if (device == null)
                return;
            #endregion

            #region read and save
            // Once the table has been read and nothing is waiting to be saved, no container is
            // opened at all.
            if (HasReadFile && !SaveSoon)
                return;

            // The container request starts once and is kept across Updates; each call only checks
            // whether it has finished.
            if (containerResult == null)
                containerResult = device.BeginOpenContainer(containerName, null, null);
            if (!containerResult.IsCompleted)
                return;

            StorageContainer container = device.EndOpenContainer(containerResult);
            // Cleared so that the next read or save opens a new container.
            containerResult = null;

            bool changed = false;
            if (!HasReadFile)
            {
                //scores set before the read are kept: write the merged table
                if (highscores.Count > 0)
                    SaveSoon = true;

                ReadHighscores(container);
                HasReadFile = true;
                changed = true;
            }
            if (SaveSoon)
            {
                WriteHighscores(container);
                SaveSoon = false;
            }
            // One container per pass; a later save opens it again.
            container.Dispose();
            #endregion

            if (changed)
                OnHighscoresChanged();
        }
        #endregion

        #region Dispose
        //take the component out of the game; the game calls Dispose() more than once
        protected override void Dispose(bool disposing)
        {
            // The component is only taken out of the game when disposing is true.
            if (disposing)
                Game.Components.Remove(this);

            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods
        private void OnHighscoresChanged()
        {
            if (HighscoresChanged != null)
                HighscoresChanged(this, highscores.Count > 0 ? highscores[0] : null);
        }

        //best score first; of two equal scores the older one first
        private static int CompareScores(Highscore a, Highscore b)
        {
            if (a.Score != b.Score)
                return b.Score.CompareTo(a.Score);
            return a.When.CompareTo(b.When);
        }

        //read the saved table and merge it with the scores in memory
        private void ReadHighscores(StorageContainer container)
        {
            if (!container.FileExists(HighscoreFilename))
                return;

            Stream stream = container.OpenFile(HighscoreFilename, FileMode.Open);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Highscore[]));
                // The saved scores are appended to those in memory; no entry is dropped as a
                // duplicate.
                highscores.AddRange((Highscore[])serializer.Deserialize(stream));
            }
            catch (InvalidOperationException)
            {
                //a damaged table is not read; the next save replaces it
            }
            finally
            {
                stream.Close();
            }

            // Sorting runs even when the file could not be read, so the list stays best first.
            highscores.Sort(CompareScores);
        }

        //write the whole table, replacing the saved file
        private void WriteHighscores(StorageContainer container)
        {
            // Deleting first makes the new file replace the old one rather than add to it.
            if (container.FileExists(HighscoreFilename))
                container.DeleteFile(HighscoreFilename);

            Stream stream = container.CreateFile(HighscoreFilename);
            XmlSerializer serializer = new XmlSerializer(typeof(Highscore[]));
            serializer.Serialize(stream, highscores.ToArray());
            stream.Close();
        }
        #endregion
    }
}
