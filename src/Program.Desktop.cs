namespace CosmosBoot
{
    partial class Program
    {
        /// <summary>
        /// Draws the taskbar that the menu opens from.
        /// </summary>
        static void drawMenu()
        {
            drawRectangle(185, 200, 0, 320, 7, 7);
        }

        /// <summary>
        /// Fills rows top to bottom and columns left to right, ends excluded, ringed by the border colour.
        /// </summary>
        static void drawRectangle(uint top, uint bottom, uint left, uint right, uint fill, uint border)
        {
            for (uint y = top; y < bottom; y++)
            {
                for (uint x = left; x < right; x++)
                {
                    bool edge = y == top || y == bottom - 1 || x == left || x == right - 1;
                    Cosmos.Hardware.VGAScreen.SetPixel320x200x8(x, y, edge ? border : fill);
                }
            }
        }
    }
}
