/*
 * Counts update time against the Dynob's "shootInterval" and raises the Shoot flag each time that
 * interval is reached. GetPosition hands out "position" as the place a shot starts. Initialize
 * must run after both properties are added. OnStart and Reset zero the count and lower the flag.
 */
using System;
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    /// <summary>
    /// Raises Shoot each time its Dynob's "shootInterval" milliseconds have passed; whoever
    /// fires the shot clears it.
    /// </summary>
    public class ShootModule : Module
    {
        private Boolean shoot;
        private double elapsedTime;

        private FloatProperty shootInterval;
        private Vector2Property position;

        public ShootModule()
        {
            name = "shootModule";
        }

        public Boolean Shoot
        {
            get { return shoot; }
            set { shoot = value; }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Update reads this property, so a Dynob without "shootInterval" leaves null here and
            // the first Update throws.
            shootInterval = (FloatProperty)dynob.GetPropertyByName("shootInterval");
            position = (Vector2Property)dynob.GetPropertyByName("position");
        }

        public override void Update(GameTime time)
        {
            elapsedTime += time.ElapsedGameTime.TotalMilliseconds;
            if (elapsedTime >= shootInterval.Value)
            {
                // Subtracting keeps the overshoot. With an interval of 700, updates of 350 and 400
                // fire once and leave 50 toward the next shot. However long one update is, it
                // raises at most one shot.
                elapsedTime -= shootInterval.Value;
                shoot = true;
            }
        }

        public override void OnStart()
        {
            Reset();
        }

        public override void Reset()
        {
            elapsedTime = 0.0;
            shoot = false;
        }

        public Vector2 GetPosition()
        {
            return position.Value;
        }
    }
}
