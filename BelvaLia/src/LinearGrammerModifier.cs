using System;
using System.Xml;
using System.Globalization;

namespace BelvaLia
{
    /// <summary>
    /// Speed states of the random walk in LinearGrammerModifier; each uses its own step size.
    /// </summary>
    public enum SpeedState { slow, normal, fast };

    /// <summary>
    /// This structure defines the parameters for a linear-movement-grammer.
    /// </summary>
    public struct LGModPar
    {
        /// <summary>
        /// Step size when in state slow.
        /// </summary>
        public float stepSizeSlow;
        /// <summary>
        /// Step size when in state normal.
        /// </summary>
        public float stepSizeNormal;
        /// <summary>
        /// Step size when in state fast.
        /// </summary>
        public float stepSizeFast;

        /// <summary>
        /// Transition probability slow to slow.
        /// </summary>
        public float slow2slow;
        /// <summary>
        /// Transition probability slow to normal.
        /// </summary>
        public float slow2normal;
        /// <summary>
        /// Transition probability slow to turning.
        /// </summary>
        public float slow2turn;

        /// <summary>
        /// Transition probability normal to slow.
        /// </summary>
        public float normal2slow;
        /// <summary>
        /// Transition probability normal to normal.
        /// </summary>
        public float normal2normal;
        /// <summary>
        /// Transition probability normal to fast.
        /// </summary>
        public float normal2fast;

        /// <summary>
        /// Transition probability fast to normal.
        /// </summary>
        public float fast2normal;
        /// <summary>
        /// Transition probability fast to fast.
        /// </summary>
        public float fast2fast;

        /// <summary>
        /// Probabilities out of each state sum to 1: slow 0.2+0.6+0.2, normal 0.2+0.7+0.1, fast
        /// 0.2+0.8.
        /// </summary>
        public void InitDefault()
        {
            stepSizeSlow   = 0.003f;
            stepSizeNormal = 0.006f;
            stepSizeFast   = 0.009f;

            slow2slow   = 0.2f;
            slow2normal = 0.6f;
            slow2turn   = 0.2f;

            normal2slow   = 0.2f;
            normal2normal = 0.7f;
            normal2fast   = 0.1f;

            fast2normal = 0.2f;
            fast2fast   = 0.8f;
        }

        public void SetupFromXml(XmlNode node)
        {
            // Invariant culture so "0.5" parses the same on any machine locale.
            NumberFormatInfo provider = CultureInfo.InvariantCulture.NumberFormat;

            XmlAttributeCollection attributes = node.Attributes;
            // Only attributes present are changed; others keep their current values, so call
            // InitDefault first for a full set. Unknown names are ignored and malformed numbers
            // throw.
            foreach (XmlAttribute attr in attributes)
            {
                switch (attr.Name)
                {
                    case "stepSizeSlow" :
                        stepSizeSlow = float.Parse( attr.Value, provider );
                        break;
                    case "stepSizeNormal":
                        stepSizeNormal = float.Parse(attr.Value, provider);
                        break;
                    case "stepSizeFast":
                        stepSizeFast = float.Parse(attr.Value, provider);
                        break;
                    case "slow2slow":
                        slow2slow = float.Parse(attr.Value, provider);
                        break;
                    case "slow2normal":
                        slow2normal = float.Parse(attr.Value, provider);
                        break;
                    case "slow2turn":
                        slow2turn = float.Parse(attr.Value, provider);
                        break;

                    case "normal2slow":
                        normal2slow = float.Parse(attr.Value, provider);
                        break;
                    case "normal2normal":
                        normal2normal = float.Parse(attr.Value, provider);
                        break;
                    case "normal2fast":
                        normal2fast = float.Parse(attr.Value, provider);
                        break;

                    case "fast2normal":
                        fast2normal = float.Parse(attr.Value, provider);
                        break;
                    case "fast2fast":
                        fast2fast   = float.Parse(attr.Value, provider);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// This class allows to generate smooth movements between zero and one or vice versa, for example:
    /// LinearGrammerModifier m = new LinearGrammerModifier();
    /// m.SetRandomParameter(parameters);
    /// for(int i = 0; i < 500; i++)
    /// {
    ///     m.Update();
    ///     Console.WriteLine("time: " + i + " value: " + m.GetValue());
    /// }
    /// </summary>
    public class LinearGrammerModifier
    {

        /// <summary>
        /// Static Random is shared by all instances and is not thread-safe.
        /// </summary>
        private static Random m_randomGenerator = new Random();
        private LGModPar par = new LGModPar();

        private float currentValue = 0.5f;
        private SpeedState speedState;
        private float direction = 1.0f;

        /// <summary>
        /// Current modifier value, between zero and one, starting at 0.5
        /// </summary>
        public float CurrentValue
        {
            get { return currentValue; }
            set { currentValue = value; }
        }

        /// <summary>
        /// Current state the modifier is located in.
        /// </summary>
        public SpeedState SpeedState
        {
            get { return speedState; }
            set { speedState = value; }
        }

        /// <summary>
        /// Meaning in 1D graph: -1 for downwards, 1 for upwards
        /// </summary>
        public float Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>
        /// Sets the given modifier parameters and resets value, state and direction.
        /// </summary>
        public void SetRandomParameter(LGModPar lgModPar)
        {
            par = lgModPar;
            currentValue = 0.5f;
            speedState = SpeedState.slow;
            direction = 1.0f;
        }


        public float GetValue()
        {
            return currentValue;
        }

        /// <summary>
        /// Updates the state according to probabilities. Uses slow, normal and fast parameter values.
        /// </summary>
        public void Update()
        {
            // p lies in [0, 1) in steps of 1/1024, compared against cumulative thresholds below.
            float p = m_randomGenerator.Next(1024) / 1024.0f;

            switch (speedState)
            {
                case SpeedState.slow:
                    currentValue += direction * par.stepSizeSlow;
                    // Slow: p below slow2slow stays slow; up to slow2slow+slow2normal goes normal;
                    // above that the direction flips. With defaults: <0.2 stay, <0.8 normal, else
                    // turn.
                    if (p >= par.slow2slow)
                    {
                        if (p < (par.slow2slow + par.slow2normal))
                        {
                            speedState = SpeedState.normal;
                        }
                        else
                            direction *= -1; // turns of the whole graph
                    }
                    break;

                case SpeedState.normal:
                    currentValue += direction * par.stepSizeNormal;

                    // With defaults: p<0.2 slow, p>=0.9 fast, otherwise stay normal; normal2fast
                    // is never read.
                    if (p < par.normal2slow)
                    {
                        speedState = SpeedState.slow;
                    }
                    else if (p >= (par.normal2slow + par.normal2normal))
                    {
                        speedState = SpeedState.fast;
                    }
                    break;

                case SpeedState.fast:
                    currentValue += direction * par.stepSizeFast;

                        // Only fast2normal is read; fast stays fast otherwise, so fast2fast has no
                        // effect.
                        if (p < par.fast2normal)
                        {
                            speedState = SpeedState.normal;
                        }
                    break;
            }

            // Clamps to [0, 1] and bounces, so the value never leaves that range after an update;
            // e.g. 0.998 plus 0.006 becomes 1.0 and then heads down.
            if (currentValue < 0.0f)
            {
                currentValue = 0.0f;
                direction *= -1;
            }

            if (currentValue > 1.0f)
            {
                currentValue = 1.0f;
                direction *= -1; // turns of the whole graph
            }
        }
    }
}
