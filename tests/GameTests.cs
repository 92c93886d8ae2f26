/*
 * Drives whole games through Driver. Each test starts a fresh Game1, sets pad One's state on its
 * fields and calls ProcessInput, runs frames or single emitter steps, and reads private fields by
 * name. Together they check the title screen, the Start cycle, particle motion, the slider panel,
 * gravity steering and the buy prompt. Driver.Press always makes the previous pad state released,
 * so each call is one fresh press. Every test disposes its game, and tests run one at a time, so
 * each starts with a single window and GL context.
 */
using System;
using Crazy_Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static Driver;

public class GameTests
{
    [Fact]
    public void StartsOnTitleWithContentLoadedAndFountainEmitting()
    {
        // Start has already run one frame; the four more give the title fountain time to emit
        // before its particles are checked.
        using (Game1 game = Start())
        {
            for (int i = 0; i < 4; i++) game.RunOneFrame();
            Assert.True(Get<bool>(game, "m_InMenu"));
            Assert.False(Get<bool>(game, "m_ShowHelpNotMenu"));
            // Fields are looked up by name as they stand, so a renamed field fails here at run
            // time inside Get, not at compile time.
            foreach (string texture in new[] { "m_GravityCircle", "m_GravityArrow", "m_PressX", "m_Blank", "EmitterMarker", "BorderTop", "BorderBottom",
                "BorderLeft", "BorderRight", "BorderTopLeft", "BorderTopRight", "BorderBottomLeft", "BorderBottomRight", "HelpSreen", "BackShowSettings", "BackHideSettings", "Tittle", "Showhelp" })
                Assert.NotNull(Get<Texture2D>(game, texture));
            Assert.NotNull(Get<SpriteFont>(game, "m_Spritefont"));
            Assert.NotNull(game.m_SoundSystem.m_CurrentSong);
            Assert.NotEmpty(Get<Emiter>(game, "m_MenuEmiter").m_Particles);
            // The play emitter stays empty while the title is up.
            Assert.Empty(Get<Emiter>(game, "m_Emiter").m_Particles);
        }
    }

    [Fact]
    public void TitleFountainBouncesInsideMenuBoundsAndFades()
    {
        using (Game1 game = Start())
        {
            Emiter fountain = Get<Emiter>(game, "m_MenuEmiter");
            // EmiterFrame passes inMenu true, so the fountain keeps to the menu's bounds, not the
            // play area's.
            for (int i = 0; i < 150; i++) EmiterFrame(fountain, true);
            // 22 a frame for about 100 frames of life: the old ones are gone.
            Assert.InRange(fountain.m_Particles.Count, 22 * 95, 22 * 105);
            // The menu's floor lies 180 px lower: y runs 108..972; a particle may be one step (speed 6) past an edge.
            Assert.All(fountain.m_Particles, p => Assert.InRange(p.m_Position.X, 160 - 7, 1440 + 7));
            Assert.All(fountain.m_Particles, p => Assert.InRange(p.m_Position.Y, 108 - 7, 972 + 7));
            // Only the menu's lower floor lets a particle get below 900; the play floor is 809.
            Assert.Contains(fountain.m_Particles, p => p.m_Position.Y > 900);
            // Some particle is past half its life, so fading is under way.
            Assert.Contains(fountain.m_Particles, p => p.m_CurrentLife < 0.5f);
        }
    }

    [Fact]
    public void StartGoesFromTitleToPlayToHelpAndBack()
    {
        using (Game1 game = Start())
        {
            // Each Press is one ProcessInput; the RunOneFrame after it lets a full frame apply the
            // change before the flags are read. Start cycles play, help, play.
            Press(game, Buttons.Start);
            game.RunOneFrame();
            Assert.False(Get<bool>(game, "m_InMenu"));
            Press(game, Buttons.Start);
            game.RunOneFrame();
            Assert.True(Get<bool>(game, "m_InMenu"));
            Assert.True(Get<bool>(game, "m_ShowHelpNotMenu"));
            Press(game, Buttons.Start);
            game.RunOneFrame();
            Assert.False(Get<bool>(game, "m_InMenu"));
            Assert.False(Get<bool>(game, "m_ShowHelpNotMenu"));
        }
    }

