/*
 * Pools bullet objects for both sides. CreateBullet reuses a retired bullet from the stack or
 * builds a new one. It then sets the bullet's position, direction, speed and a texture chosen by
 * owner, and puts it in the player or enemy list. UpdateValue first turns every raised ShootModule
 * flag into an enemy bullet, then updates each list and returns dead bullets to the shared stack.
 * Enemies register and unregister their ShootModule in m_shootModules, and CollisionManager reads
 * both bullet lists and marks bullets dead.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using BelvaLia;

namespace bullets
{
    public class BulletManager
    {
        /// <summary>
        /// One stack serves both owners; a bullet's owner is decided again each time it is taken
        /// out.
        /// </summary>
        private Stack<Dynob> m_bulletStack;
        public List<Dynob> m_playerBullets;
        public List<Dynob> m_enemyBullets;
        private List<Dynob> m_deadList;

        /// <summary>
        /// Filled and emptied by the enemy manager as enemies appear and die; polled on every
        /// update.
        /// </summary>
        public List<ShootModule> m_shootModules;

        private Game1 m_game;

        public BulletManager(Game1 game)
        {
            m_game = game;
            m_bulletStack = new Stack<Dynob>();
            m_playerBullets = new List<Dynob>();
            m_enemyBullets = new List<Dynob>();
            m_shootModules = new List<ShootModule>();
            m_deadList = new List<Dynob>();
        }

        public void CreateBullet(Vector2 position, Vector2 direction, Owner owner, float bulletSpeed)
        {
            Dynob bullet;
            if (m_bulletStack.Count > 0)
            {
                // Reuse skips Reset and only overwrites position, direction and speed. The texture
                // is reloaded because the bullet may have belonged to the other side before.
                bullet = m_bulletStack.Pop();
                ((Vector2Property)bullet.GetPropertyByName("position")).Value = position;
                ((Vector2Property)bullet.GetPropertyByName("direction")).Value = direction;
                ((FloatProperty)bullet.GetPropertyByName("speed")).Value = bulletSpeed;

                if (owner == Owner.ENEMY)
                {
                    ((SpriteModule)bullet.GetModuleByName("bulletSprite")).LoadTexture("12px-green-round", m_game.Content);
                }
                else
                {
                    ((SpriteModule)bullet.GetModuleByName("bulletSprite")).LoadTexture("12px-purple-round", m_game.Content);
                }
            }
            else
            {
                bullet = new Dynob();

                // Animated layer that cycles through three textures; it is added before the plain
                // bullet sprite.
                SpriteAnimationModule spriteModule = new SpriteAnimationModule();
                bullet.AddModule(spriteModule);

                SpriteModule bulletSprite = new SpriteModule();
                bulletSprite.Name = "bulletSprite";
                bullet.AddModule(bulletSprite);

                FloatProperty speed = new FloatProperty();
                speed.Value = bulletSpeed;
                speed.Name = "speed";
                bullet.AddProperty(speed);

                Vector2Property property = new Vector2Property();
                property.Name = "position";
                property.Value = position;
                bullet.AddProperty(property);

                property = new Vector2Property();
                property.Name = "direction";
                property.Value = direction;
                bullet.AddProperty(property);


                PhysicMovement physicMovement = new PhysicMovement();
                bullet.AddModifier(physicMovement);

                bullet.Initialize();

                bulletSprite.InitVisualization(m_game.Graphics);
                if (owner == Owner.ENEMY)
                {
                    bulletSprite.LoadTexture("12px-green-round", m_game.Content);
                }
                else
                {
                    bulletSprite.LoadTexture("12px-purple-round", m_game.Content);
                }

                spriteModule.InitVisualization(m_game.Graphics);
                spriteModule.AddTexture("40px-electric", m_game.Content);
                spriteModule.AddTexture("40px-electric-2", m_game.Content);
                spriteModule.AddTexture("40px-electric-3", m_game.Content);

                spriteModule.TargetSize = new Vector2(40.0f, 40.0f);
            }

            // Both the reuse path and the build path end here, so the owner alone decides which
            // list the bullet joins, and so which collision test it takes part in.
            if (owner == Owner.ENEMY)
            {
                m_enemyBullets.Add(bullet);
            }
            else
            {
                m_playerBullets.Add(bullet);
            }
        }

        public void Draw(GraphicsDeviceManager graphics)
        {
            // Player bullets are drawn first, then enemy bullets.
            foreach (Dynob b in m_playerBullets)
            {
                b.Draw(graphics);
            }
            foreach (Dynob b in m_enemyBullets)
            {
                b.Draw(graphics);
            }
        }

        public void UpdateValue(GameTime t)
        {
            // check if enemies want to shoot
            foreach (ShootModule shootModule in m_shootModules)
            {
                // The flag is cleared before firing, so each request produces one bullet. The
                // bullet starts at the module's position and moves toward larger y, where the
                // player sits at 0.97, with direction (0, 1) and speed 0.0007.
                if (shootModule.Shoot == true)
                {
                    shootModule.Shoot = false;
                    m_game.MSoundBank.PlayCue("user_fire");
                    // CreateBullet adds to m_enemyBullets, not to m_shootModules, so the list
                    // being iterated is not changed.
                    CreateBullet(shootModule.GetPosition(), new Vector2(0.0f, 1.0f), Owner.ENEMY, 0.0007f);
                }
            }

            foreach (Dynob bullet in m_playerBullets)
            {
                if (bullet.Dead == true)
                {
                    // A dead bullet skips its update and is only queued; the continue does the
                    // same job as the else in the enemy loop below.
                    m_deadList.Add(bullet);
                    continue;
                }
                bullet.UpdateValue(t);
            }

            // The dead list is shared by both passes and cleared between them, so each pass
            // removes only its own list's bullets. Dead is cleared before the push so a reused
            // bullet is not collected again on its next update.
            foreach (Dynob bullet in m_deadList)
            {
                m_playerBullets.Remove(bullet);
                bullet.Dead = false;
                m_bulletStack.Push(bullet);
            }
            m_deadList.Clear();


            foreach (Dynob bullet in m_enemyBullets)
            {
                if (bullet.Dead == true)
                {
                    m_deadList.Add(bullet);
                }
                else
                {
                    bullet.UpdateValue(t);
                }
            }

            foreach (Dynob bullet in m_deadList)
            {
                m_enemyBullets.Remove(bullet);
                bullet.Dead = false;
                m_bulletStack.Push(bullet);
            }
            m_deadList.Clear();

        }
    }
}
