/*
 * Keeps an ordered list of sliders with one selected index. It moves the selection up and down,
 * nudges the selected slider's value and draws the whole panel. A slider's position in the list
 * matters: in trial mode, as reported by Guide.IsTrialMode, indices 3 and 4 are skipped by
 * selection, cannot be changed, and are drawn covered with a purchase note. Each index also has
 * its own step scale in ModifySelection, so the order in which sliders are added decides how they
 * respond.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    class SliderManager
    {
        List<Slider> Sliders;
        Texture2D Blank;
        SpriteFont m_Spritefont;
        /// <summary>
        /// SelectUp and SelectDown leave it within 0 to Count-1, or at 0 for an empty list;
        /// ModifySelection clamps its own copy as well.
        /// </summary>
        public int m_Selected;
        
       

        public SliderManager(ContentManager Content)
        {
            Blank = Content.Load<Texture2D>("Blank");
            Sliders = new List<Slider>();
            m_Spritefont = Content.Load<SpriteFont>("PropFont");
        }

        public void Add(Slider slider)
        {
            Sliders.Add(slider);
        }

        public void SelectUp()
        {
            // In trial mode, moving up from 5 lands on 4, then 3, then 2, so the locked pair is
            // stepped over; the order of the tests matters because the first feeds the second.
            m_Selected--;

            if (Guide.IsTrialMode)
            {
                if (m_Selected == 4)
                    m_Selected = m_Selected - 1;
                if (m_Selected == 3)
                    m_Selected = m_Selected - 1;
            }


            // Clamping comes last; with an empty list the upper clamp can give -1 and the lower
            // one then raises it to 0.
            if (m_Selected >= Sliders.Count)
                m_Selected = Sliders.Count - 1;
            if (m_Selected < 0)
                m_Selected = 0;


           
        }

        public void SelectDown()
        {
            // Mirror of SelectUp: from 2 the selection passes 3 and 4 and lands on 5. In trial
            // mode a selection that reaches 7 is sent back to 6.
            m_Selected++;

            if(Guide.IsTrialMode)
            {
                if (m_Selected == 3)
                    m_Selected = m_Selected + 1;
                if (m_Selected == 4)
                    m_Selected = m_Selected + 1;
                if (m_Selected == 7)
                    m_Selected = 6;
            }

            if (m_Selected >= Sliders.Count)
                m_Selected = Sliders.Count - 1;
            if (m_Selected < 0)
                m_Selected = 0;

          
        }

        /// <summary>
        /// Needs at least one slider, because the clamped index is still used to read Sliders.
        /// Example: a change of 1 on index 4 outside trial mode adds 0.05, on index 5 or 6 it adds
        /// 0.03, and in trial mode indices 3 and 4 add 0.
        /// </summary>
        public void ModifySelection(float change)
        {
            int selected = m_Selected;
            if (selected >= Sliders.Count)
                selected = Sliders.Count - 1;
            if (selected < 0)
                selected = 0;

            
            // Indices 0 to 2 keep the full change, and indices above 6 are left unscaled.
            if (selected == 0)
            {
                change = change * 1f;
            }
            if (selected == 1)
            {
                change = change * 1f;
            }
            if (selected == 2)
            {
                change = change * 1f;
            }
            if(selected == 3)
            {
                if (!Guide.IsTrialMode)
                {
                    change = change * .7f;
                }
                else
                {
                    change = 0;
                }
            }
            if (selected == 4)
            {
                if (!Guide.IsTrialMode)
                {
                    change = change * .05f;
                }
                else
                {
                    change = 0;
                }
            }
            if(selected == 5)
            {
                change = change * .03f;
            }
            if(selected == 6)
            {
                change = change * .03f;
            }
            
            
            // The result is clamped to the slider's own range, so repeated changes stop at m_Min
            // or m_Max.
            Sliders[selected].m_Value += change;
            if (Sliders[selected].m_Value < Sliders[selected].m_Min)
                Sliders[selected].m_Value = Sliders[selected].m_Min;
            if (Sliders[selected].m_Value > Sliders[selected].m_Max)
                Sliders[selected].m_Value = Sliders[selected].m_Max;
        }
        
        public void Draw(SpriteBatch spritebatch, Color col)
        {
            for (int i = 0; i < Sliders.Count-1; i++)   //1 all -1's as used to disable some controls by not drawing them
            {
                // Translucent white backing for the slider's box at depth .8, under the highlight
                // and trial cover drawn at .81.
                spritebatch.Draw(Blank, Sliders[i].m_Dimensions, null, new Color(255, 255, 255, 50), 0, Vector2.Zero, SpriteEffects.None, .8f);

                
                

                if (m_Selected == i)
                {
                    
                    
                    Rectangle rect = Sliders[i].m_Dimensions;
                   // Widened by 135 px so the highlight covers the track, which Slider draws from
                   // X+130, as well as the label area.
                   rect.Width = rect.Width + 135;
                   spritebatch.Draw(Blank, rect, null, new Color(255, 0, 0, 100), 0, Vector2.Zero, SpriteEffects.None, .81f);
                }

                if (Guide.IsTrialMode)
                {
                    if (i == 3 || i == 4)   //draw cover over controls that are not accessible
                    {
                        Rectangle rect = Sliders[i].m_Dimensions;
                        rect.Width = rect.Width + 135;
                        spritebatch.Draw(Blank, rect, null, new Color(0, 0, 0, 120), 0, Vector2.Zero, SpriteEffects.None, .81f);
                    }
                }

                Rectangle rect2 = Sliders[i].m_Dimensions;
                // Opaque white panel behind the track: it starts 5 px before the track's X+130
                // start and, being 10 px wider, ends 5 px after it.
                rect2.X = rect2.X + 125;
                rect2.Width = rect2.Width + 10;
                Color LCol;
                LCol= new Color(255,255,255);       

                spritebatch.Draw(Blank, rect2, null, LCol, 0, Vector2.Zero, SpriteEffects.None, .8f);

                // Only the trial-locked indices get the purchase note from Slider.Draw.
                bool addBuyMe = false;
                if (Guide.IsTrialMode)
                {
                    if(i==3 || i==4)
                        addBuyMe=true;
                }

                Sliders[i].Draw(spritebatch,Blank, m_Spritefont,col, addBuyMe);
            }
        }
    }
}
