using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using BelvaLia;
using bullets;
using Xunit;

// MonoGame's graphics calls must all come from one thread, so the tests run one at a time on one.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]

namespace bullets.Tests
{
    /// <summary>
    /// Starts a real Game1 as Program does and reaches what its key checks and the frame loop
    /// would call.
    /// </summary>
    internal static class Play
    {
        /// <summary>
        /// Games are neither disposed, since that closes MonoGame's OpenAL device for the whole
        /// process, nor let go, since a finalized one would tear its window down off this thread.
        /// </summary>
        private static readonly List<Game1> started = new List<Game1>();

        public static Game1 Start(params string[] args)
        {
            Game1 game = new Game1(args);
            started.Add(game);
            game.RunOneFrame();
            return game;
        }

        public static GameTime Ms(double milliseconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>What S or pad A does on the start screen.</summary>
        public static void LeaveMenu(Game1 game)
        {
            typeof(Game1).GetField("m_menuState", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, false);
        }

        /// <summary>What Back or pad X does after a game over, before the start screen shows.</summary>
        public static void Restart(Game1 game)
        {
            Call(game, "Initialize");
        }

        public static void Update(Game1 game, double milliseconds)
        {
            Call(game, "Update", Ms(milliseconds));
        }

        /// <summary>One Update with the key held, as MonoGame's keyboard state shows it.</summary>
        public static void UpdateHolding(Game1 game, Keys key, double milliseconds)
        {
            List<Keys> held = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            held.Add(key);
            try { Update(game, milliseconds); }
            finally { held.Remove(key); }
        }

        public static T Field<T>(Game1 game, string name)
        {
            return (T)typeof(Game1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        }

        public static Vector2 Position(Dynob dynob)
        {
            return ((Vector2Property)dynob.GetPropertyByName("position")).Value;
        }

        /// <summary>The flat colour of a placeholder texture.</summary>
        public static Color ColorOf(Game1 game, string texture)
        {
            Texture2D loaded = game.Content.Load<Texture2D>(texture);
            Color[] pixels = new Color[loaded.Width * loaded.Height];
            loaded.GetData(pixels);
            return pixels[0];
        }

        /// <summary>Draws one frame of the game into a picture of the back buffer's size.</summary>
        public static Color[,] Render(Game1 game)
        {
            return Render(game, () => Call(game, "Draw", Ms(16)));
        }

        public static Color[,] Render(Game1 game, Action draw)
        {
            GraphicsDevice device = game.GraphicsDevice;
            int width = device.PresentationParameters.BackBufferWidth;
            int height = device.PresentationParameters.BackBufferHeight;
            using (RenderTarget2D target = new RenderTarget2D(device, width, height))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                draw();
                device.SetRenderTarget(null);

                Color[] pixels = new Color[width * height];
                target.GetData(pixels);
                Color[,] picture = new Color[width, height];
                for (int i = 0; i < pixels.Length; i++)
                    picture[i % width, i / width] = pixels[i];
                return picture;
            }
        }

        /// <summary>Whether any pixel within radius of (x, y) matches.</summary>
        public static bool Shows(Color[,] picture, int x, int y, int radius, Predicate<Color> match)
        {
            for (int i = Math.Max(0, x - radius); i < Math.Min(picture.GetLength(0), x + radius); i++)
                for (int j = Math.Max(0, y - radius); j < Math.Min(picture.GetLength(1), y + radius); j++)
                    if (match(picture[i, j]))
                        return true;
            return false;
        }

        private static void Call(Game1 game, string method, params object[] args)
        {
            typeof(Game1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, args);
        }
    }
}
