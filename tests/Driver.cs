using System;
using System.IO;
using System.Reflection;
using Crazy_Particles;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

// One Game1 (one window, one GL context) at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs Game1 as Program does and gives a test its pad, its private parts and its output.</summary>
static class Driver
{
    public static Game1 Start()
    {
        // Finalizers of an earlier game's GL objects must not run into this game's start.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // Every game's music system stays subscribed to MediaPlayer's static song-change event:
        // an earlier game's handler must not play its own songs in this game's player.
        typeof(MediaPlayer).GetField("ActiveSongChanged", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Game1 game = new StoppingGame();
        game.RunOneFrame();
        return game;
    }

    public static T Get<T>(object o, string name) => (T)Field(o, name).GetValue(o);

    static FieldInfo Field(object o, string name) =>
        (o is Game1 ? typeof(Game1) : o.GetType()).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>One frame of ProcessInput with pad One in this state, after a frame with it released.</summary>
    public static void Press(Game1 game, GamePadState pad)
    {
        game.m_One_oldGamepadState = new GamePadState();
        game.m_One_GamepadState = pad;
        game.ProcessInput();
    }

    public static void Press(Game1 game, Buttons button, int times = 1)
    {
        for (int i = 0; i < times; i++)
            Press(game, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, button));
    }

    public static GamePadState Sticks(Vector2 left, Vector2 right) => new GamePadState(left, right, 0, 0, new Buttons[0]);

    /// <summary>The frame's draw, with the pad states the fields hold.</summary>
    public static void Draw(Game1 game) =>
        typeof(Game1).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { new GameTime() });

    /// <summary>What Update hands an emitter each frame when nothing is held.</summary>
    public static void EmiterFrame(Emiter emiter, bool inMenu = false)
    {
        emiter.Update(false, Game1.ScreenWidth, Game1.ScreenHeight, Game1.SaveZoneCoEfficient, inMenu);
        emiter.Emit();
    }

    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static void FullVersion(Action action)
    {
        Guide.IsTrialMode = false;
        try { action(); } finally { Guide.IsTrialMode = true; }
    }
}

/// <summary>
/// Game1 as Program creates it, but its music is stopped before it is disposed: MonoGame's
/// streaming thread can restart a song's OpenAL source while the content is disposed, and the
/// next game's song then gets a source still playing and fails to load.
/// </summary>
class StoppingGame : Game1
{
    protected override void Dispose(bool disposing)
    {
        MediaPlayer.Stop();
        base.Dispose(disposing);
    }
}
