/*
 * An axis-aligned rectangle with float values and Y growing downward, since Bottom is Y plus
 * Height, used for overlap tests.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
#endregion

namespace Badass
{
    /// <summary>
    /// Rectangle with float coordinates and size.
    /// </summary>
    class FloatRectangle
    {
        public float Height; 
        public float Width;
        public float X;
        public float Y;

        public FloatRectangle(float x, float y, float width, float height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public float Bottom
        {
            get
            {
                return Y + Height;
            }
        }

        public float Left
        {
            get
            {
                return X;
            }
        }

        public float Right
        {
            get
            {
                return X + Width;
            }
        }

        public float Top
        {
            get
            {
                return Y;
            }
        }

        /// <summary>
        /// Overlap test with inclusive edges, so rectangles that only touch count as intersecting.
        /// It first checks whether an x-edge and a y-edge of value lie inside this rectangle. The
        /// counters are not reset before the second pass, so a cross shape still counts. For this =
        /// (0,0,10,10) and value = (4,-5,2,20), the first pass scores right=2 and top=0. Then
        /// this.Top=0 lies within -5..15, so top becomes 1 and the method returns true.
        /// </summary>
        public bool Intersects(FloatRectangle value)
        {
            int right = 0, top = 0;
            if (value.Right >= Left && value.Right <= Right)
                right++;
            if (value.Left >= Left && value.Left <= Right)
                right++;
            if (value.Top >= Top && value.Top <= Bottom)
                top++;
            if (value.Bottom >= Top && value.Bottom <= Bottom)
                top++;

            if ((right >= 1) && (top >= 1))
                return true;
            else
            {
                // Reached when value's own edges found no overlap, for example when value =
                // (-5,-5,20,20) encloses this; here this.Right=10 lies within -5..15.
                if (Right >= value.Left && Right <= value.Right)
                    right++;
                if (Left >= value.Left && Left <= value.Right)
                    right++;
                if (Top >= value.Top && Top <= value.Bottom)
                    top++;
                if (Bottom >= value.Top && Bottom <= value.Bottom)
                    top++;
                if ((right >= 1) && (top >= 1))
                    return true;
                else
                    return false;
            }

        }

    }

}
