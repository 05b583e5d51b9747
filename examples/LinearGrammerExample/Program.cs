/*
 * Prints 500 steps of a LinearGrammerModifier set up with the default LGModPar values. Each line
 * shows the step index and the value.
 */
using System;
using BelvaLia;

namespace LinearGrammerExample
{
    /// <summary>
    /// The example of LinearGrammerModifier's doc comment, with the default parameters.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            LGModPar parameters = new LGModPar();
            parameters.InitDefault();

            LinearGrammerModifier m = new LinearGrammerModifier();
            m.SetRandomParameter(parameters);
            for (int i = 0; i < 500; i++)
            {
                m.Update();
                Console.WriteLine("time: " + i + " value: " + m.GetValue());
            }
        }
    }
}
