using System.Drawing;

namespace WindowsFormsApp1.Properties
{
    // The art is missing: both bitmaps are blank placeholders, solid PNGs embedded in the assembly.
    // Each read returns a new Bitmap, so flipping one leaves the others as they are.
    internal class Resources
    {
        internal static Bitmap 着陸船 => Load("ship.png");

        internal static Bitmap shot => Load("shot.png");

        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("WindowsFormsApp1.Properties." + name));
        }
    }
}
