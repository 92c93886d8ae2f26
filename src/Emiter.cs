/*
 * Emits and simulates a capped set of particles that share one texture. Emit fires a fan of
 * particles from a position. Update ages them, pulls them back toward the emitter when asked to
 * hold, adds gravity, lets each Particle move and bounce, then drops the dead ones. Draw renders
 * each particle as a scaled sprite whose alpha follows its remaining life. m_Position is shared
 * state: Emit writes it, new particles start from it, and the hold pull aims at it.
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
    public class Emiter
    {
        /// <summary>
        /// Static, so one cap of 5000 applies to every emitter; the constructor's MaxParticleCount
        /// only sets the list's starting capacity.
        /// </summary>
        static int m_MAXPARTICLES = 5000;
        public List<Particle> m_Particles;
        public Vector2 m_Position;
        public Vector2 m_Direction;
        public Texture2D m_Texture;
        public Color m_Color;
        /// <summary>
        /// Subtracted from each particle's life every Update; with the default life of 1, a
        /// particle lasts about 100 updates.
        /// </summary>
        public float m_ParticleDecaySpeed;
        public float m_ParticleLife;
        public float m_ParticleSpeed;
        /// <summary>
        /// Spread in degrees for Emit: each particle is turned by a random amount in [0, m_Angle)
        /// to one side or the other, so 360 covers the full circle.
        /// </summary>
        public float m_Angle;
        public Random rand;
        public Vector2 m_Scale;
        public Vector2 m_Gravity;
        /// <summary>
        /// Multiplies m_Gravity each Update. The constructor does not set it, so it starts at 0 and
        /// gravity has no effect until the caller assigns it.
        /// </summary>
        public float m_GravityScaler;
        private Random random;

        public Emiter(Texture2D Texture, int MaxParticleCount, float speed)
        {
            m_Scale = new Vector2(2, 2);
            rand = new Random();
            m_Texture = Texture;
            m_ParticleDecaySpeed = .01f;
            m_ParticleLife = 1;
            m_ParticleSpeed = speed;
            m_Particles = new List<Particle>(MaxParticleCount);
            m_Gravity = new Vector2(.0001f, 1.0001f);
            m_Angle = 360;
            m_Color = Color.Red;
            random = new Random();

        }

        /// <summary>
        /// New particles start at the emitter's current m_Position, which is why Emit sets that
        /// field before adding.
        /// </summary>
        public void Add(Vector2 Direction)
        {
            Add(new Particle(m_Position, Direction, m_ParticleLife));
        }

        public void Add(Particle newP)
        {
            // Once the cap is reached, new particles are dropped rather than replacing old ones.
            if (m_Particles.Count >= m_MAXPARTICLES)
                return;


            m_Particles.Add(newP);
        }

        public void Emit()
        {
            Emit(m_Position, m_Direction);
        }

        /// <summary>
        /// Adds 22 particles, 11 per loop, since both loops run i from 0 to 10. Direction needs a
        /// non-zero length, because normalising a zero vector gives NaN components.
        /// </summary>
        public void Emit(Vector2 Position, Vector2 Direction)
        {
            m_Position = Position;
            m_Direction = Direction;

            for (int i = 0; i <= 10; i++)
            {
                double gen = random.NextDouble() * m_Angle;

                Vector2 un = Direction;
                un.Normalize();    //was created as a unit vector..but lets be safe
                // 2D rotation of the unit direction by gen degrees. Example: Direction (1,0) with
                // gen 90 gives (0,1) before scaling by m_ParticleSpeed.
                un = new Vector2((float)(Math.Cos(MathHelper.ToRadians((float)gen)) * un.X - Math.Sin(MathHelper.ToRadians((float)gen)) * un.Y),
                                 (float)(Math.Sin(MathHelper.ToRadians((float)gen)) * un.X + Math.Cos(MathHelper.ToRadians((float)gen)) * un.Y));
                un.Normalize();    //was created as a unit vector..but lets be safe
                Add(un * m_ParticleSpeed);
            }
            for (int i = 0; i <= 10; i++)
            {
                double gen = random.NextDouble() * m_Angle;

                Vector2 un = Direction;
                un.Normalize();    //was created as a unit vector..but lets be safe
                //-angle rotates it opposit direction          
                un = new Vector2((float)(Math.Cos(MathHelper.ToRadians((float)-gen)) * un.X - Math.Sin(MathHelper.ToRadians((float)-gen)) * un.Y),
                                 (float)(Math.Sin(MathHelper.ToRadians((float)-gen)) * un.X + Math.Cos(MathHelper.ToRadians((float)-gen)) * un.Y));
                un.Normalize();    //was created as a unit vector..but lets be safe
                // Every particle gets the same speed, m_ParticleSpeed; only its heading differs.
                Add(un * m_ParticleSpeed);
            }
        }

        public void Update(bool Hold, float ScreenWidth, float ScreenHeight, float SafeZoneCo, bool isMenu)
        {
            for (int i = 0; i < m_Particles.Count; i++)
            {
                // Life keeps falling even while held; Particle.Update marks the particle
                // replaceable once life drops below 0.
                m_Particles[i].m_CurrentLife -= m_ParticleDecaySpeed;
                if (Hold)
                {


                    Vector2 Target = new Vector2(m_Position.X, m_Position.Y);

                    Vector2 speed = new Vector2(m_ParticleSpeed, m_ParticleSpeed);


                    double dist = (Target.X - m_Particles[i].m_Position.X) *
                       (Target.X - m_Particles[i].m_Position.X) +
                       (Target.Y - m_Particles[i].m_Position.Y) *
                       (Target.Y - m_Particles[i].m_Position.Y);

                    // dist is the squared distance, and particles within 1 px are left alone.
                    // Otherwise a unit pull toward the target is added, then the direction is
                    // normalised and scaled by m_ParticleSpeed on both axes, so while held every
                    // particle turns toward the target and its speed resets to m_ParticleSpeed.
                    if (dist >= 1) // Don't want division by zero
                    {
                        m_Particles[i].m_Direction.X -= (float)((m_Particles[i].m_Position.X - Target.X) / Math.Sqrt(dist));
                        m_Particles[i].m_Direction.Y -= (float)((m_Particles[i].m_Position.Y - Target.Y) / Math.Sqrt(dist));
                        m_Particles[i].m_Direction.Normalize();

                        m_Particles[i].m_Direction *= speed;
                    }

                }

                // Gravity is added after the hold pull, so a held particle moves at
                // m_ParticleSpeed plus this frame's gravity.
                m_Particles[i].m_Direction.X += m_Gravity.X * m_GravityScaler;
                m_Particles[i].m_Direction.Y += m_Gravity.Y * m_GravityScaler;



                m_Particles[i].Update(m_Scale.X * m_Texture.Bounds.Width, ScreenWidth, ScreenHeight, SafeZoneCo, isMenu);

                if (m_Particles[i].m_CanBeReplaced)
                {
                    // Removing shifts later particles down one slot; i-- makes the loop revisit
                    // this index so none is skipped.
                    m_Particles.Remove(m_Particles[i]);
                    i--;
                    continue;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {


            // Half the scaled texture width is subtracted from both coordinates to centre the
            // sprite on the particle; the width stands in for the height too.
            float halfsize = m_Scale.X * m_Texture.Bounds.Width/ 2;

            
            for (int i = 0; i < m_Particles.Count; i++)
            {
                float R = m_Color.R;
                float G = m_Color.G;
                float B = m_Color.B;

                R = R / 255;
                G = G / 255;
                B = B / 255;

                // The colour is rebuilt for each particle as 0–1 floats with the remaining life as
                // alpha, e.g. life 0.5 gives alpha 0.5. Because m_Color is overwritten, its alpha
                // ends up as the last particle's life while its RGB stays the same.
                m_Color = new Color(R, G, B, m_Particles[i].m_CurrentLife);
                
                spriteBatch.Draw(m_Texture, new Vector2(m_Particles[i].m_Position.X-halfsize, m_Particles[i].m_Position.Y-halfsize), null, m_Color,0, Vector2.Zero, m_Scale, SpriteEffects.None, .2f);
            }
        }
    }
}
