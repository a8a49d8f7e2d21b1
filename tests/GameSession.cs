using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace RocketXNA.Tests
{
    /// <summary>
    /// Starts the game as Program does and steps it frame by frame, holding keys as a player would.
    /// Each session begins from the game's launch state, with its saves in the test's own folder.
    /// </summary>
    public sealed class GameSession : IDisposable
    {
        /// <summary>
        /// The game's statics (players, enemies, the state) are shared with every other session in
        /// the process. Only the instance is per session.
        /// </summary>
        public readonly RocketXNA Game;
        private readonly List<Keys> keys;
        private readonly object platform;
        private readonly PropertyInfo isActive;

        // the game's statics as the process launched with them
        private static Dictionary<FieldInfo, object> launchState;

        public GameSession(string saveFolder, bool paid = false)
        {
            // the storage stand-in keeps its containers under the local application data folder
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", saveFolder);
            Guide.SimulateTrialMode = !paid;

            // Runs before the game is built, so the new instance starts from the statics a fresh
            // launch had and not from where the last session left off.
            RestoreLaunchState();

            Game = new RocketXNA();
            // The keyboard's own key list: Hold changes it in place, so the reference is taken
            // once and the list is never replaced. It is static, so every session uses the same
            // list.
            keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            isActive = platform.GetType().GetProperty("IsActive", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // One frame runs before the constructor returns, so a new session has already updated
            // once.
            Frame();
        }

        /// <summary>
        /// Puts the game's statics back as a fresh process has them (the first call keeps a copy)
        /// </summary>
        private static void RestoreLaunchState()
        {
            // The first call records and returns: the first session of the process starts from the
            // values the process has.
            if (launchState == null)
            {
                launchState = typeof(RocketXNA).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                    .Where(f => !f.IsLiteral && !f.IsInitOnly)
                    .ToDictionary(f => f, f => Copy(f.GetValue(null)));
                return;
            }
            foreach (KeyValuePair<FieldInfo, object> field in launchState)
                field.Key.SetValue(null, Copy(field.Value));
        }

        private static object Copy(object value)
        {
            // Shallow: the elements themselves are shared, not copied.
            if (value is Array)
                return ((Array)value).Clone();
            if (value is IList)
            {
                // Needs a parameterless constructor on the list's type; the items are shared, not
                // copied.
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                    copy.Add(item);
                return copy;
            }
            // Any other object is kept by reference, so changes made to it carry into the next
            // session.
            return value;
        }

        public static string NewSaveFolder()
        {
            // A new GUID on each call gives each test its own saves, unless it passes one folder
            // to several sessions.
            string folder = Path.Combine(Path.GetTempPath(), "rocket-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public RocketXNA.GameState State
        {
            get { return RocketXNA.CurrentGameState; }
        }

        public Player Ship
        {
            get { return RocketXNA.players[0]; }
        }

        /// <summary>
        /// One frame (a single update of 1/60 s, however busy the machine) with the window focused, as under a window manager
        /// </summary>
        public void Frame()
        {
            // Set before every frame, not once.
            isActive.SetValue(platform, true);
            Game.ResetElapsedTime();
            Game.RunOneFrame();
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        /// <summary>
        /// Runs frames until the condition holds; false when it never did
        /// </summary>
        public bool Until(Func<bool> condition, int maxFrames = 1200, Action eachFrame = null)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                // The condition is checked before any frame runs, so one that already holds costs
                // no frames.
                if (condition())
                    return true;
                if (eachFrame != null)
                    eachFrame();
                Frame();
            }
            // One last check after the final frame; with maxFrames 0 this is the only check.
            return condition();
        }

        public void Hold(Keys key, bool down)
        {
            // No duplicates, because List.Remove drops only the first match and one Remove must
            // release the key.
            if (down && !keys.Contains(key))
                keys.Add(key);
            if (!down)
                keys.Remove(key);
        }

        /// <summary>
        /// Presses and releases a key, a frame each
        /// </summary>
        public void Press(Keys key)
        {
            Hold(key, true);
            Frame();
            Hold(key, false);
            // The release frame means two Presses of one key always have a frame with the key up
            // between them.
            Frame();
        }

        /// <summary>
        /// A private field of the game, for what the screen shows
        /// </summary>
        public T Field<T>(string name)
        {
            // Instance fields only: for a name with no such field GetField returns null and this
            // throws.
            return (T)typeof(RocketXNA).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(Game);
        }

        /// <summary>
        /// From the start: the splash ends by itself, A on the "press A" screen opens the main menu
        /// </summary>
        public void ToMainMenu()
        {
            if (!Until(() => State == RocketXNA.GameState.GetControllingPlayer))
                throw new Exception("the splash screen never ended");
            Press(Keys.A);
            Frame();
        }

        /// <summary>
        /// Main menu, Play Now!, then the stage at the stage select's index (5 a row)
        /// </summary>
        public void StartStage(int stage)
        {
            ToMainMenu();
            Press(Keys.A);
            // Stage 7 gives one Down and two Rights.
            for (int i = 0; i < stage / 5; i++)
                Press(Keys.Down);
            for (int i = 0; i < stage % 5; i++)
                Press(Keys.Right);
            Press(Keys.A);
        }

        /// <summary>
        /// Steers under the first enemy (or its last segment), aiming ahead of it, and fires until the condition holds;
        /// the ship's shields are kept full meanwhile, so where the enemies' shots happen to fall does not end the fight
        /// </summary>
        public bool FightUntil(Func<bool> condition, int maxFrames, Action eachFrame = null)
        {
            bool done = Until(condition, maxFrames, () =>
            {
                if (eachFrame != null)
                    eachFrame();
                // Refilled before every frame.
                Ship.Health = Ship.MaxHealth;
                float target = Ship.Position.X;
                if (RocketXNA.enemies.Count > 0)
                {
                    Enemy enemy = RocketXNA.enemies[0];
                    Vector2 aim = (enemy.segments != null && enemy.segments.Count > 0) ? enemy.segments[enemy.segments.Count - 1].Position : enemy.Position;
                    // Example: aim X 100, xDir 1, Speed 2, 350 px above the ship gives target 100
                    // + 2 × 350 / 3.5 = 300. An enemy level with or below the ship gets no lead.
                    target = aim.X + enemy.xDir * enemy.Speed * Math.Max(0, Ship.Position.Y - aim.Y) / 3.5f;
                }
                // Within 8 px of the target neither direction is held.
                Hold(Keys.Left, target < Ship.Position.X - 8);
                Hold(Keys.Right, target > Ship.Position.X + 8);
                // A goes down on one frame and up on the next, so firing is a new press every
                // other frame; it is let go outside Play.
                Hold(Keys.A, State == RocketXNA.GameState.Play && !keys.Contains(Keys.A));
            });
            // Nothing stays held once the fight is over, whether it was won or timed out.
            keys.Clear();
            Frame();
            return done;
        }

        public void Dispose()
        {
            // The key list is shared by all sessions, so the next one starts with no keys down.
            keys.Clear();
            Game.Dispose();
        }
    }
}