    [Fact]
    public void PlayEmitterEmitsMovesFallsBouncesAndExpires()
    {
        using (Game1 game = Start())
        {
            Press(game, Buttons.Start);
            // Set before the frame, so that frame hands 2 to the emitter as its gravity scale.
            Get<Slider>(game, "Gravity").m_Value = 2;
            game.RunOneFrame();
            Emiter emiter = Get<Emiter>(game, "m_Emiter");
            // Emission comes in whole bursts of 22.
            Assert.True(emiter.m_Particles.Count > 0 && emiter.m_Particles.Count % 22 == 0);
            Assert.Equal(2, emiter.m_GravityScaler);

            // Cleared so that exactly one burst is measured.
            emiter.m_Particles.Clear();
            EmiterFrame(emiter);
            Assert.Equal(22, emiter.m_Particles.Count);
            // Emitted upwards (the direction 0,-1, spread by Angle 60) at Speed 5 + 3.
            Assert.All(emiter.m_Particles, p => Assert.Equal(8, p.m_Direction.Length(), 3));
            Assert.All(emiter.m_Particles, p => Assert.True(p.m_Direction.Y < 0));

            Particle first = emiter.m_Particles[0];
            Vector2 position = first.m_Position, direction = first.m_Direction;
            EmiterFrame(emiter);
            // Gravity times the scaler 2 is added to the direction first, and the position then
            // moves by the new direction.
            Assert.Equal(direction.Y + emiter.m_Gravity.Y * 2, first.m_Direction.Y, 4);
            Assert.Equal(position + first.m_Direction, first.m_Position);

            // Starts at x 1500, beyond the right edge 1440, moving right: one frame must bring it
            // inside and reverse its X direction.
            Particle stray = new Particle(new Vector2(1500, 400), new Vector2(4, 0), 1);
            emiter.Add(stray);
            EmiterFrame(emiter);
            Assert.True(stray.m_Position.X < 1440 && stray.m_Direction.X < 0);

            // After about 100 frames of life the first particle is gone and the count settles near
            // 22 a frame times 100.
            for (int i = 0; i < 100; i++) EmiterFrame(emiter);
            Assert.DoesNotContain(first, emiter.m_Particles);
            Assert.InRange(emiter.m_Particles.Count, 22 * 95, 22 * 105);
        }
    }

    [Fact]
    public void LeftStickMovesEmitterInsideSafeArea()
    {
        using (Game1 game = Start())
        {
            Press(game, Buttons.Start);
            Emiter emiter = Get<Emiter>(game, "m_Emiter");
            // One frame at full right moves the emitter 5.3 px from its start at 800, 450.
            Press(game, Sticks(new Vector2(1, 0), Vector2.Zero));
            Assert.Equal(new Vector2(800 + 5.3f, 450), emiter.m_Position);
            // Stick Y up is screen Y down, so (1, 1) drives the emitter to the safe area's
            // top-right corner, 1439, 91, and (-1, -1) to the bottom-left, 161, 809. 300 frames at
            // about 5.3 px are far more than either trip needs.
            for (int i = 0; i < 300; i++) Press(game, Sticks(new Vector2(1, 1), Vector2.Zero));
            Assert.Equal(new Vector2(1439, 91), emiter.m_Position);
            for (int i = 0; i < 300; i++) Press(game, Sticks(new Vector2(-1, -1), Vector2.Zero));
            Assert.Equal(new Vector2(161, 809), emiter.m_Position);
        }
    }

