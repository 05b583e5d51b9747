/*
 * Runs one round of hit tests on each call: player bullets against enemies, enemy bullets and
 * enemies against the player, and bonus items against the player. It only sets flags and counters
 * (Dead, hit, GameOver, points, multiplier). Removal and effects happen later in the managers'
 * UpdateValue methods.
 */
using Microsoft.Xna.Framework;
using System;
using System.Linq;
using BelvaLia;

namespace bullets
{
    public class CollisionManager
    {
        private Game1 m_game;

        public CollisionManager(Game1 game)
        {
            m_game = game;
        }

        public void CheckCollision() 
        {
            Vector2 bulletPosition = new Vector2();
            Vector2 enemyPosition = new Vector2();
            Vector2 bonusItemPosition = new Vector2();

            // test bullets from the player with enemies
            for (int i = 0; i < m_game.m_bulletManager.m_playerBullets.Count; i++)
            {
                bulletPosition = ((Vector2Property)m_game.m_bulletManager.m_playerBullets[i].GetPropertyByName("position")).Value;
                for (int j = 0; j < m_game.enemyManager.m_activeEnemies.Count; j++)
                {
                    enemyPosition = ((Vector2Property)m_game.enemyManager.m_activeEnemies[j].GetPropertyByName("position")).Value;
                    // After a hit the bullet is marked dead, but the inner loop keeps going. A
                    // bullet that overlaps two enemies in the same call therefore hits and scores
                    // for both.
                    if (TestHit(bulletPosition, enemyPosition, 0.03f))
                    {
                        m_game.m_bulletManager.m_playerBullets[i].Dead = true;
                        BoolProperty hit = (BoolProperty)m_game.enemyManager.m_activeEnemies[j].GetPropertyByName("hit");
                        hit.Value = true;

                        // The score grows by multiplier times enemy points; with a multiplier of 2
                        // and 50 enemy points, a hit adds 100.
                        m_game.m_currentPoints += m_game.m_currentMultiplier * m_game.m_enemyPoints;
                    }
                }
            }

            Vector2 playerPosition = ((Vector2Property)m_game.Player.PlayerDynob.GetPropertyByName("position")).Value;

            // test bullets from the enemy with the player
            for (int i = 0; i < m_game.m_bulletManager.m_enemyBullets.Count; i++)
            {
                bulletPosition = ((Vector2Property)m_game.m_bulletManager.m_enemyBullets[i].GetPropertyByName("position")).Value;
                // Enemy bullets use a smaller box (0.015) than enemy bodies (0.03) or bonus items
                // (0.06).
                if (TestHit(bulletPosition, playerPosition, 0.015f))
                {
                    m_game.GameOver = true;
                }
            }

            // test enemy with player
            for (int i = 0; i < m_game.enemyManager.m_activeEnemies.Count; i++)
            {
                enemyPosition = ((Vector2Property)m_game.enemyManager.m_activeEnemies[i].GetPropertyByName("position")).Value;
                if (TestHit(enemyPosition, playerPosition, 0.03f))
                {
                    m_game.GameOver = true;
                }
            }

            // test bonus item
            for (int i = 0; i < BonusItemManager.Instance.m_activeBonusItems.Count; i++)
            {
                bonusItemPosition = ((Vector2Property)BonusItemManager.Instance.m_activeBonusItems[i].GetPropertyByName("position")).Value;
                if (TestHit(bonusItemPosition, playerPosition, 0.06f))
                { 
                    // Each bonus item touched raises the multiplier by one. The item is marked
                    // dead so that BonusItemManager recycles it.
                    m_game.m_currentMultiplier++;

                    BonusItemManager.Instance.m_activeBonusItems[i].Dead = true;
                }
            }
        }

        /// <summary>
        /// Axis-aligned box test with strict bounds: the x distance and the y distance must both be
        /// below hitbox. With points (0.50, 0.50) and (0.52, 0.51), a hitbox of 0.03 gives a hit. A
        /// hitbox of 0.015 does not, because the x distance of 0.02 is too large.
        /// </summary>
        private bool TestHit(Vector2 one, Vector2 two, float hitbox)
        {
            if (Math.Abs(one.X - two.X) < hitbox && Math.Abs(one.Y - two.Y) < hitbox)
            {
                return true;
            }
            return false;
        }
    }
}
