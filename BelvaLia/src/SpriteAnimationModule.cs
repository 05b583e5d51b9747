/*
 * Plays a list of textures as frames by setting the texture field inherited from SpriteModule, so
 * Draw shows whichever frame was last selected. AddTexture loads frames in order, and Update turns
 * elapsed time into frame steps. OnStart and Reset go back to the first frame with no time carried
 * over.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace BelvaLia
{
    /// <summary>
    /// A SpriteModule that steps through its frames, one every frameTime milliseconds. A looping
    /// animation wraps to its first frame; one that plays once calls Finish after its last frame.
    /// </summary>
    public class SpriteAnimationModule : SpriteModule
    {
        private const double frameTime = 100.0;

        private List<Texture2D> frames = new List<Texture2D>();
        private bool loop;
        private int currentFrame;
        private double frameElapsedTime;

        /// <summary>
        /// The parameterless constructor makes a looping animation.
        /// </summary>
        public SpriteAnimationModule() : this(true)
        {
        }

        public SpriteAnimationModule(bool loop)
        {
            this.loop = loop;
        }

        public void AddTexture(string textureName, ContentManager contentManager)
        {
            frames.Add(contentManager.Load<Texture2D>(textureName));
            // Selecting the first frame as soon as it is added gives Draw a texture before any
            // Update runs.
            if (frames.Count == 1)
                SelectTexture(0);
        }

        public void SelectTexture(int index)
        {
            currentFrame = index;
            // An index outside the loaded frames throws from the list indexer.
            texture = frames[index];
        }

        public override void Update(GameTime time)
        {
            // With no frames there is nothing to step to, so time is not counted either.
            if (frames.Count == 0)
                return;

            frameElapsedTime += time.ElapsedGameTime.TotalMilliseconds;
            // The loop lets one long update cross several frames. With three frames, 200 ms from
            // frame 1 steps to frame 2 and then wraps to 0. Active is checked again on each pass,
            // so stepping stops once the module is no longer active.
            while (Active && frameElapsedTime >= frameTime)
            {
                frameElapsedTime -= frameTime;
                if (currentFrame + 1 < frames.Count)
                    SelectTexture(currentFrame + 1);
                else if (loop)
                    SelectTexture(0);
                else
                    Finish();
            }
        }

        public override void OnStart()
        {
            Reset();
        }

        public override void Reset()
        {
            frameElapsedTime = 0.0;
            if (frames.Count > 0)
                SelectTexture(0);
        }
    }
}
