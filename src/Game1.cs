/*
 * Runs a particle toy for up to four gamepads on a fixed 1600 by 900 back buffer, and uses
 * m_InMenu and m_ShowHelpNotMenu to switch between a title screen, a help screen and a play
 * screen. Each Update first reads every pad into the current states. ProcessInput then acts on
 * presses found by comparing current with old states, one of two emitters is driven, and the pads
 * are read again into the old states for the next frame. On the play screen eight sliders held by
 * a SliderManager set particle colour, angle, speed, size and gravity, and Update copies their
 * values onto the emitter every frame. Draw derives the background, margin and panel colours from
 * the red, green and blue slider values and keeps the controls inside a margin of one tenth of the
 * screen on each side. In trial mode X asks the Guide to open the marketplace for the pressing
 * pad's profile, and the gravity direction control is shown locked.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crazy_Particles
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Fixed back buffer size set in the constructor; every layout position in Draw and
        /// DrawBorder and the emitter clamp in ProcessInput is computed from these two values.
        /// </summary>
        public static int ScreenHeight = 900;
        public static int ScreenWidth = 1600;
        /// <summary>
        /// Fraction of each dimension kept as margin: 1600 × 0.1 = 160 pixels left and right, 900 ×
        /// 0.1 = 90 pixels top and bottom, so the inner area spans (160, 90) to (1440, 810).
        /// </summary>
        public static float SaveZoneCoEfficient = 0.1f;
        private const int AutoMovingMaxCount = 5;
        /// <summary>
        /// Value 20, used in DrawBorder as the frame thickness and in Draw as a vertical offset for
        /// the gravity direction label and panel.
        /// </summary>
        private const int AutoMovingEnterThresh = 20;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Pad states read at the start of Update. The old states below are read at the end of the
        /// previous Update, and a button counts as newly pressed only when it is Pressed here and
        /// Released there.
        /// </summary>
        public GamePadState m_One_GamepadState;
        public GamePadState m_Two_GamepadState;
        public GamePadState m_Three_GamepadState;
        public GamePadState m_Four_GamepadState;
        public GamePadState m_One_oldGamepadState;
        public GamePadState m_Two_oldGamepadState;
        public GamePadState m_Three_oldGamepadState;
        public GamePadState m_Four_oldGamepadState;
        public CSoundSystem m_SoundSystem;
        public Texture2D m_GravityCircle;
        public Texture2D m_GravityArrow;
        public Texture2D m_Blank;
        public Texture2D m_PressX;
        int m_Selection = 0;
        int UpHoldDownCounter = 0;
        int DownHoldDownCounter = 0;
        bool MovingAutoDown = false;
        bool MovingAutoUp = false;
        int AutoMoveCounter = 0;
        int ItemCount = 0;
        private bool ShowHelp;
        /// <summary>
        /// Whether the slider panel is shown on the play screen; it starts true and Back toggles
        /// it.
        /// </summary>
        private bool ShowSettings;
        SpriteFont m_Spritefont;
        public MouseState m_MouseState;
        public KeyboardState m_KeyboardState;
        public MouseState m_oldMouseState;
        public KeyboardState m_oldKeyboardState;
        /// <summary>
        /// Emitter driven by the pads and sliders on the play screen; m_MenuEmiter runs on its own
        /// with fixed settings behind the title image.
        /// </summary>
        Emiter m_Emiter;
        Emiter m_MenuEmiter;
        /// <summary>
        /// Holds the eight sliders; its m_Selected index picks which slider the right stick
        /// changes, and index 7 is the gravity direction control.
        /// </summary>
        SliderManager m_SliderManager;
        Slider R;
        Slider G;
        Slider B;
        Slider Gravity;
        Slider GravityDirection;
        Slider Angle;
        Slider Speed;
        Slider Size;
        Texture2D BorderTop;
        Texture2D BorderBottom;
        Texture2D BorderTopLeft;
        Texture2D BorderTopRight;
        Texture2D BorderLeft;
        Texture2D BorderRight;
        Texture2D BorderBottomLeft;
        Texture2D BorderBottomRight;
        Texture2D HelpSreen;
        Texture2D BackShowSettings;
        Texture2D BackHideSettings;
        Texture2D Tittle;
        Texture2D Showhelp;
        /// <summary>
        /// m_InMenu true with m_ShowHelpNotMenu false is the title screen, both true is the help
        /// screen, and m_InMenu false is the play screen; the game starts on the title screen.
        /// </summary>
        bool m_InMenu = true;
        bool m_ShowHelpNotMenu = false;
        Texture2D EmitterMarker;

        public Game1()
        {
            // The preferred back buffer size is set here, before the graphics device is created
            // during game start-up.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferHeight = ScreenHeight;
            graphics.PreferredBackBufferWidth = ScreenWidth;

            ShowHelp = true;
            ShowSettings = true;
            // Guide and Gamer.SignedInGamers, used for the trial store and the message box, need
            // this component registered.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            m_Selection = 0;
            DownHoldDownCounter = 0;
            UpHoldDownCounter = 0;
            MovingAutoDown = false;
            MovingAutoUp = false;
            AutoMoveCounter = 0;
            ItemCount = 2;
            // base.Initialize initializes the registered components and then calls LoadContent, so
            // the values above are set before any content is loaded.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            m_GravityCircle = Content.Load<Texture2D>("Circle");
            m_GravityArrow = Content.Load<Texture2D>("Arrow");
            m_PressX = Content.Load<Texture2D>("PressX");
            // Two separate emitters keep the title screen's particles apart from the play
            // screen's.
            m_Emiter = new Emiter(Content.Load<Texture2D>("Particle"), 10000, 8);
            m_MenuEmiter = new Emiter(Content.Load<Texture2D>("Particle"), 10000, 8);
            // Panel origin: X = 160 + 20 = 180; Y = 160 - 60 = 100, taken from the screen width
            // rather than the height.
            int SliderPosX = (int)(ScreenWidth * SaveZoneCoEfficient + 20);
            int SliderPosY = (int)(ScreenWidth * SaveZoneCoEfficient) - 60;
           
            m_Blank = Content.Load<Texture2D>("Blank");
            m_SliderManager = new SliderManager(Content);
            Random r = new Random();
            // Colour sliders start at a random value from 0 to 254, because Random.Next excludes
            // its upper bound, so each run opens with a different particle and background colour.
            R = new Slider(new Rectangle(SliderPosX, SliderPosY + 30, 110, 25), 0, 255, r.Next(0, 255), "Red");
            G = new Slider(new Rectangle(SliderPosX, SliderPosY + 60, 110, 25), 0, 255, r.Next(0, 255), "Green");
            B = new Slider(new Rectangle(SliderPosX, SliderPosY + 90, 110, 25), 0, 255, r.Next(0, 255), "Blue");

            // Sliders are stacked 30 pixels apart (red, green and blue at Y 130, 160 and 190),
            // with a 50-pixel gap before Angle at 240.
            Angle = new Slider(new Rectangle(SliderPosX, SliderPosY + 140, 110, 25), 0, 180, 60, "Angle");

            Speed = new Slider(new Rectangle(SliderPosX, SliderPosY + 170, 110, 25), 0, 15, 5, "Speed");
            // Size ranges from 0.2 to 8; Update copies its value onto the emitter's scale on both
            // axes.
            Size = new Slider(new Rectangle(SliderPosX, SliderPosY + 200, 110, 25), 0.2f, 8, 3, "Size");
            // Gravity ranges from -3 to 3 and becomes the emitter's gravity strength in Update.
            Gravity = new Slider(new Rectangle(SliderPosX, SliderPosY + 230, 110, 25), -3, 3, 1, "Gravity");
            // Slider with a range of 0 to 0 and no label; it takes selection index 7 so the pad
            // can select the gravity direction control, whose label, circle and arrow Draw paints
            // itself.
            GravityDirection = new Slider(new Rectangle(SliderPosX, SliderPosY + 260, 110, 25), 0, 0, 1, "");
            EmitterMarker = Content.Load<Texture2D>("mouse");

            BorderTop = Content.Load<Texture2D>("BorderTop");
            BorderTopLeft = Content.Load<Texture2D>("BorderTopLeft");
            BorderTopRight = Content.Load<Texture2D>("BorderTopRight");
            BorderLeft = Content.Load<Texture2D>("BorderLeft");
            BorderRight = Content.Load<Texture2D>("BorderRight");
            BorderBottom = Content.Load<Texture2D>("BorderBottom");
            BorderBottomLeft = Content.Load<Texture2D>("BorderBottomLeft");
            BorderBottomRight = Content.Load<Texture2D>("BorderBottomRight");
            m_SoundSystem = new CSoundSystem(Content, true);
            // The order of Add sets the selection index used by SelectUp and SelectDown: R=0, G=1,
            // B=2, Angle=3, Speed=4, Size=5, Gravity=6, GravityDirection=7.
            m_SliderManager.Add(R);
            m_SliderManager.Add(G);
            m_SliderManager.Add(B);
            m_SliderManager.Add(Angle);
            m_SliderManager.Add(Speed);
            m_SliderManager.Add(Size);
            m_SliderManager.Add(Gravity);
            m_SliderManager.Add(GravityDirection);

            m_Spritefont = Content.Load<SpriteFont>("PropFont");
            // Both emitters start at the screen centre, (800, 450).
            m_Emiter.m_Position.X = Game1.ScreenWidth / 2;
            m_Emiter.m_Position.Y = Game1.ScreenHeight / 2;
            
            m_MenuEmiter.m_Position.X = Game1.ScreenWidth / 2;
            m_MenuEmiter.m_Position.Y = Game1.ScreenHeight / 2;

            // Direction (0, -1) points up the screen because screen Y grows downward.
            m_Emiter.m_Direction.X = 0;
            m_Emiter.m_Direction.Y = -1;
            
            m_MenuEmiter.m_Direction.X = 0;
            m_MenuEmiter.m_Direction.Y = -1;

            // (0, -1) is already unit length, so Normalize leaves it unchanged.
            m_Emiter.m_Direction.Normalize();
            HelpSreen = Content.Load<Texture2D>("Help");
            BackShowSettings = Content.Load<Texture2D>("ShowSettings");
            BackHideSettings = Content.Load<Texture2D>("HideSettings");
            Tittle = Content.Load<Texture2D>("Tittle");
            Showhelp = Content.Load<Texture2D>("ShowHelp");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Stores the mouse, the keyboard and the given pad (circular dead zone) in the current
        /// fields when SetOldORNew is true, and in the old fields when it is false. Update calls it
        /// for all four pads with true before any logic and with false after it, so the mouse and
        /// keyboard are read four times per call set.
        /// </summary>
        public void FillInput(GameTime gameTime, PlayerIndex index, bool SetOldORNew)
        {
            if (SetOldORNew)
            {
                m_MouseState = Mouse.GetState();
                m_KeyboardState = Keyboard.GetState();
                switch (index)
                {
                    case PlayerIndex.One:
                        m_One_GamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                    case PlayerIndex.Two:
                        m_Two_GamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                    case PlayerIndex.Three:
                        m_Three_GamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                    case PlayerIndex.Four:
                        m_Four_GamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                }
            }
            if (!SetOldORNew)
            {
                m_oldMouseState = Mouse.GetState();
                m_oldKeyboardState = Keyboard.GetState();
                switch (index)
                {
                    case PlayerIndex.One:
                        m_One_oldGamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                    case PlayerIndex.Two:
                        m_Two_oldGamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                    case PlayerIndex.Three:
                        m_Three_oldGamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                    case PlayerIndex.Four:
                        m_Four_oldGamepadState = GamePad.GetState(index, GamePadDeadZone.Circular);
                        break;
                }

            }
        }
        
        /// <summary>
        /// Draws a 20-pixel black frame just outside the inner area: a top strip from (160, 70)
        /// 1280 wide, side strips at X 140 and 1440 from Y 90 down 720 pixels, a bottom strip at Y
        /// 810, and four corner squares. Must be called between spriteBatch.Begin and End; its
        /// depth of 0.95 sorts it above the margin bars at 0.5.
        /// </summary>
        void DrawBorder()
        {
            int SaveZone_X = (int)(ScreenWidth * SaveZoneCoEfficient);
            int SaveZone_Y = (int)(ScreenHeight * SaveZoneCoEfficient);
            int globalWidth = Game1.AutoMovingEnterThresh;
            Color col = Color.Black;

            spriteBatch.Draw(BorderTop, new Rectangle(SaveZone_X, SaveZone_Y - globalWidth, Game1.ScreenWidth - SaveZone_X * 2, globalWidth), null, col, 0, Vector2.Zero, SpriteEffects.None, 0.95f);

            spriteBatch.Draw(BorderTopLeft, new Rectangle(SaveZone_X - globalWidth, SaveZone_Y - globalWidth, globalWidth, globalWidth), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);
            spriteBatch.Draw(BorderTopRight, new Rectangle(Game1.ScreenWidth - SaveZone_X, SaveZone_Y - globalWidth, globalWidth, globalWidth), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);

            spriteBatch.Draw(BorderLeft, new Rectangle(SaveZone_X - globalWidth, SaveZone_Y, globalWidth, Game1.ScreenHeight - SaveZone_Y * 2), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);
            spriteBatch.Draw(BorderRight, new Rectangle(Game1.ScreenWidth - SaveZone_X, SaveZone_Y, globalWidth, Game1.ScreenHeight - SaveZone_Y * 2), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);

            spriteBatch.Draw(BorderBottom, new Rectangle(SaveZone_X, Game1.ScreenHeight - SaveZone_Y, Game1.ScreenWidth - SaveZone_X * 2, globalWidth), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);
            spriteBatch.Draw(BorderBottomLeft, new Rectangle(SaveZone_X - globalWidth, Game1.ScreenHeight - SaveZone_Y, globalWidth, globalWidth), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);
            spriteBatch.Draw(BorderBottomRight, new Rectangle(Game1.ScreenWidth - SaveZone_X, Game1.ScreenHeight - SaveZone_Y, globalWidth, globalWidth), null, col, 0, Vector2.Zero, SpriteEffects.None, .95f);
        }

        /// <summary>
        /// Works on the states FillInput stored, so it must run after the current states are read
        /// and before the old ones are overwritten. On the play screen it handles the settings
        /// toggle, slider navigation and adjustment, emitter movement and the switch to help. On
        /// the menu screens Start moves to play, and in trial mode a newly pressed X starts a
        /// purchase. Any pad can perform any action.
        /// </summary>
        public void ProcessInput()
        {
            if (!m_InMenu)
            {
                // Back on any pad flips the slider panel only on the frame it becomes pressed, so
                // holding it flips once.
                if (m_One_GamepadState.Buttons.Back == ButtonState.Pressed && m_One_oldGamepadState.Buttons.Back == ButtonState.Released
                    || m_Two_GamepadState.Buttons.Back == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.Back == ButtonState.Released
                    || m_Three_GamepadState.Buttons.Back == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.Back == ButtonState.Released
                    || m_Four_GamepadState.Buttons.Back == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.Back == ButtonState.Released)
                {
                    ShowSettings = !ShowSettings;
                }
                if (ShowSettings)
                {

                    // Navigation runs only while the panel is visible. D-pad up and the left
                    // shoulder both call SelectUp, D-pad down and the right shoulder both call
                    // SelectDown, so pressing two of them in one frame moves twice.
                    if (m_One_GamepadState.DPad.Up == ButtonState.Pressed && m_One_oldGamepadState.DPad.Up == ButtonState.Released
                        || m_Two_GamepadState.DPad.Up == ButtonState.Pressed && m_Two_oldGamepadState.DPad.Up == ButtonState.Released
                        || m_Three_GamepadState.DPad.Up == ButtonState.Pressed && m_Three_oldGamepadState.DPad.Up == ButtonState.Released
                        || m_Four_GamepadState.DPad.Up == ButtonState.Pressed && m_Four_oldGamepadState.DPad.Up == ButtonState.Released)
                    
                    {
                        m_SliderManager.SelectUp();
                    }

                    if (m_One_GamepadState.DPad.Down == ButtonState.Pressed && m_One_oldGamepadState.DPad.Down == ButtonState.Released
                       || m_Two_GamepadState.DPad.Down == ButtonState.Pressed && m_Two_oldGamepadState.DPad.Down == ButtonState.Released
                       || m_Three_GamepadState.DPad.Down == ButtonState.Pressed && m_Three_oldGamepadState.DPad.Down == ButtonState.Released
                       || m_Four_GamepadState.DPad.Down == ButtonState.Pressed && m_Four_oldGamepadState.DPad.Down == ButtonState.Released)
                    
                    {
                        m_SliderManager.SelectDown();
                    }

                    if (m_One_GamepadState.Buttons.RightShoulder == ButtonState.Pressed && m_One_oldGamepadState.Buttons.RightShoulder == ButtonState.Released
                       || m_Two_GamepadState.Buttons.RightShoulder == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.RightShoulder == ButtonState.Released
                       || m_Three_GamepadState.Buttons.RightShoulder == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.RightShoulder == ButtonState.Released
                       || m_Four_GamepadState.Buttons.RightShoulder == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.RightShoulder == ButtonState.Released)
                    
                    {
                        m_SliderManager.SelectDown();
                    }

                    if (m_One_GamepadState.Buttons.LeftShoulder == ButtonState.Pressed && m_One_oldGamepadState.Buttons.LeftShoulder == ButtonState.Released
                      || m_Two_GamepadState.Buttons.LeftShoulder == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.LeftShoulder == ButtonState.Released
                      || m_Three_GamepadState.Buttons.LeftShoulder == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.LeftShoulder == ButtonState.Released
                      || m_Four_GamepadState.Buttons.LeftShoulder == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.LeftShoulder == ButtonState.Released)

                    {
                        m_SliderManager.SelectUp();
                    }

                    // Right stick X lies from -1 to 1, so it is scaled to at most 2.5 either way
                    // and passed to ModifySelection once per pad each frame, including idle pads
                    // whose value is 0.
                    float Coeff = 2.5f;
                    m_SliderManager.ModifySelection(m_One_GamepadState.ThumbSticks.Right.X * Coeff);
                    m_SliderManager.ModifySelection(m_Two_GamepadState.ThumbSticks.Right.X * Coeff);
                    m_SliderManager.ModifySelection(m_Three_GamepadState.ThumbSticks.Right.X * Coeff);
                    m_SliderManager.ModifySelection(m_Four_GamepadState.ThumbSticks.Right.X * Coeff);

                }
                // Every pad's left stick moves the emitter up to 5.3 pixels per frame on each
                // axis, and the pads' moves add, even with the panel hidden. Y is subtracted
                // because stick up is positive while screen Y grows downward; a full-up stick
                // moves the emitter 5.3 pixels up.
                m_Emiter.m_Position.X += m_One_GamepadState.ThumbSticks.Left.X * 5.3f;
                m_Emiter.m_Position.Y -= m_One_GamepadState.ThumbSticks.Left.Y * 5.3f;
                m_Emiter.m_Position.X += m_Two_GamepadState.ThumbSticks.Left.X * 5.3f;
                m_Emiter.m_Position.Y -= m_Two_GamepadState.ThumbSticks.Left.Y * 5.3f;
                m_Emiter.m_Position.X += m_Three_GamepadState.ThumbSticks.Left.X * 5.3f;
                m_Emiter.m_Position.Y -= m_Three_GamepadState.ThumbSticks.Left.Y * 5.3f;
                m_Emiter.m_Position.X += m_Four_GamepadState.ThumbSticks.Left.X * 5.3f;
                m_Emiter.m_Position.Y -= m_Four_GamepadState.ThumbSticks.Left.Y * 5.3f;

                // The clamp keeps the emitter one pixel inside the inner area: X from 161 to 1439
                // and Y from 91 to 809 at 1600 by 900.
                float SaveZone_X = ScreenWidth * SaveZoneCoEfficient;
                float SaveZone_Y = ScreenHeight * SaveZoneCoEfficient;
                
                if (m_Emiter.m_Position.X < SaveZone_X + 1)
                {
                    m_Emiter.m_Position.X = SaveZone_X + 1;
                }
                if (m_Emiter.m_Position.X > Game1.ScreenWidth - SaveZone_X - 1)
                {
                    m_Emiter.m_Position.X = Game1.ScreenWidth - SaveZone_X - 1;
                }
                if (m_Emiter.m_Position.Y < SaveZone_Y + 1)
                {
                    m_Emiter.m_Position.Y = SaveZone_Y + 1;
                }
                if (m_Emiter.m_Position.Y > Game1.ScreenHeight - SaveZone_Y - 1)
                {
                    m_Emiter.m_Position.Y = Game1.ScreenHeight - SaveZone_Y - 1;
                }
                // Start on the play screen opens the help screen. The early return skips the trial
                // X check for this frame, and Update then sees m_InMenu true and runs the menu
                // emitter in this same frame.
                if (m_One_GamepadState.Buttons.Start == ButtonState.Pressed && m_One_oldGamepadState.Buttons.Start == ButtonState.Released
                    || m_Two_GamepadState.Buttons.Start == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.Start == ButtonState.Released
                    || m_Three_GamepadState.Buttons.Start == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.Start == ButtonState.Released
                    || m_Four_GamepadState.Buttons.Start == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.Start == ButtonState.Released)

                {
                    m_InMenu = true;
                    m_ShowHelpNotMenu = true;
                    return;//Stop processing input 
                }
            }
            else if(m_InMenu)
            {
                // On the title screen Start enters play. On the help screen the inner test repeats
                // the outer one, so it passes there too, and Start clears the help flag and
                // returns to play.
                if (m_One_GamepadState.Buttons.Start == ButtonState.Pressed && m_One_oldGamepadState.Buttons.Start == ButtonState.Released
                    || m_Two_GamepadState.Buttons.Start == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.Start == ButtonState.Released
                    || m_Three_GamepadState.Buttons.Start == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.Start == ButtonState.Released
                    || m_Four_GamepadState.Buttons.Start == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.Start == ButtonState.Released)

                {
                    if (!m_ShowHelpNotMenu)
                    {
                        m_InMenu = false;
                    }
                    else if(m_ShowHelpNotMenu)
                    {
                        if (m_One_GamepadState.Buttons.Start == ButtonState.Pressed && m_One_oldGamepadState.Buttons.Start == ButtonState.Released
                        || m_Two_GamepadState.Buttons.Start == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.Start == ButtonState.Released
                        || m_Three_GamepadState.Buttons.Start == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.Start == ButtonState.Released
                        || m_Four_GamepadState.Buttons.Start == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.Start == ButtonState.Released)
                        {
                            m_ShowHelpNotMenu = false;
                            m_InMenu = false;
                        }

                    }
                }
            }
            // In trial mode X opens the store. Update therefore only counts X as a hold button in
            // the full version.
            if (Guide.IsTrialMode)
            {
                // Only a newly pressed X counts, and only while no Guide screen is visible. Every
                // pad whose X is held at that moment gets its own RequestBuy call, so several pads
                // pressing together each try to open the store.
                if (m_One_GamepadState.Buttons.X == ButtonState.Pressed && m_One_oldGamepadState.Buttons.X == ButtonState.Released
                    || m_Two_GamepadState.Buttons.X == ButtonState.Pressed && m_Two_oldGamepadState.Buttons.X == ButtonState.Released
                    || m_Three_GamepadState.Buttons.X == ButtonState.Pressed && m_Three_oldGamepadState.Buttons.X == ButtonState.Released
                    || m_Four_GamepadState.Buttons.X == ButtonState.Pressed && m_Four_oldGamepadState.Buttons.X == ButtonState.Released)
                {
                    if (!Guide.IsVisible)
                    {
                        if (m_One_GamepadState.Buttons.X == ButtonState.Pressed)
                        {
                            RequestBuy(PlayerIndex.One);
                        }
                        if (m_Two_GamepadState.Buttons.X == ButtonState.Pressed)
                        {
                            RequestBuy(PlayerIndex.Two);
                        }
                        if (m_Three_GamepadState.Buttons.X == ButtonState.Pressed)
                        {
                            RequestBuy(PlayerIndex.Three);
                        }
                        if (m_Four_GamepadState.Buttons.X == ButtonState.Pressed)
                        {
                            RequestBuy(PlayerIndex.Four);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Looks up the signed-in gamer on the pressing pad; if several match, the last one in
        /// SignedInGamers wins. The marketplace opens only for a signed-in Xbox Live profile that
        /// is not a guest, while the game is in trial mode and no Guide screen is visible. An empty
        /// pad, a guest or a profile not signed into Live gets the wrong-controller message
        /// instead.
        /// </summary>
        public void RequestBuy(PlayerIndex index)
        {
            try
            {
                SignedInGamer CurrentPlayer = null;
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == index)
                    {
                        CurrentPlayer = Gamer.SignedInGamers[i];
                    }
                }
                if (CurrentPlayer != null)
                {
                    if (CurrentPlayer.IsGuest || !CurrentPlayer.IsSignedInToLive)
                    {
                        DisplayWrongControlerDialog();
                        return;
                    }
                }
                else if(CurrentPlayer == null)
                {
                    DisplayWrongControlerDialog();
                    return;
                }

                    // These Guide conditions are tested again here because RequestBuy is public
                    // and can be reached without ProcessInput's checks.
                    if (!Guide.IsVisible && Guide.IsTrialMode)
                    {
                        Guide.ShowMarketplace(index);
                    }
            }
            catch (IndexOutOfRangeException ex)
            {
                // Index and privilege errors raised by the gamer lookup or the store call get the
                // same wrong-controller message.
                DisplayWrongControlerDialog();
            }
            catch (GamerPrivilegeException ex)
            {
                // A GuideAlreadyVisibleException from a Guide screen that is already open is
                // caught below, and nothing is shown.
                DisplayWrongControlerDialog();
            }
            catch (GuideAlreadyVisibleException ex)
            {
            }

        }
        /// <summary>
        /// Starts an asynchronous Guide message box with a single Continue button (default index 0)
        /// and returns at once; GetMBResult ends the call when the player dismisses it. If a Guide
        /// screen is already open the message is dropped.
        /// </summary>
        public void DisplayWrongControlerDialog()
        {
            try
            {
                List<string> buttons = new List<string>();
                buttons.Add("Continue");
                Guide.BeginShowMessageBox("Please use a different controller to buy", "The controller you are using is not signed into a valid xbox live profile. Please dismiss this message and use a controller that is signed into an valid xbox live profile to buy the game. Thank you for your support! and I hope you enjoy the full game!", buttons, 0, MessageBoxIcon.Alert, GetMBResult, null);
            }
            catch (GuideAlreadyVisibleException ex)
            {
            }
        }
        /// <summary>
        /// Completes the message box call started in DisplayWrongControlerDialog; the chosen button
        /// is not read because Continue is the only one.
        /// </summary>
        protected void GetMBResult(IAsyncResult r)
        {
            Guide.EndShowMessageBox(r);
        }
        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // All four pads are read first, so ProcessInput and the hold test below compare this
            // frame's input with the old states stored at the end of the last Update.
            FillInput(gameTime, PlayerIndex.One, true);
            FillInput(gameTime, PlayerIndex.Two, true);
            FillInput(gameTime, PlayerIndex.Three, true);
            FillInput(gameTime, PlayerIndex.Four, true);

            // ProcessInput can change m_InMenu, so the branch below already follows the new screen
            // in the same frame.
            ProcessInput();
            m_SoundSystem.Update(gameTime);
            if (!m_InMenu)
            {
                // Particles are held while any right trigger is at least half pulled, or while
                // A, B or Y is held on any pad.
                bool bHold = 
                
                    (m_One_GamepadState.Triggers.Right >= 0.5f
                || m_Two_GamepadState.Triggers.Right >= 0.5f
                || m_Three_GamepadState.Triggers.Right >= 0.5f
                || m_Four_GamepadState.Triggers.Right >= 0.5f)
                    ||
                
                  (m_One_GamepadState.Buttons.A == ButtonState.Pressed
                || m_One_GamepadState.Buttons.B == ButtonState.Pressed
                || m_One_GamepadState.Buttons.Y == ButtonState.Pressed
                || m_Two_GamepadState.Buttons.A == ButtonState.Pressed
                || m_Two_GamepadState.Buttons.B == ButtonState.Pressed
                || m_Two_GamepadState.Buttons.Y == ButtonState.Pressed
                || m_Three_GamepadState.Buttons.A == ButtonState.Pressed
                || m_Three_GamepadState.Buttons.B == ButtonState.Pressed
                || m_Three_GamepadState.Buttons.Y == ButtonState.Pressed
                || m_Four_GamepadState.Buttons.A == ButtonState.Pressed
                || m_Four_GamepadState.Buttons.B == ButtonState.Pressed
                || m_Four_GamepadState.Buttons.Y == ButtonState.Pressed);


                  if (!Guide.IsTrialMode)
                  {
                      bHold = bHold || 
                          (
                        m_One_GamepadState.Buttons.X == ButtonState.Pressed || m_Two_GamepadState.Buttons.X == ButtonState.Pressed || m_Three_GamepadState.Buttons.X == ButtonState.Pressed || m_Four_GamepadState.Buttons.X == ButtonState.Pressed);
                  }


                // The emitter updates and emits before the slider values are copied onto it below,
                // so Update and Emit in this frame see the angle, gravity, scale and speed set in
                // the previous frame.
                m_Emiter.Update(bHold, ScreenWidth, ScreenHeight, SaveZoneCoEfficient, m_InMenu);
                m_Emiter.Emit();
                m_Emiter.m_Angle = Angle.m_Value;
                // Gravity direction follows the right sticks only in the full version and only
                // while index 7 is selected. The four sticks are summed, Y is negated into screen
                // coordinates, and the pair applies only when |x| + |y| exceeds 1. One stick at
                // (0.8, 0.3) gives 1.1, sets gravity to (0.8, -0.3) and normalizes it to about
                // (0.94, -0.35); a lighter tilt keeps the previous direction.
                if(!Guide.IsTrialMode)
                if (m_SliderManager.m_Selected == 7)
                {
                    float x = m_One_GamepadState.ThumbSticks.Right.X + m_Two_GamepadState.ThumbSticks.Right.X + m_Three_GamepadState.ThumbSticks.Right.X + m_Four_GamepadState.ThumbSticks.Right.X;
                    float y = -m_One_GamepadState.ThumbSticks.Right.Y + -m_Two_GamepadState.ThumbSticks.Right.Y + -m_Three_GamepadState.ThumbSticks.Right.Y + -m_Four_GamepadState.ThumbSticks.Right.Y;
                    if (Math.Abs(x) + Math.Abs(y) > 1f)
                    {
                        m_Emiter.m_Gravity.X = x;
                    }
                    if (Math.Abs(x) + Math.Abs(y) > 1f)
                    {
                        m_Emiter.m_Gravity.Y = y;
                    }
                    m_Emiter.m_Gravity.Normalize();
                }

                // Gravity strength is copied from the slider unscaled, from -3 to 3 with a default
                // of 1.
                m_Emiter.m_GravityScaler = Gravity.m_Value;
                m_Emiter.m_Scale = new Vector2(Size.m_Value, Size.m_Value);
                // Speed adds 3 to the slider, so its range of 0 to 15 gives particle speeds of 3
                // to 18, and the default of 5 gives 8.
                m_Emiter.m_ParticleSpeed = Speed.m_Value + 3;
            }
            else if(m_InMenu)
            {
                // The title screen emitter never responds to input: no hold, fixed angle,
                // no gravity, scale 4 and speed 6.
                m_MenuEmiter.Update(false, ScreenWidth, ScreenHeight, SaveZoneCoEfficient, m_InMenu);
                m_MenuEmiter.Emit();
                m_MenuEmiter.m_Angle = 180;
                m_MenuEmiter.m_GravityScaler = 0;
                m_MenuEmiter.m_Scale = new Vector2(4, 4);
                m_MenuEmiter.m_ParticleSpeed = 6;

                
            }
            // The old states are read from the devices again rather than copied from the current
            // ones, so the next frame's edge tests compare against input as it was at the end of
            // this Update.
            FillInput(gameTime, PlayerIndex.One, false);
            FillInput(gameTime, PlayerIndex.Two, false);
            FillInput(gameTime, PlayerIndex.Three, false);
            FillInput(gameTime, PlayerIndex.Four, false);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            if (!m_InMenu)
            {
                // The background is the inverse of the particle colour: with red, green and blue
                // at 200, 50 and 120 it clears to 55, 205, 135 while the particles are drawn in
                // 200, 50, 120.
                Color BackColor = new Color((byte)(255 - (int)R.m_Value), (byte)(255 - (int)G.m_Value), (byte)(255 - (int)B.m_Value));
                GraphicsDevice.Clear(BackColor);

                m_Emiter.m_Color = new Color((byte)(int)R.m_Value, (byte)(int)G.m_Value, (byte)(int)B.m_Value);
                // FrontToBack sorts by layer depth, so higher depths draw on top: margin bars 0.5,
                // panel backgrounds 0.8, text 0.9, border 0.95, emitter marker 1.
                spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
                // The marker is centred on the emitter position by subtracting half the texture's
                // width and height.
                spriteBatch.Draw(EmitterMarker, new Vector2(m_Emiter.m_Position.X - EmitterMarker.Bounds.Width / 2, m_Emiter.m_Position.Y - EmitterMarker.Bounds.Height / 2), null, Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, 1);

                // The margin colour shifts the inverted channels: from 200, 50, 120 it is
                // (255-120, 255-200, 255-50) = 135, 55, 205, which differs from the background's
                // 55, 205, 135.
                Color col = new Color((byte)(255 - (int)B.m_Value), (byte)(255 - (int)R.m_Value), (byte)(255 - (int)G.m_Value));

                int SaveZone_X = (int)(ScreenWidth * SaveZoneCoEfficient);
                int SaveZone_Y = (int)(ScreenHeight * SaveZoneCoEfficient);
                // The margin bars cover everything outside the inner area. The bottom and right
                // bars are twice the margin in size and extend past the screen edge, and Overlook
                // at 0 adds no overhang on the other sides.
                int Overlook = 0;
                spriteBatch.Draw(m_Blank, new Rectangle(-Overlook, Game1.ScreenHeight - SaveZone_Y, Game1.ScreenWidth + Overlook * 2, SaveZone_Y * 2), null, col, 0, Vector2.Zero, SpriteEffects.None, 0.5f);
                spriteBatch.Draw(m_Blank, new Rectangle(-Overlook, -Overlook, Game1.ScreenWidth + Overlook * 2, SaveZone_Y + Overlook), null, col, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

                spriteBatch.Draw(m_Blank, new Rectangle(Game1.ScreenWidth - SaveZone_X, -Overlook, SaveZone_X * 2, Game1.ScreenHeight + Overlook * 2), null, col, 0, Vector2.Zero, SpriteEffects.None, 0.5f);
                spriteBatch.Draw(m_Blank, new Rectangle(-Overlook, -Overlook, +SaveZone_X + Overlook, Game1.ScreenHeight + Overlook * 2), null, col, 0, Vector2.Zero, SpriteEffects.None, 0.5f);

                if (ShowSettings)
                {
                    // Panel layout: X is 180 and Y = 160 - 60 + 3 - 20 = 83, so the gravity
                    // direction area starts at 83 + 280 = 363, just under the Gravity slider at
                    // 330, with two 27-pixel rows at 363 and 390.
                    int SliderPosX = (int)(ScreenWidth * SaveZoneCoEfficient + 20);
                    int SliderPosY = (int)(ScreenWidth * SaveZoneCoEfficient) - 60 + 3 - Game1.AutoMovingEnterThresh;
                    Rectangle bounds = new Rectangle(SliderPosX, SliderPosY + 280, 110, 27);
                    spriteBatch.DrawString(m_Spritefont, " Gravity", new Vector2(bounds.X, bounds.Y + 3), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0.9f);
                    spriteBatch.DrawString(m_Spritefont, "Direction", new Vector2(bounds.X, bounds.Y + Game1.AutoMovingEnterThresh + 4), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0.9f);
                    if (Guide.IsTrialMode)
                    {
                        spriteBatch.DrawString(m_Spritefont, "<--- Buy full version to unlock", new Vector2(bounds.X + 250, bounds.Y + 12), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0.9f);
                    }

                    // Faint white row backgrounds (alpha 6) behind the two label lines.
                    spriteBatch.Draw(m_Blank, bounds, null, new Color(255, 255, 255, 6), 0, Vector2.Zero, SpriteEffects.None, 0.8f);

                    Rectangle back2 = bounds;
                    back2.Y += bounds.Height;
                    spriteBatch.Draw(m_Blank, back2, null, new Color(255, 255, 255, 6), 0, Vector2.Zero, SpriteEffects.None, 0.8f);

                    // While the direction control is selected, a translucent red highlight 110 +
                    // 135 = 245 pixels wide covers both rows; in trial mode a darker overlay at a
                    // higher depth is drawn over it to mark the control locked.
                    if (m_SliderManager.m_Selected == 7)
                    {
                        Rectangle drawMiddleAlphaRect = bounds;
                        drawMiddleAlphaRect.Width += 135;
                        spriteBatch.Draw(m_Blank, drawMiddleAlphaRect, null, new Color(255, 0, 0, 100), 0, Vector2.Zero, SpriteEffects.None, 0.82f);
                        drawMiddleAlphaRect.Y += bounds.Height;
                        spriteBatch.Draw(m_Blank, drawMiddleAlphaRect, null, new Color(255, 0, 0, 100), 0, Vector2.Zero, SpriteEffects.None, 0.82f);

                    }
                    if (Guide.IsTrialMode)
                    {
                        Rectangle drawMiddleLockOverlay = bounds;
                        drawMiddleLockOverlay.Width += 135;
                        spriteBatch.Draw(m_Blank, drawMiddleLockOverlay, null, new Color(0, 0, 0, 120), 0, Vector2.Zero, SpriteEffects.None, 0.85f);
                        drawMiddleLockOverlay.Y += bounds.Height;
                        spriteBatch.Draw(m_Blank, drawMiddleLockOverlay, null, new Color(0, 0, 0, 120), 0, Vector2.Zero, SpriteEffects.None, 0.85f);

                    }
                    // White box for the direction dial at X 180 + 125 = 305, 120 wide and 54 tall
                    // across both rows; Back.X is then shifted so the circle texture sits centred
                    // in it.
                    Rectangle Back = bounds;
                    Back.X += 125;
                    Back.Width += 10;
                    Back.Height *= 2;
                    Color White = new Color(255, 255, 255);
                    spriteBatch.Draw(m_Blank, Back, null, White, 0, Vector2.Zero, SpriteEffects.None, 0.8f);
                    Back.X += Back.Width / 2 - m_GravityCircle.Bounds.Width / 2 + 1;

                    // While index 7 is selected this block also changes the gravity direction,
                    // apart from Update: each summed stick component applies on its own once its
                    // size exceeds 0.6, so a stick at (0.7, 0.2) sets only X and keeps the old Y.
                    if (m_SliderManager.m_Selected == 7)
                    {
                        float x = m_One_GamepadState.ThumbSticks.Right.X + m_Two_GamepadState.ThumbSticks.Right.X + m_Three_GamepadState.ThumbSticks.Right.X + m_Four_GamepadState.ThumbSticks.Right.X;
                        float y = -m_One_GamepadState.ThumbSticks.Right.Y + -m_Two_GamepadState.ThumbSticks.Right.Y + -m_Three_GamepadState.ThumbSticks.Right.Y + -m_Four_GamepadState.ThumbSticks.Right.Y;
                        float Epsilon = 0.6f;
                        if (x > Epsilon || x < -Epsilon)
                        {
                            m_Emiter.m_Gravity.X = x;
                        }
                        if (y > Epsilon || y < -Epsilon)
                        {
                            m_Emiter.m_Gravity.Y = y;
                        }
                        m_Emiter.m_Gravity.Normalize();
                    }
                    m_Emiter.m_Gravity.Normalize();
                    Vector2 V = m_Emiter.m_Gravity;
                    // TseHelper turns the normalized gravity vector into a rotation, and the arrow
                    // is drawn with its own centre as origin at the circle's centre, so it turns
                    // in place.
                    float f = TseHelper.VectorToFloatRotation(V);

                    spriteBatch.Draw(m_GravityCircle, new Vector2(Back.X, Back.Y), null, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0.904f);
                    spriteBatch.Draw(m_GravityArrow, new Vector2(Back.X + m_GravityCircle.Bounds.Width / 2, Back.Y + m_GravityCircle.Bounds.Height / 2), null, Color.Red, f, new Vector2(m_GravityArrow.Bounds.Width / 2, m_GravityArrow.Bounds.Height / 2), 1, SpriteEffects.None, 0.905f);


                    // Sliders use the same inverted colour as the background.
                    m_SliderManager.Draw(spriteBatch, new Color(255 - (byte)R.m_Value, 255 - (byte)G.m_Value, 255 - (byte)B.m_Value));
                    // Below the dial the hide-settings image goes at (180, 363 + 60 = 423), 235 by
                    // 30, and the show-help image 30 pixels lower at 453.
                    Back.Y += 60;
                    Back.X = SliderPosX;
                    Back.Width = 235;
                    Back.Height = 30;
                    spriteBatch.Draw(BackHideSettings, Back, null, White, 0, Vector2.Zero, SpriteEffects.None, 0.8f);
                    Back.Y += 30;
                    spriteBatch.Draw(Showhelp, new Rectangle(Back.X, Back.Y, 235, 30), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.8f);
                }
                else
                {
                    // With the panel hidden only the show-settings image is drawn, at (185, 160 -
                    // 60 + 10 = 110), 350 by 70.
                    int SliderPosX = (int)(ScreenWidth * SaveZoneCoEfficient + 25);
                    int SliderPosY = (int)(ScreenWidth * SaveZoneCoEfficient) - 60 + 10;
                    spriteBatch.Draw(BackShowSettings, new Rectangle(SliderPosX, SliderPosY, 350, 70), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.8f);
                }

                int SliderPosX2 = (int)(ScreenWidth * SaveZoneCoEfficient + 25);
                if (Guide.IsTrialMode)
                {
                    // The trial prompt sits 25 pixels above the bottom margin, at Y = 900 - 90 -
                    // texture height - 25 and X 185.
                    spriteBatch.Draw(m_PressX, new Rectangle(SliderPosX2, ScreenHeight - (int)(ScreenHeight * SaveZoneCoEfficient) - m_PressX.Height - 25, 600, 70), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.8f);
                }
                // The border and particles are queued last, but under FrontToBack the layer
                // depths, not the call order, decide what ends up on top.
                DrawBorder();
                m_Emiter.Draw(spriteBatch);

                spriteBatch.End();
            }
            else if(m_InMenu)
            {

                // Title screen: black clear, the title image at its own size from the top-left
                // corner, and the menu emitter's particles.
                if (!m_ShowHelpNotMenu)
                {
                    Color Back = new Color(0, 0, 0);
                    GraphicsDevice.Clear(Back);
                    spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
                    spriteBatch.Draw(Tittle, new Rectangle(0, 0, Tittle.Bounds.Width, Tittle.Bounds.Height), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 0.8f);
                    m_MenuEmiter.Draw(spriteBatch);
                    spriteBatch.End();
                }
                else if(m_ShowHelpNotMenu)
                {
                    // The help screen clears to the same shifted inverse colour as the play
                    // margins, adds the border, and stretches the help image over the inner area,
                    // 1280 by 720 from (160, 90).
                    Color interim = new Color((byte)(255 - (int)B.m_Value), (byte)(255 - (int)R.m_Value), (byte)(255 - (int)G.m_Value));
                    GraphicsDevice.Clear(interim);
                    spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);

                    DrawBorder();
                    spriteBatch.Draw(HelpSreen, new Rectangle((int)(Game1.ScreenWidth * SaveZoneCoEfficient), (int)(Game1.ScreenHeight * SaveZoneCoEfficient)
                        , Game1.ScreenWidth - (int)(Game1.ScreenWidth * SaveZoneCoEfficient * 2)
                        , Game1.ScreenHeight - (int)(Game1.ScreenHeight * SaveZoneCoEfficient * 2)), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 1f);
                    spriteBatch.End();
                }
            }
            base.Draw(gameTime);
        }
    }
}
