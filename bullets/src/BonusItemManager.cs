/*
 * Keeps a pool of bonus item objects. CreateBonusItem takes an item from a stack of retired items,
 * or builds a new one, and adds it to the active list. UpdateValue advances the active items and
 * moves any whose dead flag is set back onto the stack, and Draw renders only the active list. The
 * manager is one shared instance, and Initialze must run before the other methods because the
 * stack and lists are null until then. An item dies when its own timer trigger fires or when the
 * collision code sets Dead.
 */
using System.Collections.Generic;
using BelvaLia;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace bullets
{
    public class BonusItemManager
    {
        /// <summary>
        /// Retired items waiting for reuse; only UpdateValue pushes onto it and only
        /// CreateBonusItem pops from it.
        /// </summary>
        private Stack<Dynob> m_bonusItemStack;
        /// <summary>
        /// Items that are drawn and updated each frame; the collision code reads this list
        /// directly.
        /// </summary>
        public List<Dynob> m_activeBonusItems;
        public List<Dynob> m_enemyBonusItems;
        /// <summary>
        /// Scratch list for items found dead during one update; it is emptied at the end of every
        /// UpdateValue.
        /// </summary>
        private List<Dynob> m_deadList;

        private Game1 m_game;

        private BonusItemManager()
        {
        }

        /// <summary>
        /// Built when the class is first used; Initialze still has to be called on it before use.
        /// </summary>
        private static readonly BonusItemManager instance = new BonusItemManager();

        public static BonusItemManager Instance
        {
            get 
            {
                return instance;
            }
        }

        public void Initialze(Game1 game)
        {
            m_game = game;
            m_bonusItemStack = new Stack<Dynob>();
            m_activeBonusItems = new List<Dynob>();
            m_deadList = new List<Dynob>();
        }

        public void CreateBonusItem(Vector2 position)
        {
            Dynob item;
            if (m_bonusItemStack.Count > 0)
            {
                // A recycled item keeps the sprite, properties and trigger built for it the first
                // time, so only Reset and a new position are applied.
                item = m_bonusItemStack.Pop();
                item.Reset();
                ((Vector2Property)item.GetPropertyByName("position")).Value = position;
            }
            else
            {
                item = new Dynob();

                SpriteModule itemSprite = new SpriteModule();

                itemSprite.Name = "bonusItemSprite";
                itemSprite.TargetSize = new Vector2(40.0f, 40.0f);
                item.AddModule(itemSprite);

                Vector2Property bonusItemPosition = new Vector2Property();
                bonusItemPosition.Name = "position";
                bonusItemPosition.Value = position;
                item.AddProperty(bonusItemPosition);

                FloatProperty bonusItemSpriteRotation = new FloatProperty();
                bonusItemSpriteRotation.Name = "spriteRotation";
                bonusItemSpriteRotation.Value = 0.0f;
                item.AddProperty(bonusItemSpriteRotation);

                FloatProperty bonusItemSpeed = new FloatProperty();
                bonusItemSpeed.Name = "speed";
                bonusItemSpeed.Value = 0.01f;
                item.AddProperty(bonusItemSpeed);

                FloatModifier spriteRotationModifier = new FloatModifier("spriteRotation");
                item.AddModifier(spriteRotationModifier);

                // Unnamed value used only as the threshold of the timer condition below.
                FloatProperty lifetimeValue = new FloatProperty();
                lifetimeValue.Value = 3000.0f;

                // Once the item's lifetime goes above 3000, the trigger sets its dead flag. The
                // lifetime and dead properties are looked up on the item and are not added in this
                // method.
                GreaterCondition timeOver = new GreaterCondition(item.GetPropertyByName("lifetime"), lifetimeValue);
                SetPropertyAction killBonus = new SetPropertyAction(item.GetPropertyByName("dead"), true);
                Trigger timerTrigger = new Trigger();
                timerTrigger.Name = "timeOver";
                timerTrigger.SetCondition(timeOver);
                timerTrigger.AddAction(killBonus);
                item.AddTrigger(timerTrigger);

                item.Initialize();

                itemSprite.InitVisualization(m_game.Graphics);
                itemSprite.LoadTexture("12px-blue-arrow", m_game.Content);
            }

            m_activeBonusItems.Add(item);
        }

        public void Draw(GraphicsDeviceManager graphics)
        {
            foreach (Dynob bonusItem in m_activeBonusItems)
            {
                bonusItem.Draw(graphics);
            }
        }

        public void UpdateValue(GameTime t)
        {
            foreach (Dynob bonusItem in m_activeBonusItems)
            {
                if (bonusItem.Dead == true)
                {
                    // kill bonus item
                    m_deadList.Add(bonusItem);
                }
                else
                {
                    bonusItem.UpdateValue(t);
                }
            }

            // Removal happens in a second pass because changing m_activeBonusItems inside the
            // first foreach would throw. Dead is cleared before the push so the item is not
            // collected again when it is reused.
            foreach (Dynob bonusItem in m_deadList)
            {
                m_activeBonusItems.Remove(bonusItem);
                bonusItem.Dead = false;
                m_bonusItemStack.Push(bonusItem);
            }

            m_deadList.Clear();
        }
    }
}