    [Fact]
    public void HoldingPullsParticlesTowardEmitterAtItsSpeed()
    {
        using (Game1 game = Start())
        {
            Press(game, Buttons.Start);
            game.RunOneFrame();
            Emiter emiter = Get<Emiter>(game, "m_Emiter");
            emiter.m_Particles.Clear();
            // One particle far from the emitter and one only 0.5 px from it.
            Particle far = new Particle(new Vector2(300, 300), new Vector2(0.5f, 0), 1);
            Particle near = new Particle(emiter.m_Position + new Vector2(0.5f, 0), new Vector2(0.5f, 0), 1);
            emiter.Add(far);
            emiter.Add(near);
            // Passing true is the held state that pulls particles toward the emitter.
            emiter.Update(true, Game1.ScreenWidth, Game1.ScreenHeight, Game1.SaveZoneCoEfficient, false);
            Vector2 gravity = emiter.m_Gravity * emiter.m_GravityScaler;
            // With gravity taken back off, the far particle's direction has exactly the particle
            // speed: it has been turned toward the emitter.
            Assert.Equal(emiter.m_ParticleSpeed, (far.m_Direction - gravity).Length(), 3);
            // The emitter lies below and to the right of it: the particle, moving right, turns down.
            Assert.True((far.m_Direction - gravity).Y > 1);
            // The near particle is not pulled; only gravity is added to its direction.
            Assert.Equal(new Vector2(0.5f, 0) + gravity, near.m_Direction);
        }
    }

    [Fact]
    public void SliderPanelSelectsAndMovesSlidersThatColourAndSizeParticles()
    {
        using (Game1 game = Start())
        {
            Press(game, Buttons.Start);
            SliderManager panel = Get<SliderManager>(game, "m_SliderManager");
            Slider red = Get<Slider>(game, "R"), green = Get<Slider>(game, "G"), blue = Get<Slider>(game, "B");
            Slider angle = Get<Slider>(game, "Angle"), size = Get<Slider>(game, "Size");
            // Selection starts at 0, the red slider: one push of the right stick at full right
            // adds 2.5, taking 100 to 102.5.
            red.m_Value = 100;
            Press(game, Sticks(Vector2.Zero, new Vector2(1, 0)));
            Assert.Equal(102.5f, red.m_Value);

            // Two presses reach 2; in trial the next one skips 3 and 4 (Angle and Speed) and lands
            // on 5.
            Press(game, Buttons.DPadDown, 2);
            Assert.Equal(2, panel.m_Selected);
            Press(game, Buttons.DPadDown);
            Assert.Equal(5, panel.m_Selected);
            Press(game, Buttons.RightShoulder);
            Assert.Equal(6, panel.m_Selected);
            // LeftShoulder and then DPadUp bring it back to 2, skipping the trial-locked pair
            // again.
            Press(game, Buttons.LeftShoulder);
            Press(game, Buttons.DPadUp);
            Assert.Equal(2, panel.m_Selected);

            // Selection is set directly: one push raises Size to 3.075, while on Angle (3) a push
            // changes nothing in trial, so Angle stays at 60.
            panel.m_Selected = 5;
            Press(game, Sticks(Vector2.Zero, new Vector2(1, 0)));
            Assert.Equal(3.075f, size.m_Value, 4);
            panel.m_Selected = 3;
            Press(game, Sticks(Vector2.Zero, new Vector2(1, 0)));
            Assert.Equal(60, angle.m_Value);

            green.m_Value = 20;
            blue.m_Value = 240;
            // The frame hands the slider values to the emitter; red 102.5 arrives as 102.
            game.RunOneFrame();
            Emiter emiter = Get<Emiter>(game, "m_Emiter");
            Assert.Equal(new Vector2(size.m_Value), emiter.m_Scale);
            Assert.Equal((102, 20, 240), (emiter.m_Color.R, emiter.m_Color.G, emiter.m_Color.B));
            Draw(game);
            Color[] pixel = new Color[1];
            // Each channel of the pixel at 1400, 800 is 255 minus the emitter's: 255 - 102 = 153,
            // 255 - 20 = 235, 255 - 240 = 15.
            game.GraphicsDevice.GetBackBufferData(new Rectangle(1400, 800, 1, 1), pixel, 0, 1);
            Assert.Equal(new Color(153, 235, 15), pixel[0]);
        }
    }

