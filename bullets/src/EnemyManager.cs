/*
 * Spawns, updates and recycles enemy ships. CreateEnemy takes a ship from the stack or builds one.
 * In both cases it applies the current level's movement parameters, clears the hit state, restores
 * the ship sprite, registers the ship's ShootModule with the bullet manager and places the ship at
 * one of three top positions. A hit sets the ship's hit flag, and the hit trigger then swaps in
 * the explosion animation and stops movement. When that animation finishes, the ship is marked
 * dead. UpdateValue then drops a bonus item where the ship died, unregisters its shooting and
 * pushes it back onto the stack.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using BelvaLia;

namespace bullets
{
    public class EnemyManager
    {
        /// <summary>
        /// Ships retired by UpdateValue and reused by CreateEnemy.
        /// </summary>
        private Stack<Dynob> m_enemyStack;
        public List<Dynob> m_activeEnemies;
        private List<Dynob> m_deadList;
        private Random m_random = new Random();

        private Game1 m_game;

        public EnemyManager(Game1 game)
        {
            m_game = game;
            m_enemyStack = new Stack<Dynob>();
            m_activeEnemies = new List<Dynob>();
            m_deadList = new List<Dynob>();
        }

        public void CreateEnemy()
        {
            Dynob enemy;
            if (m_enemyStack.Count > 0)
            {
                enemy = m_enemyStack.Pop();
                enemy.Reset();
            }
            else
            {
                enemy = new Dynob();

                SpriteModule enemyModule = new SpriteModule();
                enemyModule.Name = "shipSprite";
                enemy.AddModule(enemyModule);

                // Explosion animation, inactive until the hit trigger switches to it; it is
                // constructed with false, unlike the bullet animation.
                SpriteAnimationModule dieingModule = new SpriteAnimationModule(false);
                dieingModule.Active = false;
                dieingModule.Name = "dieAnimation";
                enemy.AddModule(dieingModule);

                ShootModule shootModule = new ShootModule();
                enemy.AddModule(shootModule);

                Vector2Property position = new Vector2Property();
                position.Name = "position";
                position.Value = new Vector2(0.5f, 0.5f);
                enemy.AddProperty(position);

                FloatProperty shootInterval = new FloatProperty();
                shootInterval.Name = "shootInterval";
                shootInterval.Value = 700.0f;
                enemy.AddProperty(shootInterval);

                RandomMovement randomMovement = new RandomMovement();
                randomMovement.Name = "shipMovement";
                enemy.AddModifier(randomMovement);

                BoolProperty hit = new BoolProperty();
                hit.Name = "hit";
                enemy.AddProperty(hit);

                // Fires while hit is true. It swaps the ship sprite for the explosion and disables
                // random movement, so the ship stops where it was hit.
                BoolCondition hitCondition = new BoolCondition(hit);

                SwitchModuleAction switchModule = new SwitchModuleAction(enemyModule, dieingModule);

                Trigger hitTrigger = new Trigger();
                hitTrigger.Name = "hit";
                hitTrigger.SetCondition(hitCondition);
                hitTrigger.AddAction(switchModule);

                DisableModifierAction disableRandomMovement = new DisableModifierAction(randomMovement);
                hitTrigger.AddAction(disableRandomMovement);

                SetPropertyAction remove = new SetPropertyAction(enemy.GetPropertyByName("dead"), true);
                // The ship is marked dead only when the explosion animation finishes, not at the
                // moment of the hit.
                dieingModule.FinishAction = remove;

                enemy.AddTrigger(hitTrigger);

                enemy.Initialize();

                enemyModule.InitVisualization(m_game.Graphics);
                enemyModule.LoadTexture("enemy_yellow_64", m_game.Content);

                dieingModule.InitVisualization(m_game.Graphics);
                dieingModule.AddTexture("explosion-1", m_game.Content);
                dieingModule.AddTexture("explosion-2", m_game.Content);
                dieingModule.AddTexture("explosion-3", m_game.Content);
                dieingModule.TargetSize = new Vector2(80.0f, 80.0f);
            }

            // Everything from here runs for new and reused ships alike. It undoes what the hit
            // trigger changed: level parameters are applied again and movement is re-enabled.
            LGModPar level = m_game.m_lgModParList[m_game.m_currentLevel];
            RandomMovement movement = (RandomMovement)enemy.GetModifierByName("shipMovement");
            movement.SetRandomParameter(level);
            movement.Active = true;

            enemy.OnStart();

            BoolProperty hitReset = (BoolProperty)enemy.GetPropertyByName("hit");
            // Clearing hit stops the trigger from firing again at once on a reused ship.
            hitReset.Value = false;

            ShootModule enemyShootModule = (ShootModule)enemy.GetModuleByName("shootModule");
            // Registered on every spawn and removed in UpdateValue when the ship dies, so only
            // ships in the active list are polled for shots.
            m_game.m_bulletManager.m_shootModules.Add(enemyShootModule);

            // Restores the visible sprite, since a reused ship ended its last life on the
            // explosion animation.
            enemy.GetModuleByName("shipSprite").Active = true;
            enemy.GetModuleByName("dieAnimation").Active = false;

            // rand lies in [0, 1023/1024], and each third picks the left, middle or right spot
            // along the top. For example, Next returning 400 gives 0.390625, which selects the
            // middle spot (0.5, 0.05).
            float rand = m_random.Next(1024) / 1024.0f;
            Vector2 startPosition = new Vector2();
            if (rand < 0.333f)
            {
                startPosition = new Vector2(0.05f, 0.05f);
            }
            else if (rand < 0.666f)
            {
                startPosition = new Vector2(0.5f, 0.05f);
            }
            else
            {
                startPosition = new Vector2(0.95f, 0.05f);
            }
            // The start point goes into the movement's X and Y values rather than into the
            // position property.
            movement.XValue.CurrentValue = startPosition.X;
            movement.YValue.CurrentValue = startPosition.Y;

            // add to active enemies
            m_activeEnemies.Add(enemy);
        }

        public void Draw(GraphicsDeviceManager graphics)
        {
            foreach (Dynob enemy in m_activeEnemies)
            {
                enemy.Draw(graphics);
            }
        }

        public void UpdateValue(GameTime t)
        {
            foreach (Dynob enemy in m_activeEnemies)
            {
                if (enemy.Dead == true)
                {
                    m_deadList.Add(enemy);
                    // Each dead ship drops one bonus item at its last position before it is
                    // removed.
                    BonusItemManager.Instance.CreateBonusItem(((Vector2Property)enemy.GetPropertyByName("position")).Value);
                }
            }

            // Removal is done after the scan because changing m_activeEnemies inside the first
            // loop would throw.
            foreach (Dynob dead in m_deadList)
            {
                m_activeEnemies.Remove(dead);

                // remove shoot module from list
                ShootModule shootModule = (ShootModule)dead.GetModuleByName("shootModule");
                m_game.m_bulletManager.m_shootModules.Remove(shootModule);

                // push onto stack
                dead.Dead = false;
                m_enemyStack.Push(dead);

                // The destroy cue plays once for each ship removed.
                m_game.MSoundBank.PlayCue("user_destroy");
            }
            m_deadList.Clear();

            // update rest
            foreach (Dynob enemy in m_activeEnemies)
            {
                // Ships removed above are not updated in this call.
                enemy.UpdateValue(t);
            }
        }
    }
}
