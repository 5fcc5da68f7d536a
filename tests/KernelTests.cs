/*
 * Each test boots the kernel on its own thread, feeding scripted keys through standard input and
 * capturing console output in a StringWriter. It then polls for up to 10 seconds until a condition
 * on that text and on VGA pixels holds. Afterwards it moves the mouse off screen, so the kernel's
 * next pixel read throws IndexOutOfRangeException and the thread ends. Each test then checks more
 * pixels of the shared in-memory screen.
 */
using System;
using System.IO;
using System.Threading;
using Cosmos.Hardware;
using Xunit;

namespace CosmosBoot
{
    public class KernelTests
    {
        static uint At(uint x, uint y)
        {
            return VGAScreen.GetPixel320x200x8(x, y);
        }

        // Boots the kernel on the keys until shown, the screen first painted in a colour it never leaves.
        static void Run(string keys, Func<string, bool> shown)
        {
            VGAScreen.Clear(9);
            StringWriter output = new StringWriter();
            Console.SetIn(new StringReader(keys));
            Console.SetOut(output);
            Thread kernel = new Thread(() =>
            {
                try
                {
                    Program.Init();
                }
                catch (IndexOutOfRangeException)
                {
                }
            });
            kernel.Start();
            // SpinUntil returns false if the condition never holds within 10000 ms, and
            // Assert.True then fails.
            bool seen = SpinWait.SpinUntil(() =>
            {
                // Reads the StringWriter under the Console.Out lock, so the snapshot is not taken
                // while the kernel thread writes.
                lock (Console.Out)
                {
                    return shown(output.ToString());
                }
            }, 10000);
            // Stops the kernel: its next pixel read at a mouse below the screen throws.
            Mouse2.Y = 1000;
            // The mouse is moved before this assertion, so a run that timed out still stops the
            // kernel.
            Assert.True(seen);
            kernel.Join();
        }

        [Fact]
        public void BootShowsWelcomeThenDesktop()
        {
            // Colour 4 at the cursor's start point (160, 100) shows that the desktop has been
            // drawn after Enter.
            Run("\n", o => o.Contains("Press Enter to Start.") && At(160, 100) == 4);
            // Rows 185 to 199 are the taskbar that drawMenu fills with colour 7; the desktop above
            // it is 0.
            Assert.Equal(new uint[] { 0, 0, 7, 7 }, new[] { At(0, 0), At(319, 184), At(0, 185), At(319, 199) });
            // The stub's default red for entry 4 is 4/4%2*42 = 42, so 63 shows the kernel
            // reprogrammed that entry.
            Assert.Equal(63, VGAScreen.palette[4 * 3]);
        }

        [Fact]
        public void XOpensTheMenuAlone()
        {
            Run("\nx", o => At(0, 90) == 10 && At(99, 184) == 10 && At(160, 100) == 4);
            Assert.Equal(new uint[] { 0, 0, 0 }, new[] { At(0, 89), At(100, 184), At(200, 120) });
        }

        [Fact]
        public void TOpensTheTerminal()
        {
            Run("\nt", o => At(162, 82) == 10 && At(295, 162) == 10 && At(160, 100) == 4);
            Assert.Equal(new uint[] { 0, 0, 0, 0 }, new[] { At(161, 82), At(296, 162), At(162, 81), At(295, 163) });
        }

        [Fact]
        public void ZResetsToTheWelcomeText()
        {
            Run("\nxtz\n", o => o.IndexOf("to Start.") < o.LastIndexOf("to Start.")
                && At(160, 100) == 4 && At(50, 120) == 0 && At(200, 120) == 0);
        }

        [Fact]
        public void CursorFollowsTheMouse()
        {
            Run("\n", o =>
            {
                if (At(160, 100) == 4)
                {
                    // The mouse moves only once the cursor is drawn at 160, so the condition needs
                    // a redraw at 170 that clears the old spot.
                    Mouse2.X = 170;
                }
                return At(170, 100) == 4 && At(160, 100) == 0;
            });
        }
    }
}
