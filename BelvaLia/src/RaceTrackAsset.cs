/*
 * Serializable data record for a race track: its name, duration, arrays of points and tangents,
 * and three double arrays named after colour keys.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;


namespace BelvaLia
{
    [Serializable()]
    public class RaceTrackAsset
    {
        public string trackName;

        public double duration;
        public Vector3[] trackPoints;
        public Vector3[] trackTangents;

        public double[] blueKey;
        public double[] redKey;
        public double[] greenKey;
    }
}
