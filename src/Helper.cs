/*
 * Static maths helpers for converting between degrees, radians and unit direction vectors, and for
 * comparing floats within a tolerance.
 */
using Microsoft.Xna.Framework;
using System;

namespace PELVENOR
{
    public static class Helper
    {
        #region Functions
        /// <summary>
        /// Gives the unit vector for an angle: 0 gives (1, 0) and π/2 gives about (0, 1), which
        /// points down the screen because Y grows downward.
        /// </summary>
        public static Vector2 RadianToVector2(float radian)
        {
            return new Vector2((float)Math.Cos(radian), (float)Math.Sin(radian));
        }

        public static Vector2 DegreeToVector2(float degree)
        {
            return RadianToVector2(DegreeToRadian(degree));
        }

        public static float DegreeToRadian(float degree)
        {
            // For example, 180 degrees gives π and 90 gives π/2.
            return (degree * MathHelper.Pi) / 180;
        }

        public static float RadianToDegree(float radian)
        {
            return (radian * 180) / MathHelper.Pi;
        }

        /// <summary>
        /// The comparison is strict, so 1.0 and 1.005 match under the default tolerance of 0.01,
        /// while values exactly that far apart may not.
        /// </summary>
        public static bool IsSimilar(float value1, float value2, float difference = 0.01f)
        {
            if (Math.Abs(value1 - value2) < difference)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
