/*
 * Drives a real Game1 through the Play helpers and checks what a player would see and hear. It
 * covers the start screen for each screen ratio, the level settings and their reload on restart,
 * level progression, the full-screen key, the in-game HUD and two sound cues. Screens are checked
 * by sampling rendered pixels against the flat colours of loaded textures.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using BelvaLia;
using Xunit;

namespace bullets.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Loose thresholds let any strongly red or strongly white pixel count, whatever the text's
        /// exact shade.
        /// </summary>
        private static bool IsRed(Color c) { return c.R > 200 && c.G < 60 && c.B < 60; }
        private static bool IsWhite(Color c) { return c.R > 200 && c.G > 200 && c.B > 200; }

        /// <summary>
        /// No argument gives a 1280×1024 screen with ratio 1.25 and the 4:3 start page. "hd" gives
        /// 1280×720 with ratio about 1.7778.
        /// </summary>
        [Theory]
        [InlineData("", 1024, "startPage4.3")]
        [InlineData("hd", 720, "startPage")]
        public void Start_opens_full_screen_with_the_start_screen_of_its_ratio(string argument, int height, string menuTexture)
        {
            // RemoveEmptyEntries turns the empty string into no arguments at all.
            Game1 game = Play.Start(argument.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Assert.True(game.Graphics.IsFullScreen);
            Assert.Equal(new Point(1280, height), game.GraphicsDevice.Viewport.Bounds.Size);
            Assert.Equal(1280.0f / height, game.m_screenRatio, 4);
            ControllerMovement controller = (ControllerMovement)game.Player.PlayerDynob.GetModifierByName("controller");
            // The player's controller must get the same ratio the game computed.
            Assert.Equal(game.m_screenRatio, controller.ScreenRatio);

            Color[,] screen = Play.Render(game);
            Assert.Equal(Play.ColorOf(game, menuTexture), screen[10, 10]);
            // "Highscore: 0" in red near the bottom right
            Assert.True(Play.Shows(screen, (int)(1280 * 0.9f), (int)(height * 0.95f), 60, IsRed));
        }

        [Fact]
        public void Settings_come_from_levels_xml_again_on_each_restart()
        {
            Game1 game = Play.Start();
            Assert.Equal(3, game.m_numOfLevels);
            Assert.Equal(0.004f, game.m_lgModParList[1].stepSizeSlow);
            Assert.Equal(0.015f, game.m_lgModParList[2].stepSizeFast);
            Assert.Equal(0.6f, game.m_lgModParList[0].slow2normal);
            Assert.Equal(20000, game.m_levelChangeTime);
            Assert.Equal(0.001f, game.m_speedIncrease);
            Assert.Equal(2000, game.m_newEnemyInterval);
            Assert.Equal(200, game.m_newEnemyIntervalDecrease);

            game.m_newEnemyInterval = 5;
            // The interval set to 5 comes back as 2000, and the parameter list still holds 3
            // entries rather than 6. So a restart refills the settings instead of adding to them.
            Play.Restart(game);
            Assert.Equal(3, game.m_lgModParList.Count);
            Assert.Equal(2000, game.m_newEnemyInterval);
        }

        [Fact]
        public void Levels_advance_and_the_last_one_speeds_up()
        {
            Game1 game = Play.Start();
            Play.LeaveMenu(game);
            // 20001 ms is one past the 20000 ms level time. One update therefore moves to level 1
            // and cuts the enemy interval by 200, from 2000 to 1800.
            Play.Update(game, 20001);
            Assert.Equal(1, game.m_currentLevel);
            Assert.Equal(1800, game.m_newEnemyInterval);

            // A ship spawned now walks by level 1's parameters: its first step is a slow one.
            game.enemyManager.CreateEnemy();
            Dynob enemy = game.enemyManager.m_activeEnemies.Last();
            enemy.UpdateValue(Play.Ms(16));
            // Y is the 0.05 spawn row plus level 1's slow step of 0.004.
            Assert.Equal(0.05f + 0.004f, Play.Position(enemy).Y, 5);

            Play.Update(game, 20001);
            Play.Update(game, 20001);
            Assert.False(game.GameOver);
            Assert.Equal(2, game.m_currentLevel);
            // Each further level time cuts the interval by 200 again, down to 1400. Level 2 is the
            // last of three, so the third period raises its step sizes by the 0.001 speed increase
            // instead of advancing. Level 1's values stay unchanged.
            Assert.Equal(1400, game.m_newEnemyInterval);
            Assert.Equal(0.005f + 0.001f, game.m_lgModParList[2].stepSizeSlow, 5);
            Assert.Equal(0.015f + 0.001f, game.m_lgModParList[2].stepSizeFast, 5);
            Assert.Equal(0.004f, game.m_lgModParList[1].stepSizeSlow);
        }

        [Fact]
        public void Full_screen_key_toggles_once_per_press_however_long_it_is_held()
        {
            Game1 game = Play.Start();
            // Two updates with F held toggle only once, from full screen to windowed. The next
            // press toggles back only after an update without the key.
            Play.UpdateHolding(game, Keys.F, 16);
            Play.UpdateHolding(game, Keys.F, 16);
            Assert.False(game.Graphics.IsFullScreen);
            Play.Update(game, 16);
            Play.UpdateHolding(game, Keys.F, 16);
            Assert.True(game.Graphics.IsFullScreen);
        }

        [Fact]
        public void Hud_shows_points_near_the_top_right_while_playing()
        {
            Game1 game = Play.Start();
            Play.LeaveMenu(game);
            Color[,] screen = Play.Render(game);
            // The points text sits near x 1152, y 81 on the 1280×1024 screen.
            Assert.True(Play.Shows(screen, (int)(1280 * 0.9f), (int)(1024 * 0.08f), 60, IsWhite));
            Assert.Equal(Play.ColorOf(game, "dystopia.4.3"), screen[10, 10]);
        }

        [Fact]
        public void Sound_cues_play_from_the_xact_banks()
        {
            Game1 game = Play.Start();
            foreach (string name in new[] { "user_fire", "user_destroy" })
            {
                Cue cue = game.MSoundBank.GetCue(name);
                cue.Play();
                Assert.True(cue.IsPlaying, name);
            }
        }
    }
}
