using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    /// <summary>
    /// A dynamic object: named properties, the modules and modifiers that work on them, and
    /// triggers that act when a condition holds. Every Dynob has a BoolProperty "dead" and a
    /// FloatProperty "lifetime" (milliseconds of updates since the last Reset).
    /// </summary>
    public class Dynob
    {
        private List<Property> properties = new List<Property>();
        private List<Module> modules = new List<Module>();
        private List<Modifier> modifiers = new List<Modifier>();
        private List<Trigger> triggers = new List<Trigger>();

        private BoolProperty dead;
        private FloatProperty lifetime;

        public Dynob()
        {
            dead = new BoolProperty();
            dead.Name = "dead";
            AddProperty(dead);

            lifetime = new FloatProperty();
            lifetime.Name = "lifetime";
            AddProperty(lifetime);
        }

        public Boolean Dead
        {
            get { return dead.Value; }
            set { dead.Value = value; }
        }

        public void AddProperty(Property property)
        {
            properties.Add(property);
        }

        public void AddModule(Module module)
        {
            module.Register(this);
            modules.Add(module);
        }

        public void AddModifier(Modifier modifier)
        {
            modifier.Register(this);
            modifiers.Add(modifier);
        }

        public void AddTrigger(Trigger trigger)
        {
            triggers.Add(trigger);
        }

        /// <summary>
        /// Returns the first property of that name, or null.
        /// </summary>
        public Property GetPropertyByName(String name)
        {
            return properties.Find(p => p.Name == name);
        }

        public Module GetModuleByName(String name)
        {
            return modules.Find(m => m.Name == name);
        }

        public Modifier GetModifierByName(String name)
        {
            return modifiers.Find(m => m.Name == name);
        }

        /// <summary>
        /// Lets modifiers and modules look up their properties, so all properties must be added
        /// first.
        /// </summary>
        public void Initialize()
        {
            foreach (Modifier modifier in modifiers)
                modifier.Initialize();
            foreach (Module module in modules)
                module.Initialize();
        }

        public void OnStart()
        {
            foreach (Module module in modules)
                module.OnStart();
        }

        public void Reset()
        {
            lifetime.Value = 0.0f;
            foreach (Module module in modules)
                module.Reset();
            foreach (Modifier modifier in modifiers)
                modifier.Reset();
        }

        /// <summary>
        /// Updates the active modifiers, then the active modules, then runs the actions of every
        /// trigger whose condition holds.
        /// </summary>
        public void UpdateValue(GameTime time)
        {
            lifetime.Value += (float)time.ElapsedGameTime.TotalMilliseconds;

            foreach (Modifier modifier in modifiers)
            {
                if (modifier.Active)
                    modifier.Update(time);
            }

            foreach (Module module in modules)
            {
                if (module.Active)
                    module.Update(time);
            }

            foreach (Trigger trigger in triggers)
                trigger.Check();
        }

        /// <summary>
        /// Draws the active sprite modules in the order they were added.
        /// </summary>
        public void Draw(GraphicsDeviceManager graphics)
        {
            foreach (Module module in modules)
            {
                SpriteModule sprite = module as SpriteModule;
                if (sprite != null && sprite.Active)
                    sprite.Draw(graphics);
            }
        }
    }
}
