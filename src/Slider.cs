/*
 * Holds one labelled value with its range and draws it as text, a horizontal track and a small
 * knob placed by the value. The track and knob start 130 px right of m_Dimensions.X, leaving room
 * for the label. Nothing here changes m_Value; SliderManager adjusts it.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Crazy_Particles
{
    class Slider
    {
        public Rectangle m_Dimensions;
        public float m_Value;
        public float m_Min;
        public float m_Max;
        public string m_String;
        
        public Slider(Rectangle Dimensions, float min, float max, float value, string Text)
        {
            m_Dimensions = Dimensions;
            m_Min = min;
            m_Max = max;
            m_Value = value;
            m_String = Text;
        }
        
        public void Draw(SpriteBatch spriteBatch, Texture2D Blank, SpriteFont Font, Color col, bool addBuyMe)
        {
            
            
            spriteBatch.DrawString(Font, m_String, new Vector2(m_Dimensions.X, m_Dimensions.Y-5), Color.Black, 0,Vector2.Zero, 1f,SpriteEffects.None, .9f);

            if(addBuyMe)
                spriteBatch.DrawString(Font, "<--- Buy full version to unlock", new Vector2(m_Dimensions.X + 250, m_Dimensions.Y), Color.Black, 0, Vector2.Zero, 1f, SpriteEffects.None, .9f);


            int size = 5;

            Rectangle LineSegment = new Rectangle(m_Dimensions.X+130, m_Dimensions.Y, m_Dimensions.Width, m_Dimensions.Height);
            // Centres a 5 px high track in the slider's box; integer division makes the offset
            // Height/2 - 2.
            LineSegment.Y = LineSegment.Y + (LineSegment.Height / 2 - size / 2);
            LineSegment.Height = size;

            spriteBatch.Draw(Blank, LineSegment, null, Color.Black, 0, Vector2.Zero, SpriteEffects.None, .9f);


            Rectangle RecFloater = new Rectangle(m_Dimensions.X +130, m_Dimensions.Y, m_Dimensions.Width, m_Dimensions.Height);
            RecFloater.Width = size;
            RecFloater.Height = RecFloater.Height - 4;
            RecFloater.Y = RecFloater.Y + 2;
            // The knob's left edge starts half its width before the track start, so a value of 0,
            // or -m_Max when the minimum is negative, puts it on the start.
            RecFloater.X = (m_Dimensions.X + 130 - size/2);

            if (m_Min < 0)
            {
                float tempVal = m_Value;
                tempVal += m_Max;
                // A negative minimum is treated as the range -m_Max to m_Max: the value is shifted
                // up by m_Max and divided by twice m_Max. Example: width 200, range -1 to 1, value
                // 0 gives (1 × 197) / 2, truncated to 98 px along the track.
                RecFloater.X = RecFloater.X + (int)((tempVal * (m_Dimensions.Width - size+2)) / (m_Max * 2));
            }
            else
            {
                // Otherwise the position is the value over m_Max measured from 0, so value m_Max
                // puts the knob Width - 3 px along.
                RecFloater.X = RecFloater.X + (int)((m_Value * (m_Dimensions.Width - size+2)) / m_Max);
            }
            
            spriteBatch.Draw(Blank, RecFloater, null, Color.Black, 0, Vector2.Zero, SpriteEffects.None, .9f);
        }
    }
}
