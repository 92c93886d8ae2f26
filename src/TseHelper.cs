/*
 * Static helpers for loading numbered textures and for turning direction vectors into angles or
 * randomly spread directions and angles. Angles are in radians and spreads in degrees. The angle
 * helpers share one quadrant scheme: each picks a branch from the signs of X and Y, takes
 * Math.Atan(y / x) and adds a quadrant offset. They treat the zero vector as angle 0 or as the
 * zero direction.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;

namespace Crazy_Particles
{
    class TseHelper
    {
        /// <summary>
        /// Loads a Series of Textures
        /// </summary>
        /// <param name="Base">The "Prefix" before the incrementer..ie.. Missiles1;  Missiles2;   Missiles...  Would be
        /// "Missiles".. all files must share a format where they are "Base#", where # is the increment
        /// </param>
        /// <param name="Start">Were the numbering begins..has to be based on file names</param>
        /// <param name="Count">The number at which loading stops; that number itself is not loaded</param>
        /// <param name="Content">The contentmanager of the calling function</param>
        /// <returns>A list of the loaded textures</returns>
        public static List<Texture2D> LoadSeriesOfTextures(string Base, int Start, int Count, ContentManager Content)
        {
            List<Texture2D> ret = new List<Texture2D>();
            // Example: Base "Missiles", Start 1, Count 4 loads Missiles1, Missiles2 and Missiles3;
            // a Start at or above Count returns an empty list.
            for (int i = Start; i < Count; i++)
            {
                string current = Base + i.ToString();
                ret.Add(Content.Load<Texture2D>(current));
            }
            return ret;
        }
        /// <summary>
        /// The cosine and sine of the returned angle match the normalised vector, but the range
        /// depends on the quadrant and runs from −π/2 up to 5π/2. Examples: (0,−1) gives −π/2,
        /// (−1,−1) gives 5π/4, and (1,1) gives π/4 + 2π.
        /// </summary>
        public static float VectorToFloatRotation(Vector2 Direction)
        {
            float x = Direction.X;
            float y = Direction.Y;

            //Nan Veloties are stupid
            if (x == 0 && y == 0)
            {
                return 0;
            }
            double RotationAngle = 0;
                // When x is 0, y / x is ±infinity and Math.Atan returns ±π/2, so vertical vectors
                // need no special case.
                if (x >= 0 && y <= 0)
                {
                    RotationAngle = Math.Atan(y / x);
                }
                else if (x < 0 && y < 0)
                {
                    // Simplifies to Atan(y / x) + π.
                    RotationAngle = -(Math.PI / 2.0f - Math.Atan(y / x)) + Math.PI / 2.0f + Math.PI;
                }
                else if (x < 0 && y >= 0)
                {
                    RotationAngle = Math.Atan(y / x) + Math.PI;
                }
                else if (x >= 0 && y > 0)
                {
                    // Simplifies to Atan(y / x) + 2π.
                    RotationAngle = -(Math.PI / 2.0f - Math.Atan(y / x)) + Math.PI + Math.PI / 2.0f + Math.PI;
                }
                else
                {
                    // Only a NaN component lands here, and returns 0.
                    return (float)RotationAngle;
                }


            return (float)RotationAngle;
        }
        public static Vector2 FloatRotationToDirection(float RotationAngle)
        {

            return Vector2.Zero;
        }
        /// <summary>
        /// Returns a unit vector whose angle differs from Direction's by a random amount in [0,
        /// DegreeSpread) degrees; an offset of 0 returns the normalised Direction. Example:
        /// Direction (1,0) with an offset of 90 gives (0,1).
        /// </summary>
        public static Vector2 RandomDirectionSpread(Vector2 Direction, float DegreeSpread)
        {
            Random rand = new Random();




            double RandGen = (rand.NextDouble()) * DegreeSpread;



            Vector2 ret = new Vector2(0, 0);

            float x = Direction.X;
            float y = Direction.Y;

                if (x >= 0 && y <= 0 && !(x == 0 && y == 0))
                {
                    double RotationAngle = Math.Atan(y / x);

                    double FinalAngle = RotationAngle + MathHelper.ToRadians((float)RandGen);

                    ret.X = (float)Math.Cos(((float)FinalAngle));
                    ret.Y = (float)Math.Sin(((float)FinalAngle));


                }
                else if (x < 0 && y < 0)
                {
                    // The shifted sine and cosine below reduce to (cos F, −sin F), which at an
                    // offset of 0 is the normalised Direction.
                    double RotationAngle = (Math.PI / 2.0f - Math.Atan(y / x)) + Math.PI / 2.0f;

                    double FinalAngle = RotationAngle + MathHelper.ToRadians((float)RandGen);

                    ret.X = -(float)Math.Sin((float)FinalAngle - Math.PI / 2f);
                    ret.Y = -(float)Math.Cos((float)FinalAngle - Math.PI / 2f);

                }
                else if (x < 0 && y >= 0)
                {
                    double RotationAngle = Math.Atan(y / x) + Math.PI;

                    double FinalAngle = RotationAngle + MathHelper.ToRadians((float)RandGen);

                    // These shifts reduce to (cos F, sin F).
                    ret.X = -(float)Math.Cos((float)FinalAngle - Math.PI);
                    ret.Y = -(float)Math.Sin((float)FinalAngle - Math.PI);

                }
                else if (x >= 0 && y > 0)
                {
                    double RotationAngle = (Math.PI / 2.0f - Math.Atan(y / x)) + Math.PI + Math.PI / 2.0f;

                    double FinalAngle = RotationAngle + MathHelper.ToRadians((float)RandGen);

                    // Reduces to (cos F, −sin F), with F equal to 2π − Atan(y / x) plus the
                    // offset.
                    ret.X = (float)Math.Sin((float)FinalAngle - Math.PI * 1.5);

                    ret.Y = (float)Math.Cos((float)FinalAngle - (Math.PI + Math.PI / 2f));
                }
                else
                {
                    // The zero vector returns (0,0).
                    return ret;
                }

            return ret;
        }
        /// <summary>
        /// Uses the same quadrant formulas as VectorToFloatRotation, so the result is that angle
        /// plus a whole number of degrees converted to radians. DegreeSpread must not be negative,
        /// because Random.Next throws when its lower bound exceeds the upper.
        /// </summary>
        public static float RandomRotationSpread(Vector2 Direction, float DegreeSpread)
        {
            Random rand = new Random();




            // Random.Next excludes its upper bound and the casts truncate, so a spread of 30 gives
            // -15 to 14 degrees and any spread below 2 gives 0.
            double RandGen = (rand.Next((int)-(DegreeSpread / 2), (int)(DegreeSpread / 2)));



            float x = Direction.X;
            float y = Direction.Y;

            float FinalAngle = 0;

                if (x >= 0 && y <= 0 && !(x == 0 && y == 0))
                {
                    double RotationAngle = Math.Atan(y / x);

                    FinalAngle = (float)(RotationAngle + MathHelper.ToRadians((float)RandGen));

                }
                else if (x < 0 && y < 0)
                {
                    double RotationAngle = -(Math.PI / 2.0f - Math.Atan(y / x)) + Math.PI / 2.0f + Math.PI;

                    FinalAngle = (float)(RotationAngle + MathHelper.ToRadians((float)RandGen));

                }
                else if (x < 0 && y >= 0)
                {
                    double RotationAngle = Math.Atan(y / x) + Math.PI;

                    FinalAngle = (float)(RotationAngle + MathHelper.ToRadians((float)RandGen));

                }
                else if (x >= 0 && y > 0)
                {
                    double RotationAngle = -(Math.PI / 2.0f - Math.Atan(y / x)) + Math.PI + Math.PI / 2.0f + Math.PI;

                    FinalAngle = (float)(RotationAngle + MathHelper.ToRadians((float)RandGen));

                }
                else
                {
                    // The zero vector returns an angle of 0.
                    return FinalAngle;
                }

            return FinalAngle;
        }
    }
}
