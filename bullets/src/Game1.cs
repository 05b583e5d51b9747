using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelvaLia;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace bullets
{
    /// <summary>
    /// Marks who fired a bullet, passed to BulletManager.CreateBullet; player shots use USER.
    /// </summary>
    public enum Owner { ENEMY, USER }

    /// <summary>
    /// Holds the best score for the running session. Only HiScore is written, in Draw once a game
    /// ends; a new Game1 starts it at zero.
    /// </summary>
    [Serializable]
    public struct SaveGame
    {
        public string Name;
        public int HiScore;
        public DateTime Date;
    }

    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// One entry per LinearGrammerParameter element in levels.xml, indexed by level. Entries
        /// are copied out, changed and written back, so edits must be stored into the list again.
        /// </summary>
        public List<LGModPar> m_lgModParList = new List<LGModPar>();

        private GraphicsDeviceManager m_graphics;
        
        // Sound
        private AudioEngine m_audioEngine;
        private WaveBank m_waveBank;
        private SoundBank m_soundBank;
        // for getting sound from outside
        public SoundBank MSoundBank
        {
            get { return m_soundBank; }
        }

        // Background
        protected SpriteBatch m_bgSprite;
        protected Texture2D m_bgTexture;
        protected Texture2D m_bgTexture169;
        protected Texture2D m_bgTexture43;

        // Menu
        protected SpriteBatch m_menuSprite;
        protected Texture2D m_menuTexture;
        protected Texture2D m_menuTexture43;
        protected Texture2D m_menuTexture169;
        private bool m_menuState = true;

        // Resolution
        public float m_screenRatio;

        // Highscore
        SaveGame saveGame;
        private SpriteFont spriteFont;
        private SpriteBatch spriteBatch;
        private Vector2 textPosition;
        string highScoreText;

        // auto fire check
        private const float m_autoFireReloadTime = 150f;
        /// <summary>
        /// Milliseconds since the last player shot. It is never reset by Initialize, so the first
        /// shot after a restart can fire at once.
        /// </summary>
        private float m_autoFireElapsedTime;

        // full screen key or shoulder held on the last update
        private bool m_fullScreenKeyDown;

        // enemy points
        public int m_enemyPoints = 10;

        // settings parameter from levels.xml
        public int m_numOfLevels;
        public int m_currentLevel;
        public int m_currentPoints;
        public int m_currentMultiplier;
        public int m_levelChangeTime;
        public float m_speedIncrease;
        public int m_newEnemyInterval;
        public int m_newEnemyIntervalDecrease;

        // resolution / width & height
        public float m_width;
        public float m_height;

        // time measures
        private double m_timeSinceLastEnemy;
        private double m_timeSinceLastLevel;

        // Managers
        public EnemyManager enemyManager;
        public BulletManager m_bulletManager;
        public CollisionManager m_collisionManager;
        
        // Player 
        private Player m_player;
        private Vector2Property m_playerPosition;

        // Game over
        private bool gameOver;

       // helper objects
        public GraphicsDeviceManager Graphics { get { return m_graphics; } }
        public Player Player { get { return m_player; } set { m_player = value; } }
        public bool GameOver { get { return gameOver; } set { gameOver = value; } }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Game1(String[] args)
        {
            m_graphics = new GraphicsDeviceManager(this);

          // Services(DI!)
            Services.AddService(typeof(GraphicsDeviceManager), m_graphics);

            // Content names below are relative to the working directory, like the levels.xml and
            // sound paths.
            Content.RootDirectory = "";

            // Default back buffer is 1280x1024 (about 1.25, a 4:3-like ratio); the "hd" argument
            // switches to 1280x720 (about 1.78).
            m_graphics.PreferredBackBufferWidth = 1280;
            m_graphics.PreferredBackBufferHeight = 1024;

            // set resolution to hd
            if (args.Length > 0 && args[0] == "hd")
            {
                m_graphics.PreferredBackBufferWidth = 1280;
                m_graphics.PreferredBackBufferHeight = 720;
            }

            // Starts in full screen; F or the left shoulder flips back to windowed in Update.
            m_graphics.ToggleFullScreen();
            saveGame = new SaveGame();
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Read from the viewport so the XML parsing and managers see the real size;
            // SetScreenRatio reads it again after content loads and after each toggle.
            m_width = m_graphics.GraphicsDevice.Viewport.Width;
            m_height = m_graphics.GraphicsDevice.Viewport.Height;

            // parse setting xml
            XmlDocument xmlDoc = new XmlDocument();
            NumberFormatInfo provider = CultureInfo.InvariantCulture.NumberFormat;
            xmlDoc.Load("./levels.xml");
            // The number of these elements sets the number of levels. With none, m_numOfLevels is
            // 0 and the level clamp in Update indexes -1.
            XmlNodeList lgParameters = xmlDoc.GetElementsByTagName("LinearGrammerParameter");
            // Initialize also runs on restart, so the list is emptied first, otherwise levels
            // would be appended twice.
            m_lgModParList.Clear();
            foreach (XmlNode lgParameter in lgParameters)
            {
                LGModPar currentLGParameters = new LGModPar();
                currentLGParameters.SetupFromXml(lgParameter);
                m_lgModParList.Add(currentLGParameters);
            }

            // parsing level xml
            m_numOfLevels = m_lgModParList.Count;
            m_currentLevel = 0;
			m_currentPoints = 0;
            m_currentMultiplier = 1;

            // Only the first Settings element is read; its absence throws. Attributes not named
            // here are ignored and leave the field at its prior value.
            XmlNodeList settings = xmlDoc.GetElementsByTagName("Settings");
			foreach (XmlAttribute attribute in settings[0].Attributes)
			{
				switch(attribute.Name)
				{
				case "levelChangeTime":
                    m_levelChangeTime = int.Parse(attribute.Value);
					break;
				case "speedIncrease":
					// Parsed with the invariant culture so "0.5" reads the same on any system
					// locale; the int attributes use the current culture.
					m_speedIncrease= float.Parse(attribute.Value, provider);
					break;
                case "newEnemyInterval":
                    m_newEnemyInterval = int.Parse(attribute.Value);
                    break;
                case "newEnemyIntervalDecrease":
                    m_newEnemyIntervalDecrease = int.Parse(attribute.Value);
                    break;
				}
			}

            // time measures
            m_timeSinceLastEnemy = 0;
            m_timeSinceLastLevel = 0;

            // managers
            enemyManager = new EnemyManager(this);
            m_bulletManager = new BulletManager(this);
            m_collisionManager = new CollisionManager(this);
            // The bonus item manager is a shared singleton, so a restart re-initializes the same
            // instance rather than creating a new one.
            BonusItemManager.Instance.Initialze(this);
            
            // create player
            m_player = new Player(this);
            // Kept as a live property reference so shots always start at the player's current
            // position.
            m_playerPosition = (Vector2Property)m_player.PlayerDynob.GetPropertyByName("position");

            // create first enemy
            enemyManager.CreateEnemy();
            // not game over
            gameOver = false;

            // Sound, made on the first run only; a restart keeps the same banks.
            if (m_audioEngine == null)
            {
                m_audioEngine = new AudioEngine(@"sound\bullet_audio.xgs");
                m_waveBank = new WaveBank(m_audioEngine, @"sound\Wave Bank.xwb");
                m_soundBank = new SoundBank(m_audioEngine, @"sound\Sound Bank.xsb");
            }

            // highscore
            highScoreText = "";

            // Must come after all fields are set, since base.Initialize triggers LoadContent, on
            // the first run and on each restart.
            base.Initialize();
        }
        /// <summary>
        /// LoadContent will be called at start and on each restart and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // The sprite batches are made once; a restart re-runs LoadContent and keeps them.
            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(base.GraphicsDevice);
            spriteFont = Content.Load<SpriteFont>("SpriteFont1");

            // load 
            if (m_bgSprite == null)
                m_bgSprite = new SpriteBatch(base.GraphicsDevice);
            m_bgTexture169 = Content.Load<Texture2D>("dystopia");
            m_bgTexture43 = Content.Load<Texture2D>("dystopia.4.3");

            // board for starting
            if (m_menuSprite == null)
                m_menuSprite = new SpriteBatch(base.GraphicsDevice);
            m_menuTexture169 = Content.Load<Texture2D>("startPage");
            m_menuTexture43 = Content.Load<Texture2D>("startPage4.3");

            // Anchored to the size at load time; it does not follow later resolution toggles.
            textPosition = new Vector2(m_width * 0.9f, m_height * 0.08f);

            SetScreenRatio();
        }

        /// <summary>
        /// Recomputes size and aspect ratio and picks the 16:9 or 4:3 textures. 1280x720 gives 1.78
        /// and uses the 16:9 set; 1280x1024 gives 1.25 and uses 4:3.
        /// </summary>
        private void SetScreenRatio()
        {
            m_width = m_graphics.GraphicsDevice.Viewport.Width;
            m_height = m_graphics.GraphicsDevice.Viewport.Height;
            m_screenRatio = m_width / m_height;  
            // The player is created in Initialize and guarded here in case it does not exist yet.
            if (m_player != null)
            {
                ((ControllerMovement)m_player.PlayerDynob.GetModifierByName("controller")).ScreenRatio = m_screenRatio;
            }
            if (m_screenRatio > 1.5f)
            {
                m_bgTexture = m_bgTexture169;
                m_menuTexture = m_menuTexture169;
            }
            else
            {
                m_bgTexture = m_bgTexture43;
                m_menuTexture = m_menuTexture43;
            }
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Content loaded in LoadContent is released; a restart re-runs LoadContent instead.
            Content.Unload();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // ESC key quit code
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
                this.Exit();

            // Toggles once per press: holding the key or shoulder keeps the screen mode.
            bool fullScreenKeyDown = GamePad.GetState(PlayerIndex.One).Buttons.LeftShoulder == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.F);
            if (fullScreenKeyDown && !m_fullScreenKeyDown)
            {
                Graphics.ToggleFullScreen();
                SetScreenRatio();
            }
            m_fullScreenKeyDown = fullScreenKeyDown;

            // Start screen: B or Escape quits, A or S starts. Escape is already handled above.
            if (m_menuState)
            {
                // ESC key quit code
                if (GamePad.GetState(PlayerIndex.One).Buttons.B == ButtonState.Pressed ||
                    Keyboard.GetState().IsKeyDown(Keys.Escape))
                    this.Exit();

                if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed ||
                Keyboard.GetState().IsKeyDown(Keys.S))
                {
                    m_menuState = false;
                }
            }
            else
            {

                if (!gameOver)
                {
                    // time
                    m_timeSinceLastEnemy += gameTime.ElapsedGameTime.TotalMilliseconds;
                    m_timeSinceLastLevel += gameTime.ElapsedGameTime.TotalMilliseconds;
                    // Spawn interval in milliseconds from settings; it shrinks each level, and at
                    // zero or below an enemy spawns every frame.
                    if (m_timeSinceLastEnemy > m_newEnemyInterval)
                    {
                        m_timeSinceLastEnemy = 0;
                        enemyManager.CreateEnemy();
                    }

                    // Every levelChangeTime milliseconds, shorten the spawn interval and advance
                    // one level.
                    if (m_timeSinceLastLevel > m_levelChangeTime)
                    {
                        m_newEnemyInterval = m_newEnemyInterval - m_newEnemyIntervalDecrease;
                        m_timeSinceLastLevel = 0;
                        m_currentLevel++;
                        // if last level is reached update the steps size directly
                        // else the difference will be diffrent between the levels
                        if (m_currentLevel > m_numOfLevels - 1)
                        {
                            m_currentLevel = m_numOfLevels - 1;
                            LGModPar lgParam = m_lgModParList[m_currentLevel];
                            lgParam.stepSizeFast += m_speedIncrease;
                            lgParam.stepSizeNormal += m_speedIncrease;
                            lgParam.stepSizeSlow += m_speedIncrease;
                            // The entry is a copy, so it is written back to keep the new step
                            // sizes.
                            m_lgModParList[m_currentLevel] = lgParam;
                        }
                    }

                    // update managers
                    enemyManager.UpdateValue(gameTime);
                    m_bulletManager.UpdateValue(gameTime);
                    BonusItemManager.Instance.UpdateValue(gameTime);
                    
                    // update player
                    m_player.UpdateValue(gameTime);

                    // auto fire check
                    m_autoFireElapsedTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

                    // Fire button shoots straight up and faces the player up; the right stick aims
                    // only when fire is not held.
                    if (GamePad.GetState(PlayerIndex.One).Buttons.A == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Space))
                    {
                        if (m_autoFireElapsedTime >= m_autoFireReloadTime)
                        {
                            m_soundBank.PlayCue("user_fire");
                            m_autoFireElapsedTime = 0;
                            m_bulletManager.CreateBullet(m_playerPosition.Value, new Vector2(0, -1), Owner.USER, 0.001f);
                        }
                        m_player.SetRotation(0);
                    }
                    else if (GamePad.GetState(PlayerIndex.One).ThumbSticks.Right.LengthSquared() > 0.02f)
                    {
                        Vector2 targetVelocity = GamePad.GetState(PlayerIndex.One).ThumbSticks.Right;
                        // Stick Y is up-positive while screen Y is down-positive, so it is
                        // flipped.
                        targetVelocity.Y = targetVelocity.Y * -1;

                        targetVelocity.Normalize();

                        if (m_autoFireElapsedTime >= m_autoFireReloadTime)
                        {
                            m_soundBank.PlayCue("user_fire");
                            m_autoFireElapsedTime = 0;
                            m_bulletManager.CreateBullet(m_playerPosition.Value, targetVelocity, Owner.USER, 0.001f);
                        }

                        // set rotation of player
                        float angle = (float)Math.Atan2(targetVelocity.Y, targetVelocity.X);
                        // Atan2 gives 0 for pointing right; adding a quarter turn makes 0 mean
                        // facing up, as in the fire-button case. Aiming up gives -π/2 + π/2 = 0.
                        m_player.SetRotation(angle + (float)(Math.PI / 2));
                    }

                    // Runs after all movement so hits are tested on this frame's positions.
                    m_collisionManager.CheckCollision();
                }
                else if (GamePad.GetState(PlayerIndex.One).Buttons.X == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Back))
                {
                    // Restart reloads settings and rebuilds the managers and player, then
                    // returns to the start screen. The session high score in saveGame is kept.
                    Initialize();
                    m_menuState = true;
                }

                // Update the audio system.
                m_audioEngine.Update();
            }

            base.Update(gameTime);
            }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            m_graphics.GraphicsDevice.Clear(Color.CornflowerBlue);

            // Start screen: menu texture stretched to the viewport, with the high score near the
            // bottom right.
            if (m_menuState)
            {
                m_menuSprite.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                Rectangle _destinationRectangle = new Rectangle();
                _destinationRectangle.X = 0;
                _destinationRectangle.Y = 0;
                _destinationRectangle.Height = (int)m_height;
                _destinationRectangle.Width = (int)m_width;

                m_menuSprite.Draw(m_menuTexture, _destinationRectangle, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
                m_menuSprite.End();

                spriteBatch.Begin();
                // highscore
                string highScoreMessage = "Highscore: " + saveGame.HiScore;
                // Half the text size is used as the origin, so the text is centered on its
                // position.
                Vector2 highScoreOrigin = spriteFont.MeasureString(highScoreMessage) / 2;

                spriteBatch.DrawString(spriteFont, highScoreMessage, new Vector2(m_width * 0.9f, m_height * 0.95f),
                                       Color.Red, 0, highScoreOrigin, 1.0f, SpriteEffects.None, 0.5f);
                spriteBatch.End();
            }
            else
            {
                // Background first so managers and player draw on top of it.
                m_bgSprite.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                Rectangle _destinationRectangle = new Rectangle();
                _destinationRectangle.X = 0;
                _destinationRectangle.Y = 0;
                _destinationRectangle.Height = (int)m_height;
                _destinationRectangle.Width = (int)m_width;

                m_bgSprite.Draw(m_bgTexture, _destinationRectangle, null, Color.White, 0f, Vector2.Zero, SpriteEffects.None, 1f);
                m_bgSprite.End();

                // managers draw
                enemyManager.Draw(m_graphics);
                m_bulletManager.Draw(m_graphics);
                BonusItemManager.Instance.Draw(m_graphics);

                // player draw
                m_player.Draw(m_graphics);

                spriteBatch.Begin();

                string output = "Points: " + m_currentPoints.ToString() + "\nMultiplier: " + m_currentMultiplier;
                Vector2 pointsOrigin = spriteFont.MeasureString(output) / 2;
                spriteBatch.DrawString(spriteFont, output, textPosition,
                                       Color.White, 0, pointsOrigin, 1.0f, SpriteEffects.None, 0.5f);

                if (gameOver)
                {
                    Vector2 gameOverPosition = new Vector2(m_width * 0.3f, m_height * 0.5f);

                    // Drawn with the points text's origin at double scale, so it is not centered
                    // on gameOverPosition.
                    output= "YOU ARE DEAD!!! Please press X-Button." + highScoreText;
                    spriteBatch.DrawString(spriteFont, output, gameOverPosition,
                                  Color.Red, 0, pointsOrigin, 2.0f, SpriteEffects.None, 0.5f);

                    // highscore
                    if (m_currentPoints > saveGame.HiScore)
                    {
                        saveGame.HiScore = m_currentPoints;
                        highScoreText = "\n\n Contratulations! You broke the highscore!";
                    }
                }

                spriteBatch.End();
            }
            base.Draw(gameTime);
        }
    }
}
