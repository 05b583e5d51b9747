/*
 * Moves a Dynob's "position" with two LinearGrammerModifier instances, one for X and one for Y.
 * Each Update advances both walks and writes their pair as the new position. SetRandomParameter
 * gives both walks the same LGModPar. Initialize must run once the Dynob holds a Vector2Property
 * named "position".
 */
using Microsoft.Xna.Framework;

namespace BelvaLia
{
    /// <summary>
    /// Moves "position" by two random walks, one per axis, each within 0..1.
    /// </summary>
    public class RandomMovement : Modifier
    {
        private LinearGrammerModifier xValue = new LinearGrammerModifier();
        private LinearGrammerModifier yValue = new LinearGrammerModifier();
        private Vector2Property position;

        public LinearGrammerModifier XValue
        {
            get { return xValue; }
        }

        public LinearGrammerModifier YValue
        {
            get { return yValue; }
        }

        public void SetRandomParameter(LGModPar parameters)
        {
            xValue.SetRandomParameter(parameters);
            yValue.SetRandomParameter(parameters);
        }

        public override void Initialize()
        {
            base.Initialize();
            // The cast throws if "position" is of another type. A missing property leaves null,
            // and the first Update then throws.
            position = (Vector2Property)dynob.GetPropertyByName("position");
        }

        public override void Update(GameTime time)
        {
            xValue.Update();
            yValue.Update();
            // A new Vector2 replaces the value on each update, so the position is the walks'
            // current values, not an offset added to the old position.
            position.Value = new Vector2(xValue.GetValue(), yValue.GetValue());
        }
    }
}
