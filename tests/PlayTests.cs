/*
 * Plays game mechanics through a started Game1 and its managers. It covers player clamping, bullet
 * firing and reuse, enemy spawning, wandering, shooting and death, bonus items, and the collisions
 * that end a game and save the high score. Most steps call a manager's UpdateValue or the
 * collision manager directly instead of the game's frame update. That way each effect can be
 * checked right after the call that causes it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using BelvaLia;
using Xunit;

namespace bullets.Tests
{
    public class PlayTests
    {
        /// <summary>
        /// Turns the Dynob's 0..1 position into pixels on the 1280×1024 screen, draws only that
        /// Dynob and reads the pixel there. That pixel is the middle of any sprite centred on its
        /// position.
        /// </summary>
        private static Color ShownAt(Game1 game, Dynob dynob)
        {
            Vector2 at = Play.Position(dynob) * new Vector2(1280, 1024);
            return Play.Render(game, () => dynob.Draw(game.Graphics))[(int)at.X, (int)at.Y];
        }

        [Fact]
        public void Player_is_held_within_the_screen()
        {
            Game1 game = Play.Start();
            Vector2Property position = (Vector2Property)game.Player.PlayerDynob.GetPropertyByName("position");

            position.Value = new Vector2(1.5f, -0.5f);
            game.Player.UpdateValue(Play.Ms(16));
            // Each axis is clamped to 0.03..0.97, so 1.5 becomes 0.97 and -0.5 becomes 0.03.
            Assert.Equal(new Vector2(0.97f, 0.03f), position.Value);

            position.Value = new Vector2(-1.0f, 2.0f);
            game.Player.UpdateValue(Play.Ms(16));
            Assert.Equal(new Vector2(0.03f, 0.97f), position.Value);
        }

        [Fact]
        public void Player_fires_up_and_a_dead_bullet_is_reused()
        {
            Game1 game = Play.Start();
            Vector2 start = Play.Position(game.Player.PlayerDynob);
            // Direction (0, -1) at speed 0.001 per ms, so after 100 ms Y has dropped by 0.1.
            game.m_bulletManager.CreateBullet(start, new Vector2(0, -1), Owner.USER, 0.001f);
            Dynob bullet = game.m_bulletManager.m_playerBullets.Single();
            Assert.Equal(start, Play.Position(bullet));

            game.m_bulletManager.UpdateValue(Play.Ms(100));
            Assert.Equal(start.Y - 0.1f, Play.Position(bullet).Y, 4);

            bullet.Dead = true;
            // The dead bullet leaves the active list at the next manager update.
            game.m_bulletManager.UpdateValue(Play.Ms(16));
            Assert.Empty(game.m_bulletManager.m_playerBullets);

            // The next bullet reuses the same object, alive again and moved to the new start.
            game.m_bulletManager.CreateBullet(start, new Vector2(0, -1), Owner.USER, 0.001f);
            Assert.Same(bullet, game.m_bulletManager.m_playerBullets.Single());
            Assert.False(bullet.Dead);
            Assert.Equal(start, Play.Position(bullet));
        }

        [Fact]
        public void Enemy_spawns_at_a_top_column_and_wanders_within_the_screen()
        {
            Game1 game = Play.Start();
            Dynob enemy = game.enemyManager.m_activeEnemies.Single();
            game.enemyManager.UpdateValue(Play.Ms(16));
            Vector2 start = Play.Position(enemy);
            // The spawn column is near 0.05, 0.5 or 0.95 across, on the 0.05 row, to within 0.01.
            Assert.Contains(new[] { 0.05f, 0.5f, 0.95f }, x => Math.Abs(x - start.X) < 0.01f);
            Assert.Equal(0.05f, start.Y, 0.01f);

            // 500 updates of 16 ms stay inside the screen and end somewhere other than the start.
            for (int i = 0; i < 500; i++)
            {
                game.enemyManager.UpdateValue(Play.Ms(16));
                Vector2 at = Play.Position(enemy);
                Assert.InRange(at.X, 0.0f, 1.0f);
                Assert.InRange(at.Y, 0.0f, 1.0f);
            }
            Assert.NotEqual(start, Play.Position(enemy));
        }

        [Fact]
        public void Enemy_fires_down_every_shoot_interval()
        {
            Game1 game = Play.Start();
            Dynob enemy = game.enemyManager.m_activeEnemies.Single();
            ShootModule shooter = (ShootModule)enemy.GetModuleByName("shootModule");

            // 350 ms does not reach the shoot interval and 700 ms does. The interval is therefore
            // above 350 and at most 700.
            game.enemyManager.UpdateValue(Play.Ms(350));
            Assert.False(shooter.Shoot);
            game.enemyManager.UpdateValue(Play.Ms(350));
            Assert.True(shooter.Shoot);

            // The bullet manager picks up the raised flag, clears it and spawns one enemy bullet
            // below the enemy, since Y grows downward on screen.
            game.m_bulletManager.UpdateValue(Play.Ms(16));
            Assert.False(shooter.Shoot);
            Dynob bullet = game.m_bulletManager.m_enemyBullets.Single();
            Assert.Equal(Play.Position(enemy).X, Play.Position(bullet).X);
            Assert.True(Play.Position(bullet).Y > Play.Position(enemy).Y);
        }

        [Fact]
        public void Hit_enemy_scores_explodes_leaves_a_bonus_and_comes_back_from_the_pool()
        {
            Game1 game = Play.Start();
            Dynob enemy = game.enemyManager.m_activeEnemies.Single();
            Module ship = enemy.GetModuleByName("shipSprite");
            Module explosion = enemy.GetModuleByName("dieAnimation");
            Modifier movement = enemy.GetModifierByName("shipMovement");
            game.enemyManager.UpdateValue(Play.Ms(16));

            game.m_currentMultiplier = 3;
            // A player bullet 0.02 off on each axis counts as a hit. With multiplier 3 the hit
            // scores 30, and the bullet is marked dead.
            game.m_bulletManager.CreateBullet(Play.Position(enemy) + new Vector2(0.02f, 0.02f), new Vector2(0, -1), Owner.USER, 0.001f);
            game.m_collisionManager.CheckCollision();
            Assert.Equal(30, game.m_currentPoints);
            Assert.True(game.m_bulletManager.m_playerBullets.Single().Dead);

            // Only the next enemy update acts on the hit. The ship sprite and movement stop, and
            // the explosion starts on its first frame.
            game.enemyManager.UpdateValue(Play.Ms(16));
            Vector2 hitAt = Play.Position(enemy);
            Assert.False(ship.Active);
            Assert.True(explosion.Active);
            Assert.False(movement.Active);
            Assert.Equal(Play.ColorOf(game, "explosion-1"), ShownAt(game, enemy));

            // 16 plus 250 ms is 266 ms, which is two 100 ms steps. So explosion-3 shows while the
            // enemy stays where it was hit.
            game.enemyManager.UpdateValue(Play.Ms(250));
            Assert.Equal(Play.ColorOf(game, "explosion-3"), ShownAt(game, enemy));
            Assert.Equal(hitAt, Play.Position(enemy));
            Assert.False(enemy.Dead);
            // Another 100 ms runs past the last frame, and only then is the enemy dead.
            game.enemyManager.UpdateValue(Play.Ms(100));
            Assert.True(enemy.Dead);

            // Removing the dead enemy leaves one bonus item at the hit position.
            game.enemyManager.UpdateValue(Play.Ms(16));
            Assert.Empty(game.enemyManager.m_activeEnemies);
            Assert.Equal(hitAt, Play.Position(BonusItemManager.Instance.m_activeBonusItems.Single()));

            // The pooled enemy comes back with its hit flag, modules and movement reset and the
            // ship texture showing.
            game.enemyManager.CreateEnemy();
            Assert.Same(enemy, game.enemyManager.m_activeEnemies.Single());
            Assert.False(enemy.Dead);
            Assert.False(((BoolProperty)enemy.GetPropertyByName("hit")).Value);
            Assert.True(ship.Active);
            Assert.False(explosion.Active);
            Assert.True(movement.Active);
            Assert.Equal(Play.ColorOf(game, "enemy_yellow_64"), ShownAt(game, enemy));

            ((BoolProperty)enemy.GetPropertyByName("hit")).Value = true;
            // Setting "hit" by hand is enough to start the explosion again on the next update.
            game.enemyManager.UpdateValue(Play.Ms(16));
            Assert.Equal(Play.ColorOf(game, "explosion-1"), ShownAt(game, enemy));
        }

        [Fact]
        public void Bonus_item_spins_raises_the_multiplier_and_vanishes_after_3000_ms()
        {
            Game1 game = Play.Start();
            BonusItemManager bonus = BonusItemManager.Instance;
            // After 100 ms spriteRotation reads 1.0, a turn of 0.01 per ms.
            bonus.CreateBonusItem(Play.Position(game.Player.PlayerDynob) + new Vector2(0.05f, -0.05f));
            Dynob item = bonus.m_activeBonusItems.Single();
            bonus.UpdateValue(Play.Ms(100));
            Assert.Equal(1.0f, ((FloatProperty)item.GetPropertyByName("spriteRotation")).Value, 4);

            // The item lies 0.05 off the player on each axis, close enough to be collected. The
            // multiplier becomes 2, and the item leaves at the next update.
            game.m_collisionManager.CheckCollision();
            Assert.Equal(2, game.m_currentMultiplier);
            bonus.UpdateValue(Play.Ms(16));
            Assert.Empty(bonus.m_activeBonusItems);

            // Left alone, a reused item lives its full 3000 ms each time.
            for (int life = 0; life < 2; life++)
            {
                // The same item is reused on both passes. 2916 ms of updates keep it and 3016 ms
                // remove it, so its lifetime restarts with each reuse.
                bonus.CreateBonusItem(new Vector2(0.1f, 0.1f));
                Assert.Same(item, bonus.m_activeBonusItems.Single());
                bonus.UpdateValue(Play.Ms(2900));
                bonus.UpdateValue(Play.Ms(16));
                Assert.Single(bonus.m_activeBonusItems);
                bonus.UpdateValue(Play.Ms(100));
                bonus.UpdateValue(Play.Ms(16));
                Assert.Empty(bonus.m_activeBonusItems);
            }
            // No collision check runs in the loop, so the multiplier is still 2.
            Assert.Equal(2, game.m_currentMultiplier);
        }

        [Fact]
        public void Enemy_bullet_or_enemy_on_the_player_ends_the_game_and_sets_the_high_score()
        {
            Game1 game = Play.Start();
            Vector2 player = Play.Position(game.Player.PlayerDynob);
            game.m_bulletManager.CreateBullet(player + new Vector2(0.02f, 0.0f), new Vector2(0, 1), Owner.ENEMY, 0.0007f);
            // An enemy bullet 0.02 to the side of the player is not a hit, but at 0.01 it is.
            game.m_collisionManager.CheckCollision();
            Assert.False(game.GameOver);

            ((Vector2Property)game.m_bulletManager.m_enemyBullets.Single().GetPropertyByName("position")).Value = player + new Vector2(0.01f, 0.0f);
            game.m_collisionManager.CheckCollision();
            Assert.True(game.GameOver);

            game.GameOver = false;
            game.m_bulletManager.m_enemyBullets.Clear();
            ((Vector2Property)game.enemyManager.m_activeEnemies.Single().GetPropertyByName("position")).Value = player + new Vector2(0.0f, -0.025f);
            // An enemy 0.025 above the player also ends the game.
            game.m_collisionManager.CheckCollision();
            Assert.True(game.GameOver);

            game.m_currentPoints = 50;
            Play.LeaveMenu(game);
            Play.Render(game);
            // Restarting stores the 50 points as the high score, read back from the private
            // saveGame field. It also clears game over and zeroes the points.
            Play.Restart(game);
            Assert.Equal(50, Play.Field<SaveGame>(game, "saveGame").HiScore);
            Assert.False(game.GameOver);
            Assert.Equal(0, game.m_currentPoints);
        }
    }
}
