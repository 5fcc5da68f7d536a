/*
 * Main only starts the Cosmos build UI, while Init holds the kernel's own flow. Init runs the boot
 * once, shows a welcome screen with beeps and waits for Enter, then switches to 320x200 VGA
 * graphics and loops forever. Each pass draws the menu, reads a key, then tracks the mouse. The
 * key z jumps back to the welcome screen, and x and t call drawRectangle. The cursor is one pixel;
 * the colour it covers is saved and put back whenever the mouse moves.
 */
using System;


using Cosmos.Sys;

namespace CosmosBoot
{
    partial class Program
    {

        [STAThread]
        static void Main(string[] args)
        {
            Cosmos.Compiler.Builder.BuildUI.Run();
        }


        /// <summary>
        /// Boot.Execute sits before the Start label. Jumping back to Start repeats the welcome
        /// text, the Enter prompt and the graphics setup, but not the boot.
        /// </summary>
        public static void Init()
        {
            Boot cosmosBoot = new Boot();
            cosmosBoot.Execute();
        Start:;

            Console.WriteLine("--------------------------Welcome to IxnetecOS--------------------------");
            Console.WriteLine("-----------------------------------------------------------------------");
            Console.Beep(2000, 20);
            Console.Beep(2500, 20);
            Console.Beep(3000, 20);
            Console.Beep(3500, 40);
            Console.WriteLine("------------------------------Once You Start-------------------------");
            Console.WriteLine("---------------------------------------------------------------------");
            Console.WriteLine("---------------------------You can Press Z to reset");
            Console.WriteLine("---------------------------You can Press X to open menu");
            Console.WriteLine("---------------------------You can Press T to open Terminal");
            Console.WriteLine("-----------------The only way to close the menu and Terminal is to reset");
            Console.WriteLine("----------------------------------------------------------------------");
            Console.WriteLine();
            Console.WriteLine("---------------------------Press Enter to Start.");

            Console.ReadLine();
            // After a jump back to Start, Mouse2.Initialize and SetMode320x200x8 run again.
            Cosmos.Hardware.Mouse2.Initialize();
            Cosmos.Hardware.VGAScreen.SetMode320x200x8();
            Cosmos.Hardware.VGAScreen.SetPaletteEntry(0, 0, 0, 0); // black
            Cosmos.Hardware.VGAScreen.SetPaletteEntry(63, 1, 2, 3);
            Cosmos.Hardware.VGAScreen.SetPaletteEntry(4, 63, 2, 3); // red
            Cosmos.Hardware.VGAScreen.SetPaletteEntry(2, 2, 63, 3); // green
            Cosmos.Hardware.VGAScreen.SetPaletteEntry(1, 2, 3, 63); // blue
            Cosmos.Hardware.VGAScreen.Clear(0);
            // store mouse coords and color
            uint prevLocX = (uint)Cosmos.Hardware.Mouse2.X;
            uint prevLocY = (uint)Cosmos.Hardware.Mouse2.Y;
            // This is read right after the clear and before drawMenu runs. The first restore
            // therefore puts back the cleared background colour.
            uint prevPixel = Cosmos.Hardware.VGAScreen.GetPixel320x200x8(prevLocX, prevLocY);
            while (true)
            {
                // drawMenu is called on every pass, before the key is read.
                drawMenu();
                char c;
                Cosmos.Hardware.Keyboard.GetChar(out c);
                if (c == 'z')
                {
                    // goto is the only way out of the while loop, so Init never returns.
                    goto Start;
                }
                if (c == 'x')
                {
                    drawRectangle(90, 170 + 15, 0, 100, 10, 10);
                }
                if (c == 't') drawRectangle(82, 155 + 8, 162, 296, 10, 10);
                // here's the thing.
                // We don't need to redraw every frame. We should only redraw when mouse changes.
                uint locX = (uint)Cosmos.Hardware.Mouse2.X, locY = (uint)Cosmos.Hardware.Mouse2.Y;
                // Example: the mouse moves from (10,10) to (11,10). The saved colour goes back at
                // (10,10), then the colour at (11,10) is stored. Because of that order, prevPixel
                // never holds the cursor colour.
                if (locX != prevLocX || locY != prevLocY)
                {
                    // the previous pixel should be the color we stored before we moved the mouse.
                    Cosmos.Hardware.VGAScreen.SetPixel320x200x8(prevLocX, prevLocY, prevPixel);
                    // set current to previous
                    prevLocX = locX;
                    prevLocY = locY;
                    // store previous pixel
                    prevPixel = Cosmos.Hardware.VGAScreen.GetPixel320x200x8(prevLocX, prevLocY);
                }
                // now, set this pixel at the new location to the mouse pixel
                Cosmos.Hardware.VGAScreen.SetPixel320x200x8(locX, locY, 4);

            }
        }
    }

}
