// Stand-in for the Cosmos kit of its day, which no registry serves: the builder runs the kernel in
// this process, the keyboard reads standard input, the mouse moves only when code sets it, and the
// 320x200 VGA screen lives in memory and is kept in screen.ppm.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Cosmos.Compiler.Builder
{
    public static class BuildUI
    {
        public static void Run()
        {
            Assembly.GetEntryAssembly().EntryPoint.DeclaringType.GetMethod("Init").Invoke(null, null);
        }
    }
}

namespace Cosmos.Sys
{
    public class Boot
    {
        public void Execute()
        {
            Cosmos.Hardware.Keyboard.Start(Console.In);
        }
    }
}

namespace Cosmos.Hardware
{
    public class Keyboard : TextReader
    {
        private static Keyboard current;
        private readonly BlockingCollection<int> keys = new BlockingCollection<int>();

        internal static void Start(TextReader input)
        {
            // Mono sets up a terminal on first use: done here, before the keyboard reads it.
            GC.KeepAlive(Console.KeyAvailable);
            Keyboard keyboard = current = new Keyboard();
            new Thread(() =>
            {
                int c;
                while ((c = input.Read()) >= 0)
                {
                    keyboard.keys.Add(c);
                }
            }) { IsBackground = true }.Start();
            Console.SetIn(keyboard);
        }

        public override int Read()
        {
            return keys.Take();
        }

        public static bool GetChar(out char c)
        {
            int key;
            bool taken = current.keys.TryTake(out key);
            c = (char)key;
            return taken;
        }
    }

    public static class Mouse2
    {
        public static int X, Y;

        public static void Initialize()
        {
            X = 160;
            Y = 100;
        }
    }

    public static class VGAScreen
    {
        private static readonly byte[] pixels = new byte[320 * 200];
        internal static readonly byte[] palette = new byte[256 * 3];
        private static Timer writer;
        private static bool changed;

        static VGAScreen()
        {
            for (int i = 0; i < 16; i++)
            {
                int bright = i / 8 * 21;
                SetPaletteEntry(i, i / 4 % 2 * 42 + bright, (i == 6 ? 21 : i / 2 % 2 * 42) + bright, i % 2 * 42 + bright);
            }
        }

        /// <summary>
        /// Real Cosmos programs the VGA card into this mode here; this stub instead starts, once, a
        /// timer that rewrites screen.ppm every 100 ms when pixels or the palette have changed.
        /// </summary>
        public static void SetMode320x200x8()
        {
            changed = true;
            writer = writer ?? new Timer(Save, null, 0, 100);
        }

        public static void SetPaletteEntry(int index, int red, int green, int blue)
        {
            palette[index * 3] = (byte)red;
            palette[index * 3 + 1] = (byte)green;
            palette[index * 3 + 2] = (byte)blue;
            changed = true;
        }

        public static void Clear(uint colour)
        {
            for (uint i = 0; i < pixels.Length; i++)
            {
                SetPixel320x200x8(i % 320, i / 320, colour);
            }
        }

        public static void SetPixel320x200x8(uint x, uint y, uint colour)
        {
            if (pixels[y * 320 + x] != colour)
            {
                pixels[y * 320 + x] = (byte)colour;
                changed = true;
            }
        }

        public static uint GetPixel320x200x8(uint x, uint y)
        {
            return pixels[y * 320 + x];
        }

        private static void Save(object state)
        {
            if (changed)
            {
                changed = false;
                using (FileStream ppm = File.Create("screen.ppm"))
                {
                    ppm.Write(Encoding.ASCII.GetBytes("P6 320 200 63\n"), 0, 14);
                    foreach (byte pixel in pixels)
                    {
                        ppm.Write(palette, pixel * 3, 3);
                    }
                }
            }
        }
    }
}
