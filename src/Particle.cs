/*
 * Tracks one particle's position, per-update velocity and remaining life, and moves it each
 * Update, bouncing it back inside a margin of the screen. A bounce sets m_SwitchedDLastFrame, so
 * the next Update only moves the particle and lets it clear the margin before the walls are tested
 * again. Life is counted down elsewhere; this class only flags the particle as replaceable once
 * life goes negative.
 */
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
    public class Particle
    {
        public Vector2 m_Position;
        public Vector2 m_Direction;
        public float m_CurrentLife;
        public bool m_CanBeReplaced;

        public bool m_SwitchedDLastFrame;
      
        /// <summary>
        /// A blank particle starts replaceable, so it counts as a free slot rather than a live
        /// particle.
        /// </summary>
        public Particle()
        {
            m_SwitchedDLastFrame = false;

            m_Position = Vector2.Zero;
            m_Direction = Vector2.Zero;
            m_CurrentLife = 0;
            m_CanBeReplaced = true;
        }
        public Particle(Vector2 InitPosition, Vector2 Velocity, float life)
        {
            m_Position = InitPosition;
            m_Direction = Velocity;
            m_CurrentLife = life;
            m_CanBeReplaced = false;
        }

        public void Update(float ParticleSize, float ScreenWidth, float ScreenHeight, float SafeZoneCo, bool ISINMENU)
        {

            // In menus the bottom wall sits 180 px lower.
            float usedHeight = ScreenHeight;
            if (ISINMENU)
                usedHeight += 180;

            if (!m_SwitchedDLastFrame)
            {
                // The margin is a fraction of the screen on each side. Example: width 1280 and
                // SafeZoneCo 0.05 give 64, so X stays between 64 and 1216.
                float safeWidth = ScreenWidth * SafeZoneCo;
                float safeHeight = (usedHeight) * SafeZoneCo;

                // This check runs only on frames that test the walls, so a particle whose life
                // goes negative on the frame after a bounce is flagged one update later.
                if (m_CurrentLife < 0)
                {
                    m_CanBeReplaced = true;
                    return;
                }

                if (m_Position.X <= safeWidth)
                {
                    m_Position.X = safeWidth + 1;
                    // Reflected with damping: side and top hits keep a third of the speed and the
                    // bottom hit keeps half. The position is reset 1 px inside so the same wall is
                    // not hit again at once.
                    m_Direction.X = -m_Direction.X / 3f;
                    m_SwitchedDLastFrame = true;
                }
                if (m_Position.Y <= safeHeight)
                {
                    m_Position.Y = safeHeight + 1;
                    m_Direction.Y = -m_Direction.Y / 3f;
                    m_SwitchedDLastFrame = true;
                }
                if (m_Position.X >= ScreenWidth - safeWidth)
                {
                    m_Direction.X = -m_Direction.X / 3f;
                    m_Position.X = ScreenWidth - safeWidth - 1;
                    m_SwitchedDLastFrame = true;
                }
                if (m_Position.Y >= (usedHeight) - safeHeight)
                {
                    m_Direction.Y = -m_Direction.Y / 2f;
                    m_Position.Y = (usedHeight) - safeHeight - 1;
                    m_SwitchedDLastFrame = true;
                }

                

            }
            else
            {
                m_SwitchedDLastFrame = false;
            }
            
            // Runs on the skipped frame after a bounce too, but not after the death return above.
            m_Position += m_Direction;
        }

    }
}
