/*
 * Holds a two-dimensional size as two floats, prints it as rounded integers joined by x, and swaps
 * the two values when an image turns a quarter turn.
 */
using System;
using System.Drawing;

namespace MilaVia.Types
{
    public class MMImageRes
    {
        public float x;
        public float y;

        public override string ToString()
        {
            // Convert.ToInt32 rounds halves to the nearest even integer, so x 1920.5 and y 1080.4
            // print as 1920x1080.
            return Convert.ToInt32(x).ToString() + "x" + Convert.ToInt32(y).ToString();
        }

        public MMImageRes(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Swaps every time it is called, so two calls restore the original order; 1920x1080
        /// becomes 1080x1920.
        /// </summary>
        public void RotateRight()
        {
            float swapValue = x;
            x = y;
            y = swapValue;
        }

        public void RotateRight(RotateFlipType rotationType)
        {
            // Only the quarter turns, flipped or not, swap the sides; any other value leaves them
            // unchanged.
            if (
                (rotationType == RotateFlipType.Rotate90FlipNone) ||
                (rotationType == RotateFlipType.Rotate270FlipNone) ||
                (rotationType == RotateFlipType.Rotate90FlipX) ||
                (rotationType == RotateFlipType.Rotate90FlipY))
            {
                float swapValue = x;
                x = y;
                y = swapValue;
            }
        }
    }
}
