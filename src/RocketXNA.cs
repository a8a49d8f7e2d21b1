/*
 * Holds the main game object's state and runs its startup. The constructor sets the static Global
 * reference, creates the graphics manager, the two health bars and the gamer services component,
 * subscribes to sign-in events and requests a 1280 by 720 back buffer. Initialize then calls
 * base.Initialize, which in XNA calls LoadContent, so the fonts, textures and the ordered sprites
 * list exist before the safe drawing area and the first player's position are computed from them.
 * Stage progress is kept as XML in a storage container, and a default file is written when none
 * exists or it cannot be read. Sign-in and storage device events update player names, pictures and
 * the storageOpen flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

using RocketXNA;
using SpriteSheetRuntime;

namespace RocketXNA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class RocketXNA : Microsoft.Xna.Framework.Game
    {
        #region Fields
        /// <summary>
        /// Fraction trimmed from each edge of the viewport in Initialize to build safeBounds: at
        /// 0.05 each side loses 5 percent, so the rectangle keeps 90 percent of each dimension.
        /// </summary>
        public const float SafeAreaPortion = 0.05f;

        private float menuScrollSpeed = 470f;
        private bool startingFromStageSelect = true;

        /// <summary>
        /// Static handle to the running game, assigned in the constructor, so a second construction
        /// would replace it.
        /// </summary>
        public static RocketXNA Global;

        
        int minChoice;
        int maxChoice;
        public bool windowsPurchased;


        //sprite sheets
        public int Checkpoint_animationFramesPerSecond = 10;
        /// <summary>
        /// With these starting values, one pass through the 14 checkpoint frames at 10 frames per
        /// second lasts 1.4 seconds.
        /// </summary>
        public int Checkpoint_animationFrameCount = 14, Checkpoint_animationIndex = 0;
        public float Checkpoint_Counter = 0, last_Checkpoint=0;
        public Vector2 Checkpoint_animationPosition = new Vector2(0,0);        
        public bool Checkpoint_WaitingToPlaySFX = true, Checkpoint_NeedNextPosition = true;
        public string Checkpoint_CountdownString = "";

        #region Media 
        public Texture2D CannotPurchaseTexture;

        Text[] data_;
        Text instructions_;
        bool showingOwn_ = false;
        private HighscoreComponent hsc_;
        public static StorageDeviceManager deviceManager;


        public bool previousGameControlsMusic = false;
        #endregion
        #region Levels
        bool loadNextLevel;
        int currentDemoStage;

        int currentCol;
        int currentRow;

        int selectedLevel;

        #endregion
        #region Menu 

        Microsoft.Xna.Framework.Graphics.Texture2D cursorTexture;
        Microsoft.Xna.Framework.Graphics.Texture2D lockTexture;


        IAsyncResult asyncResult;
        public static Texture2D cantViewHighscores;


        double time = 0.0;
        float pulsate = 0.0f;
        /// <summary>
        /// Initialised from textscale, which must be static or constant because an instance field
        /// initializer cannot read another instance member.
        /// </summary>
        float mainMenuSelectionScale = textscale;
        #endregion
        #region Story

        public float cannotPurchaseTimer = 0f;
        Texture2D stageSelectorTexture, stageSelectorLockTexture;
        /// <summary>
        /// Starts empty. The Story_ fields below hold the campaign briefing texts as literal
        /// strings, from the opening orders through the final victory message.
        /// </summary>
        string curStoryName = "";
        string Story_Intro = "Listen up soldier! We have reports that our outposts are under attack. We don't yet know exactly what has happened as solar activity is interfering with our communications at the moment. We received a distress signal before we lost contact. We are sending you to this outpost to find out more. Destroy any hostile forces you encounter.";
        string Story_Outro = "Good job soldier. Thanks to you, we now have some data on the situation. This appears to be an alien force intent on taking our resources. Obviously this isn't good. We are sending ships to our other outposts. We are tracking an enemy fleet coming in from deep space. We want you to intercept and destroy this fleet before it reaches the outposts. Use the cash you collected to upgrade your ship.";

        string Story_Base1 = "Good, that should send a message to them. Sensors are showing one of their bases are near by. Infiltrate this base and report back with your findings. Good luck!";
        string Story_Boss1 = "Woah, what was that thing?!? You sure have some skills, but we are getting reports of even stronger forces ahead. We need you to travel to our allies home planet and defend them while reinforcements are on the way. You are going to need to upgrade your ship if you hope to make it out safely. Good luck!";

        string Story_Base2 = "Excellent work soldier! Our allies have had some success as well. Through interrogation of captured enemy forces they have obtained the locations of more enemy bases. We are sending you to one of them on a planet near the edge of our sector. We will be tracking your progress, be carefull!";
        string Story_Boss2 = "Good job, reinforcements are arriving and our allies planet is safe. We are engaging the enemy all over our sector. Our allies are grateful, they have offered to upgrade your ship with some new toys if you want. Make your choice and then we are sending you to a sector near a key enemy base. Your success will deal them a major blow, don't fail.";
       
        string Story_Base3 = "Ok, based on our intelligence reports, this base has served as a launching spot for at least a quarter of their operations! Enter this base and destroy any forces you encounter.";
        string Story_Win = "Incredible! You really are something else. With your help we have sent a strong message to our enemies, and for that we thank you. We have beat them back all over our sector and have flushed out a number of spies within our ranks. Things seem safe once again. However it appears the spies sent some sort of signal to an uncharted region of space. Perhaps it was nothing...";
 
        #endregion
        #region SpriteSheets
        
        SpriteSheet checkpointAnimation;
        #endregion
        #region Graphics
        /// <summary>
        /// Static, so the fonts can be reached through the type without an instance; LoadContent
        /// assigns both, and they are null before it runs.
        /// </summary>
        public static SpriteFont ScoreFont;
        public static SpriteFont LeaderboardFont;

        Texture2D backgroundTexture;

        Texture2D backgroundExtra1;
        Texture2D backgroundExtra2;
        Texture2D backgroundExtra3;
        SpriteSheet backgroundExtraAnim1;
        public int backgroundExtra1_animationIndex = 0;
        public int backgroundExtra1_animationFrameCount = 0;
        public string backgroundExtra1_animationName = "";
        public int backgroundExtra1_animationFramesPerSecond = 20;
        public Vector2 backgroundExtra1_animationPosition = new Vector2();
        /// <summary>
        /// Zero rotation and a scale of one are the neutral starting values for the three extra
        /// background layers.
        /// </summary>
        private float backgroundExtra1_Rotation = 0f;
        private float backgroundExtra2_Rotation = 0f;
        private float backgroundExtra3_Rotation = 0f;
        private float backgroundExtra1_Scale = 1f;
        private float backgroundExtra2_Scale = 1f;
        private float backgroundExtra3_Scale = 1f;
        Texture2D backgroundScrollingTexture;
        Texture2D backgroundScrollingTexture2;
        Texture2D backgroundScrollingTexture3;
        Texture2D previousBackgroundScrollingTexture;
        Texture2D previousBackgroundScrollingTexture2;
        Texture2D previousBackgroundScrollingTexture3;


        /// <summary>
        /// The three scrolling layers are static and are created once in the constructor, before
        /// any texture is loaded for them.
        /// </summary>
        public static ScrollingBackground myBackgroundLayer1;
        public static ScrollingBackground myBackgroundLayer2;
        public static ScrollingBackground myBackgroundLayer3;
        Texture2D healthMeterTexture;
        Texture2D weaponShopSelectionTexture;
        Texture2D weaponCurrentSelection;
        Texture2D baseTutorial;
        bool baseTutorialOpen;
        Texture2D shield1Texture, shield2Texture, shield3Texture;
        Texture2D cashICONTexture, energyICONTexture, gamerTagPicture;
        Microsoft.Xna.Framework.Graphics.Texture2D creditsOverlayTexture;

        Microsoft.Xna.Framework.Media.Video myVideoFile;
        Microsoft.Xna.Framework.Media.VideoPlayer videoPlayer;
        #endregion
        #region Player
        bool disconnectDetected;
        Healthbar playerHealthbar;
        Healthbar playerSpecialbar;

        GamePadState[] currentGamePadState;
        GamePadState[] lastGamePadState;
        KeyboardState[] currentKeyboardState;
        KeyboardState[] lastKeyboardState;
        /// <summary>
        /// Rumble request written by RumbleController: left and right motor amounts plus a
        /// remaining duration. While Controller_Counter is above zero, new requests are refused.
        /// </summary>
        float Controller_LeftAmt = 0f;
        float Controller_RightAmt = 0f;
        float Controller_Counter = 0f;
        #endregion
        #region Sound
        BloomComponent bloom;

        bool cheater = false;
        public bool currentGameControlsMusic = true;
        private bool canCancelCredits = true;
        /// <summary>
        /// Credit lines in display order, filled by LoadContent; empty strings serve as blank
        /// spacer rows.
        /// </summary>
        private List<string> _credits = new List<string>();

        float timeSinceLastTick = 0;
        float timeSinceLastPowerup = 0;



        private bool okToFire = false;
        private bool voicePlaying = false;
        private bool voiceON = true;
        private bool awaitingPurchase = false;
        private bool MusicPlaying;
        private bool MusicReady;
        public static SpriteBatch spriteBatch;
        public static Song BackgroundMusic;
        /// <summary>
        /// Kept as a whole-number percentage; LoadContent converts it to MediaPlayer's scale.
        /// </summary>
        private int musicVolume = 40;
        Random random = new Random();
        #endregion

        /// <summary>
        /// Set to true at the very start of Initialize, before base.Initialize runs LoadContent.
        /// </summary>
        private bool isLoading;
        private float loadingTicks;
        #endregion

        #region Initialization

        //Score Saving stuff
        public HighScoreData _highScoreData;
        public string HighScoresFilename = "highscores.lst";
        public IAsyncResult result;
        public object stateobj;
        private bool ScoreSaveRequested = false;
        private bool ScoreLoadRequested = false;


        int bloomSettingsIndex = 5;
        int previousBloomSettingsIndex = -1;

        public static Microsoft.Xna.Framework.GraphicsDeviceManager graphics;


        int maxEnemiesOnscreen = 5;
        int numberOfenemiesKilled = 0;
        int numberOfenemiesThisStage = 0;
        int numberOfenemiesAdded = 0;



        #region States
        GameClock gameClock = new GameClock();

        GameState NextGameState = GameState.None;
        bgState lastBGstate = bgState.None;
        bgState currentBGstate = bgState.None;

        int mainMenuCurrentSelection = 0;
        double CurrentLevelMinutes;
        double CurrentLevelSeconds;
        int CurrentLevel = 0;
        int[] CurrentLevelEnemyTypes;
        float fireRate = .050f;

        //optional screens
        bool showWeaponsShop = false;
        public int weaponShopItem = -1;
        StoryTeller curStory;
        WeaponShop curShop;
        #endregion

        //Player Properties
        #region Player Properties
        public static Rectangle safeBounds;
        public bool isWindows = false;

        public bool loadingStage = false;


        bool shipTurningLeft;
        bool shipTurningRight;
        #endregion

        #endregion



        #region Gamer Services Events
        /// <summary>
        /// Runs on the static SignedInGamer.SignedIn event. It records the gamer's tag under the
        /// controller index and clears the cached picture. The whole body sits in a catch-all, so
        /// an exception from the profile request or any array write skips the remaining steps and
        /// does not reach the event source.
        /// </summary>
        void SignedInGamer_SignedIn(object sender, SignedInEventArgs e)
        {
            try
            {
                //We got a gamer profile
                e.Gamer.GetProfile();
                // PlayerIndex runs from 0 for One to 3 for Four, so the cast gives an index into
                // playerName and playerPic.
                int gamerID = (int)e.Gamer.PlayerIndex;

                playerName[gamerID] = e.Gamer.Gamertag;
                // The picture is reset to null here rather than taken from the profile requested
                // above.
                playerPic[gamerID] = null;

                // players can hold fewer entries than there are controller indexes, so the count
                // check stops a gamer without a player object from indexing past the list.
                if (players.Count > gamerID)
                {
                    players[gamerID].SignedIN = true;
                }
            }
            catch { }
        }
        /// <summary>
        /// Mirrors the sign-in handler but has no try block, so an exception raised here propagates
        /// to the event source.
        /// </summary>
        void SignedInGamer_SignedOut(object sender, SignedOutEventArgs e)
        {
            //Do some stuff when a gamer signs out
            int gamerID = (int)e.Gamer.PlayerIndex;

            // Restores the one-based default name; for example, a gamer leaving controller index 2
            // becomes "Player3".
            playerName[gamerID] = string.Format("Player{0}", gamerID + 1);
            playerPic[gamerID] = null;

            if (players.Count > gamerID)
            {
                players[gamerID].SignedIN = false;
            }
        }
        #endregion

        #region Progression Saving

        /// <summary>
        /// Save the game progression settings and create a container for them.
        /// </summary>
        /// <param name="container">Container to store game progression settings</param>
        private void InitProgressionSettings(StorageContainer container)
        {
            // The default record stores only the current level, narrowed to short to fit
            // currentStage, and it is written straight away.
            StageProgressionData data = new StageProgressionData();

            data.currentStage = (short)CurrentLevel;

            SaveProgressionSettings(data, container);
            // Cleared only after the save returns; if saving throws, the init request flag stays
            // set.
            ProgressionInitRequested = false;
        }
        /// <summary>
        /// Save the game progression settings to the disk
        /// </summary>
        /// <param name="container">Container to store game progression settings</param>
        private void SaveProgressionSettings(StageProgressionData data, StorageContainer container)
        {
            //if the file already exists, delete it before creating one
            if (container.FileExists(ProgressionFilename))
                container.DeleteFile(ProgressionFilename);

            //Open a stream for writing
            Stream stream = container.CreateFile(ProgressionFilename);
            // The old file was deleted just above, so the serializer writes the whole
            // StageProgressionData object as XML into a newly created file.
            XmlSerializer serializer = new XmlSerializer(typeof(StageProgressionData));

            serializer.Serialize(stream, data);

            //close the file
            stream.Close();

            // Reached only when serialization and close both finish; an exception leaves the save
            // request flag set.
            ProgressionSaveRequested = false;
        }

        /// <summary>
        /// Load the stored game progression settings
        /// </summary>
        /// <returns>Data</returns>
        private StageProgressionData LoadProgressionSettings(StorageContainer container)
        {
            // This starting value is always replaced, because the loop below exits only after a
            // successful read.
            StageProgressionData data = new StageProgressionData();

            //if the file doesn't exist, create it
            if (!container.FileExists(ProgressionFilename))
                InitProgressionSettings(container);
            // Retries until a read succeeds. Each failure to open or deserialize closes any open
            // stream, rewrites the default file from CurrentLevel and tries again, so a damaged
            // save is replaced by the current level instead of being reported. An exception from
            // the rewrite itself leaves the method.
            while (true)
            {
                Stream stream = null;

                try
                {
                    // FileMode.Open needs an existing file, so a file that has vanished since the
                    // check above also lands in the catch and gets recreated.
                    stream = container.OpenFile(ProgressionFilename, FileMode.Open);
                    //read from it
                    XmlSerializer serializer = new XmlSerializer(typeof(StageProgressionData));

                    //deserialize the data to this class
                    data = (StageProgressionData)serializer.Deserialize(stream);

                    //Close the file
                    stream.Close();
                }
                catch
                {
                    if (stream != null)
                        stream.Close();
                    InitProgressionSettings(container);
                    continue;
                }
                break;
            }

            // Cleared only on the success path, after the loop has produced data.
            ProgressionLoadRequested = false;

            // A stored -1 is turned into 0, so callers see stage 0 for both values.
            if (data.currentStage == -1)
                data.currentStage = 0;
            return data;
        }
        #endregion

        #region Public Methods

        public RocketXNA()
        {

            //Initialize

            Global = this;

            // The GraphicsDeviceManager has to exist in the constructor, because XNA creates the
            // graphics device from it before Initialize runs.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";


            //Make our healthbar
            playerHealthbar = new Healthbar(this);
            // Added to Components, so base.Initialize initialises it along with the others. Its
            // size can be set after the Add because that initialisation comes later.
            this.Components.Add(playerHealthbar);
            playerHealthbar.height = 15;
            playerHealthbar.width = 233;
            playerHealthbar.mActive = false;

            //make our specialbar
            playerSpecialbar = new Healthbar(this);
            this.Components.Add(playerSpecialbar);
            playerSpecialbar.height = 10;
            playerSpecialbar.width = 233;
            playerSpecialbar.mActive = false;
            // Only the special bar overrides colorPositive, setting it to LightGreen.
            playerSpecialbar.colorPositive = Color.LightGreen;



            //Initialize gamer services component
            Components.Add(new GamerServicesComponent(this));
            // SignedIn and SignedOut are static events, so these subscriptions keep this game
            // object referenced from SignedInGamer.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);

            videoPlayer = new VideoPlayer();
            #region Screen Resize
            // Set in the constructor, before the device is created, so the first device already
            // uses 1280 by 720 and no ApplyChanges call is needed.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            #endregion

            //make our background layers
            myBackgroundLayer1 = new ScrollingBackground();
            myBackgroundLayer2 = new ScrollingBackground();
            myBackgroundLayer3 = new ScrollingBackground();
        }
        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            isLoading = true;

            // base.Initialize initialises the components and then calls LoadContent, so sprites
            // and textures are ready by the next line. Moving the safe-area or player code above
            // this call would index an empty sprites list.
            base.Initialize();
            //Compute the safe drawing area
            Viewport viewport = graphics.GraphicsDevice.Viewport;
            // With a 1280 by 720 viewport, safeWidth is 64 and safeHeight is 36, and the full
            // width and height below come to about 1152 by 648. The int casts truncate any
            // fraction.
            int safeWidth = (int)(viewport.Width * SafeAreaPortion);
            int safeHeight = (int)(viewport.Height * SafeAreaPortion);
            int fullWidth = (int)(viewport.Width * (1-(SafeAreaPortion*2)));
            int fullHeight = (int)(viewport.Height * (1 - (SafeAreaPortion * 2)));
            safeBounds = new Rectangle(safeWidth, safeHeight, fullWidth, fullHeight);


            //initialize a player
            Player p = new Player();
            // sprites[2] is the third entry LoadContent adds, the "Ship" sprite, so reordering
            // those adds changes which texture sets this position.
            p.SpriteRef = 2; //this is the ship normal
            // Centres the texture across the safe width without adding safeBounds.X; a
            // 64-pixel-wide texture gives (1152 - 64) / 2 = 544.
            p.Position.X = ((safeBounds.Width - sprites[p.SpriteRef].texture.Width) / 2);
            // The bottom edge of the safe area (Height plus Y) minus half the texture height; for
            // a 64-pixel-tall texture that is 648 - 32 + 36 = 652.
            p.Position.Y = (safeBounds.Height - (sprites[p.SpriteRef].texture.Height / 2) + safeBounds.Y);
            players.Add(p);

            p = new Player();
            p.SpriteRef = 2; //this is the ship normal
            p.Position.X = ((safeBounds.Width - sprites[p.SpriteRef].texture.Width) / 2);
            p.Position.Y = (safeBounds.Height - (sprites[p.SpriteRef].texture.Height / 2) + safeBounds.Y);



            // The menu song is loaded only when musicON is set, and MusicReady records that
            // BackgroundMusic now holds it.
            if (musicON)
            {
                BackgroundMusic = Content.Load<Song>(@"Music\MenuSong");
                MusicReady = true;
            }





        }


        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {

        #region Credits

            // Entries are added in the order they are displayed; empty strings leave blank rows
            // between headings and the lines beneath them.
            _credits.Add("");
            _credits.Add("- Programming -");
            _credits.Add("");
            _credits.Add("Mike Talleria");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("- Graphics -");
            _credits.Add("");
            _credits.Add("Mike Talleria");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("- Sound FX -");
            _credits.Add("");
            _credits.Add("Mike Talleria");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("- Music -");
            _credits.Add("");
            _credits.Add("Mike Talleria");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("Selverel 2014");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("Check us out on facebook:");
            _credits.Add("");
            _credits.Add("facebook.com/SelverelOnline");
            _credits.Add("");
            _credits.Add("Become a fan and check out all of");
            _credits.Add("our games and more!");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("");

            _credits.Add("Follow us on twitter: @selverelindie");
            _credits.Add("To get the latest news and updates!");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("");
            _credits.Add("Thanks for playing!");
            _credits.Add("");


        #endregion





            //load our fonts and textures
            myVideoFile = Content.Load<Microsoft.Xna.Framework.Media.Video>("Logo720");
            CannotPurchaseTexture = Content.Load<Texture2D>("cantPurchase");
            ScoreFont = Content.Load<SpriteFont>("WindowsFont");
            LeaderboardFont = Content.Load<SpriteFont>("Scoreboard_XboxFont");
            // The "Lock" and "SelectorBox" assets are each loaded into two fields. ContentManager
            // caches by asset name, so each pair refers to one shared texture.
            stageSelectorLockTexture = Content.Load<Texture2D>("Lock");
            stageSelectorTexture = Content.Load<Texture2D>("SelectorBox");
            lockTexture = Content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("Lock");
            cursorTexture = Content.Load<Texture2D>("SelectorBox");
            cantViewHighscores = Content.Load<Texture2D>("cantViewHighscores");
            backgroundScrollingTexture = Content.Load<Texture2D>("Background5");
            backgroundScrollingTexture2 = Content.Load<Texture2D>("StarFieldGreenV");
            backgroundScrollingTexture3 = Content.Load<Texture2D>("CloudLayer");
            backgroundTexture = Content.Load<Texture2D>("Background1");
            healthMeterTexture = Content.Load<Texture2D>("HealthMeter");
            weaponShopSelectionTexture = Content.Load<Texture2D>("weaponShopSelection");

            shield1Texture = Content.Load<Texture2D>("Shield1");
            shield2Texture = Content.Load<Texture2D>("Shield2");
            shield3Texture = Content.Load<Texture2D>("Shield3");

            cashICONTexture = Content.Load<Texture2D>("cashICON");
            energyICONTexture = Content.Load<Texture2D>("energyPowerup");

            checkpointAnimation = Content.Load<SpriteSheet>("CheckpointAnimation");


            #region Sprites
            //initialize sprites
            Sprite s;

            // The add order fixes the indexes that SpriteRef uses, such as the 2 that Initialize
            // gives the player for "Ship". New sprites belong at the end so that existing indexes
            // keep their meaning.
            s = new Sprite("Enemy1", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy2", this.Content);
            // Animated sprites get a SpriteSheet assigned after construction; the others keep
            // whatever the Sprite constructor leaves in that field.
            s.spriteSheet = Content.Load<SpriteSheet>("AnimationEnemy2");
            sprites.Add(s);

            s = new Sprite("Ship", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet", this.Content);
            s.spriteSheet = Content.Load<SpriteSheet>("AnimationBullet1");

            sprites.Add(s);

            s = new Sprite("shieldPowerup", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet2", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet3", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy3", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy4", this.Content);
            s.spriteSheet = Content.Load<SpriteSheet>("AnimationEnemy4");
            sprites.Add(s);

            s = new Sprite("cashPowerup", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet4", this.Content);
            sprites.Add(s);

            s = new Sprite("Boss1", this.Content);
            s.spriteSheet = Content.Load<SpriteSheet>("AnimationBoss1");
            sprites.Add(s);

            s = new Sprite("Bullet5", this.Content);
            sprites.Add(s);

            s = new Sprite("Boss2", this.Content);
            sprites.Add(s);

            s = new Sprite("Boss2bullet", this.Content);
            sprites.Add(s);

            s = new Sprite("Boss3", this.Content);
            s.spriteSheet = Content.Load<SpriteSheet>("AnimationBoss3");
            sprites.Add(s);

            s = new Sprite("Boss3segment", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle2", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy5", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy6", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy7", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy7bullet", this.Content);
            sprites.Add(s);

            s = new Sprite("CannotPurchase", this.Content);
            sprites.Add(s);

            s = new Sprite("Shield1", this.Content);
            sprites.Add(s);

            s = new Sprite("Shield2", this.Content);
            sprites.Add(s);

            s = new Sprite("Shield3", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet6", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet7", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet8", this.Content);
            sprites.Add(s);

            s = new Sprite("Bullet9", this.Content);
            sprites.Add(s);

            s = new Sprite("Particle", this.Content);
            sprites.Add(s);

            s = new Sprite("speedPowerup", this.Content);
            sprites.Add(s);

            s = new Sprite("Enemy1inv", this.Content);
            sprites.Add(s);

            s = new Sprite("Boss1inv", this.Content);
            sprites.Add(s);

            s = new Sprite("energyPowerup", this.Content);
            sprites.Add(s);

            s = new Sprite("Bomb1", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle3", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle4", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle5", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle6", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle7", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticle8", this.Content);
            sprites.Add(s);

            s = new Sprite("BossNew", this.Content);
            sprites.Add(s);

            s = new Sprite("BossNewInv", this.Content);
            sprites.Add(s);

            s = new Sprite("bWeapon", this.Content);
            sprites.Add(s);

            s = new Sprite("HitBox", this.Content);
            sprites.Add(s);

            s = new Sprite("ExplosionParticleNew", this.Content);
            sprites.Add(s);


            //background blocks to make the sides of the screen (for hd tv's)
            s = new Sprite("Block1", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block2", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block3", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block4", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block5", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block6", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block7", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block8", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block9", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block10", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block11", this.Content); s.origin = new Vector2(); sprites.Add(s);
            s = new Sprite("Block12", this.Content); s.origin = new Vector2(); sprites.Add(s);

            s = new Sprite("extralifePowerup", this.Content); sprites.Add(s);

            s = new Sprite("UnAvailable", this.Content); sprites.Add(s);

            s = new Sprite("NoBullet", this.Content); sprites.Add(s);
            s = new Sprite("NextArrow", this.Content); sprites.Add(s);
            s = new Sprite("DefaultSpecial", this.Content);
            s.spriteSheet = Content.Load<SpriteSheet>("AnimationBullet2");
            sprites.Add(s);
            s = new Sprite("ShipTurn", this.Content); sprites.Add(s);
            #endregion
            creditsOverlayTexture = Content.Load<Texture2D>("Credits");
            baseTutorial = Content.Load<Texture2D>("BaseTutorial");
            weaponCurrentSelection = Content.Load<Texture2D>("WeaponCurrentSelection");
            //create spritebatch
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

            #region Screen Resizing
            //Set the background color for the screen
            fullScreen = new Vector2(graphics.GraphicsDevice.PresentationParameters.BackBufferWidth, graphics.GraphicsDevice.PresentationParameters.BackBufferHeight);

            #endregion

            // 40 * 0.01 gives 0.4 on MediaPlayer's 0 to 1 volume scale.
            MediaPlayer.Volume = musicVolume * .01f;
            // Set last, so it is true only once every load above has succeeded; an exception from
            // any Content.Load leaves it unset.
            contentLoaded = true;
        }

        #endregion

        #region Storage Device Events
        /// <summary>
        /// Asks for the Prompt response and marks storage closed; storage is then treated as
        /// unavailable until DeviceSelected sets the flag again.
        /// </summary>
        private void DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Prompt;
            storageOpen = false;
        }
        /// <summary>
        /// A cancelled selector gets the Force response instead of Prompt, and storage stays
        /// closed.
        /// </summary>
        private void DeviceSelectorCanceled(object sender, StorageDeviceEventArgs e)
        {
            e.EventResponse = StorageDeviceSelectorEventResponse.Force;
            storageOpen = false;
        }
        /// <summary>
        /// The only handler here that sets storageOpen to true.
        /// </summary>
        private void DeviceSelected(object sender, EventArgs e)
        {
            storageOpen = true;
        }
        /// <summary>
        /// Clears storageOpen without choosing a selector response, unlike DeviceDisconnected.
        /// </summary>
        private void deviceManager_DeviceDisconnected(object sender, StorageDeviceEventArgs e)
        {
            storageOpen = false;
        }
        #endregion
    }
}
