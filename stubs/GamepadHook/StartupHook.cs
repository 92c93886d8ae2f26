// Stand-in for an Xbox-style gamepad, a device these machines do not have. Loaded into the game
// by DOTNET_STARTUP_HOOKS, it attaches a virtual game controller to the SDL that MonoGame uses
// and sets its buttons, sticks and triggers from lines read on standard input, one a line:
//   press BUTTON [ms]           down for ms (default 500), then up as long
//   hold BUTTON ms              down for ms, then up
//   stick left|right X Y ms     X and Y from -1 to 1 (Y up), for ms, then back to rest
//   trigger left|right V ms     V from 0 to 1, for ms, then released
//   wait ms
// BUTTON: a b x y back guide start leftstick rightstick leftshoulder rightshoulder up down left right
// (the last four are the D-pad). A line it does not understand is reported on standard error.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

public static class StartupHook
{
    const uint InitJoystick = 0x200, InitGameController = 0x2000;
    const int JoystickTypeGameController = 1;
    static readonly string[] Buttons = { "a", "b", "x", "y", "back", "guide", "start", "leftstick", "rightstick",
        "leftshoulder", "rightshoulder", "up", "down", "left", "right" };

    delegate int InitSubSystemFn(uint flags);
    delegate int SetHintFn(string name, string value);
    delegate int AttachVirtualFn(int type, int axes, int buttons, int hats);
    delegate IntPtr JoystickOpenFn(int index);
    delegate int SetVirtualButtonFn(IntPtr joystick, int button, byte value);
    delegate int SetVirtualAxisFn(IntPtr joystick, int axis, short value);

    static IntPtr pad;
    static SetVirtualButtonFn setButton;
    static SetVirtualAxisFn setAxis;

    public static void Initialize()
    {
        IntPtr sdl = LoadSdl();
        T Fn<T>(string name) => Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(sdl, name));
        Fn<SetHintFn>("SDL_SetHint")("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
        Fn<InitSubSystemFn>("SDL_InitSubSystem")(InitJoystick | InitGameController);
        int index = Fn<AttachVirtualFn>("SDL_JoystickAttachVirtual")(JoystickTypeGameController, 6, 15, 0);
        pad = Fn<JoystickOpenFn>("SDL_JoystickOpen")(index);
        setButton = Fn<SetVirtualButtonFn>("SDL_JoystickSetVirtualButton");
        setAxis = Fn<SetVirtualAxisFn>("SDL_JoystickSetVirtualAxis");
        Release();
        new Thread(ReadInput) { IsBackground = true }.Start();
    }

    /// <summary>The same libSDL2 file that MonoGame loads: two copies in one process would be two SDLs.</summary>
    static IntPtr LoadSdl()
    {
        string game = AppContext.BaseDirectory;
        foreach (string path in new[] { Path.Combine(game, "runtimes", "linux-x64", "native", "libSDL2-2.0.so.0"),
            Path.Combine(game, "libSDL2-2.0.so.0"), "libSDL2-2.0.so.0" })
            if (NativeLibrary.TryLoad(path, out IntPtr sdl))
                return sdl;
        throw new DllNotFoundException("libSDL2-2.0.so.0");
    }

    static void Release()
    {
        setAxis(pad, 4, short.MinValue);
        setAxis(pad, 5, short.MinValue);
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            string[] w = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (w.Length == 0)
                    continue;
                else if (w[0] == "wait" && w.Length == 2)
                    Thread.Sleep(int.Parse(w[1]));
                else if ((w[0] == "press" && w.Length <= 3 || w[0] == "hold" && w.Length == 3) && w.Length >= 2)
                {
                    int button = Array.IndexOf(Buttons, w[1]);
                    if (button < 0)
                        throw new FormatException();
                    int ms = w.Length == 3 ? int.Parse(w[2]) : 500;
                    setButton(pad, button, 1);
                    Thread.Sleep(ms);
                    setButton(pad, button, 0);
                    if (w[0] == "press")
                        Thread.Sleep(ms);
                }
                else if (w[0] == "stick" && w.Length == 5 && (w[1] == "left" || w[1] == "right"))
                {
                    int axis = w[1] == "left" ? 0 : 2;
                    setAxis(pad, axis, Axis(w[2]));
                    setAxis(pad, axis + 1, (short)-Axis(w[3]));
                    Thread.Sleep(int.Parse(w[4]));
                    setAxis(pad, axis, 0);
                    setAxis(pad, axis + 1, 0);
                }
                else if (w[0] == "trigger" && w.Length == 4 && (w[1] == "left" || w[1] == "right"))
                {
                    float pull = Number(w[2], 0);
                    setAxis(pad, w[1] == "left" ? 4 : 5, (short)(short.MinValue + pull * ushort.MaxValue));
                    Thread.Sleep(int.Parse(w[3]));
                    Release();
                }
                else
                    throw new FormatException();
            }
            catch (Exception)
            {
                Console.Error.WriteLine("gamepad: skipped, not understood: " + line);
            }
        }
    }

    static short Axis(string value) => (short)(Number(value, -1) * short.MaxValue);

    /// <summary>A number from min to 1.</summary>
    static float Number(string value, float min)
    {
        float v = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
        if (v < min || v > 1)
            throw new FormatException();
        return v;
    }
}
