/*
 * Checks single rules, mostly on objects reached through a started game: how the slider panel's
 * selection moves and stays in bounds, how each slider steps and clamps, how one Particle.Update
 * bounces off each safe edge, the 5000-particle cap, and TseHelper's rotation and direction
 * helpers.
 */
using System;
using Crazy_Particles;
using Microsoft.Xna.Framework;
using Xunit;
using static Driver;

public class RuleTests
{
    [Fact]
    public void SelectionStaysInBoundsAndTrialSkipsAngleAndSpeed()
    {
        using (Game1 game = Start())
        {
            // In trial the selection runs 0 to 6 and skips 3 and 4 in both directions; in full it
            // steps onto 3 and stops at 7.
            SliderManager panel = Get<SliderManager>(game, "m_SliderManager");
            panel.SelectUp();
            Assert.Equal(0, panel.m_Selected);
            panel.m_Selected = 6;
            panel.SelectDown();
            Assert.Equal(6, panel.m_Selected);
            panel.m_Selected = 5;
            panel.SelectUp();
            Assert.Equal(2, panel.m_Selected);
            FullVersion(() =>
            {
                panel.SelectDown();
                Assert.Equal(3, panel.m_Selected);
                panel.m_Selected = 7;
                panel.SelectDown();
                Assert.Equal(7, panel.m_Selected);
            });
        }
    }

    [Fact]
    public void SlidersMoveByOwnStepAndClampToTheirRange()
    {
        using (Game1 game = Start())
        {
            SliderManager panel = Get<SliderManager>(game, "m_SliderManager");
            Slider red = Get<Slider>(game, "R"), speed = Get<Slider>(game, "Speed"), gravity = Get<Slider>(game, "Gravity");
            // Red clamps at 255 and at 0; gravity bottoms out at -3 and moves 0.03 a unit, so +10
            // gives -2.7.
            panel.ModifySelection(1000);
            Assert.Equal(255, red.m_Value);
            panel.ModifySelection(-1000);
            Assert.Equal(0, red.m_Value);
            panel.m_Selected = 6;
            panel.ModifySelection(-1000);
            Assert.Equal(-3, gravity.m_Value);
            panel.ModifySelection(10);
            Assert.Equal(-2.7f, gravity.m_Value, 4);
            // Speed (4) ignores changes in trial; in full it moves 0.05 a unit, so +10 takes 5 to
            // 5.5.
            panel.m_Selected = 4;
            panel.ModifySelection(10);
            Assert.Equal(5, speed.m_Value);
            FullVersion(() => panel.ModifySelection(10));
            Assert.Equal(5.5f, speed.m_Value, 4);
            // Selection 9, beyond the 7 the panel can reach, leaves GravityDirection at 0.
            panel.m_Selected = 9;
            panel.ModifySelection(1);
            Assert.Equal(0, Get<Slider>(game, "GravityDirection").m_Value);
        }
    }

    static Particle Moved(float x, float y, float dx, float dy, bool menu = false)
    {
        Particle p = new Particle(new Vector2(x, y), new Vector2(dx, dy), 1);
        // With 1600 by 900 and 0.1, the safe edges are 160 and 1440 across and 90 and 810 down;
        // the asserted 161, 1439, 91 and 809 lie one pixel inside them.
        p.Update(8, 1600, 900, 0.1f, menu);
        return p;
    }

    [Fact]
    public void ParticleBouncesOffEachSafeEdge()
    {
        Particle left = Moved(150, 400, -6, 0);
        Assert.Equal(new Vector2(161 + 2, 400), left.m_Position);
        Particle top = Moved(500, 80, 0, -6);
        Assert.Equal(new Vector2(500, 91 + 2), top.m_Position);
        Particle right = Moved(1450, 400, 6, 0);
        Assert.Equal(new Vector2(1439 - 2, 400), right.m_Position);
        Particle floor = Moved(500, 820, 0, 6);
        Assert.Equal(new Vector2(500, 809 - 3), floor.m_Position);
        // With menu true the floor is 971; at 900 the particle is still above it and simply moves
        // 6.
        Assert.Equal(new Vector2(500, 971 - 3), Moved(500, 1000, 0, 6, true).m_Position);
        Assert.Equal(new Vector2(500, 900 + 6), Moved(500, 900, 0, 6, true).m_Position);
        Assert.True(left.m_SwitchedDLastFrame && top.m_SwitchedDLastFrame && right.m_SwitchedDLastFrame && floor.m_SwitchedDLastFrame);
    }

    [Fact]
    public void FrameAfterBounceSkipsEdgeAndLifeTests()
    {
        // The frame after a bounce moves by the direction alone: -40 takes x from 163 to 123, past
        // the edge, with no bounce and no expiry even at life -1. The frame after that marks it
        // replaceable and does not move it.
        Particle p = Moved(150, 400, -6, 0);
        p.m_Direction = new Vector2(-40, 0);
        p.m_CurrentLife = -1;
        p.Update(8, 1600, 900, 0.1f, false);
        Assert.Equal(new Vector2(123, 400), p.m_Position);
        Assert.False(p.m_SwitchedDLastFrame || p.m_CanBeReplaced);
        p.Update(8, 1600, 900, 0.1f, false);
        Assert.True(p.m_CanBeReplaced);
        Assert.Equal(new Vector2(123, 400), p.m_Position);
    }

    [Fact]
    public void EmiterHoldsAtMost5000Particles()
    {
        using (Game1 game = Start())
        {
            Emiter emiter = Get<Emiter>(game, "m_Emiter");
            // No decay, so nothing expires: 300 bursts of 22 would be 6600, and the count stops at
            // the cap.
            emiter.m_ParticleDecaySpeed = 0;
            for (int i = 0; i < 300; i++) EmiterFrame(emiter);
            Assert.Equal(5000, emiter.m_Particles.Count);
        }
    }

    [Theory]
    [InlineData(1, -1)]
    [InlineData(-1, -1)]
    [InlineData(-1, 1)]
    [InlineData(1, 1)]
    [InlineData(0, 1)]
    [InlineData(-1, 0)]
    [InlineData(0, 0)]
    public void RotationsAndUnspreadDirectionsFollowTheVectorInEachQuadrantAndAxis(float x, float y)
    {
        // Angles are brought into [0, 2π) before comparing, so -π/2 and 3π/2 count as equal; (0,
        // 0) expects angle 0 and a zero direction.
        double turn = 2 * Math.PI;
        double expected = Math.Atan2(y, x);
        foreach (double rotation in new[] { TseHelper.VectorToFloatRotation(new Vector2(x, y)), TseHelper.RandomRotationSpread(new Vector2(x, y), 0) })
            Assert.Equal(((expected % turn) + turn) % turn, ((rotation % turn) + turn) % turn, 4);
        Vector2 direction = TseHelper.RandomDirectionSpread(new Vector2(x, y), 0);
        Vector2 unit = x == 0 && y == 0 ? Vector2.Zero : Vector2.Normalize(new Vector2(x, y));
        Assert.Equal(unit.X, direction.X, 4);
        Assert.Equal(unit.Y, direction.Y, 4);
    }
}