    [Fact]
    public void FullVersionAngleAndSpeedSlidersSetSpreadAndSpeed() => FullVersion(() =>
    {
        using (Game1 game = Start())
        {
            Press(game, Buttons.Start);
            SliderManager panel = Get<SliderManager>(game, "m_SliderManager");
            // In the full version Angle is not skipped, so three presses reach 3.
            Press(game, Buttons.DPadDown, 3);
            Assert.Equal(3, panel.m_Selected);
            // One push takes Angle from 60 to 61.75; on Speed one push adds 0.125 to 5, and the
            // emitter's speed is that slider plus 3.
            Press(game, Sticks(Vector2.Zero, new Vector2(1, 0)));
            Press(game, Buttons.DPadDown);
            Press(game, Sticks(Vector2.Zero, new Vector2(1, 0)));
            game.RunOneFrame();
            Emiter emiter = Get<Emiter>(game, "m_Emiter");
            Assert.Equal(61.75f, emiter.m_Angle, 4);
            Assert.Equal(5.125f + 3, emiter.m_ParticleSpeed, 4);
        }
    });

    [Fact]
    public void RightStickSteersGravityOnlyInFullVersion()
    {
        // Reads the play emitter's gravity after the right stick is pushed up-left with the
        // selection moved as far down as seven DPadDown presses go: 7 in full, 6 in trial.
        Vector2 UpLeft(bool full)
        {
            Vector2 gravity = Vector2.Zero;
            Action steer = () =>
            {
                using (Game1 game = Start())
                {
                    Press(game, Buttons.Start);
                    Press(game, Buttons.DPadDown, 7);
                    // The pad state is set on the field with no ProcessInput; Draw reads it from
                    // there.
                    game.m_One_GamepadState = Sticks(Vector2.Zero, new Vector2(-1, 1));
                    Draw(game);
                    gravity = Get<Emiter>(game, "m_Emiter").m_Gravity;
                }
            };
            // FullVersion puts trial mode back afterwards, even when the test fails.
            if (full) FullVersion(steer); else steer();
            return gravity;
        }
        Vector2 full = UpLeft(true);
        // Stick (-1, 1) is up-left, and stick Y up is screen Y down, so in full gravity becomes
        // the unit vector (-0.7071, -0.7071); in trial it stays straight down, Y 1.
        Assert.Equal(-0.7071f, full.X, 3);
        Assert.Equal(-0.7071f, full.Y, 3);
        Assert.Equal(1, UpLeft(false).Y, 3);
    }

    [Fact]
    public void BackHidesAndShowsSliderPanel()
    {
        using (Game1 game = Start())
        {
            Press(game, Buttons.Start);
            // Back toggles ShowSettings, and RunOneFrame lets the frame apply it.
            Press(game, Buttons.Back);
            game.RunOneFrame();
            Assert.False(Get<bool>(game, "ShowSettings"));
            // While the panel is hidden, DPadDown leaves the selection at 0.
            Press(game, Buttons.DPadDown);
            Assert.Equal(0, Get<SliderManager>(game, "m_SliderManager").m_Selected);
            Press(game, Buttons.Back);
            game.RunOneFrame();
            Assert.True(Get<bool>(game, "ShowSettings"));
        }
    }

    [Fact]
    public void XInTrialAsksToBuyWithSignedInLiveGamerOnly()
    {
        using (Game1 game = Start())
        {
            // Captures what pressing X writes to standard output, where the Guide stub prints
            // message boxes and the marketplace.
            string Buy() => Output(() => Press(game, Buttons.X));
            Assert.Contains("Please use a different controller to buy", Buy());
            try
            {
                // A guest, then a gamer not signed in to Live, each still gets the message box;
                // only a signed-in Live non-guest on pad One opens the marketplace.
                Gamer.signedIn.Add(new SignedInGamer { PlayerIndex = PlayerIndex.One, IsGuest = true, IsSignedInToLive = true });
                Assert.Contains("Please use a different controller to buy", Buy());
                Gamer.signedIn[0].IsGuest = false;
                Gamer.signedIn[0].IsSignedInToLive = false;
                Assert.Contains("Please use a different controller to buy", Buy());
                Gamer.signedIn[0].IsSignedInToLive = true;
                string marketplace = Buy();
                Assert.Contains("Marketplace opened for player One", marketplace);
                Assert.DoesNotContain("Please use", marketplace);
            }
            finally
            {
                // The gamer list is static, so a gamer left in it would change later tests.
                Gamer.signedIn.Clear();
            }
            // The last message box was ended, and nothing left trial mode.
            Assert.False(Guide.IsVisible);
            Assert.True(Guide.IsTrialMode);
        }
    }
}
