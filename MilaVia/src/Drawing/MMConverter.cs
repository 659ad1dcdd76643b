using System.Drawing;

namespace MilaVia.Classes.Drawing
{
    public static class MMConverter
    {
        /// <summary>
        /// The bitmap as an icon whose transparent colour is the one of its top-left pixel.
        /// </summary>
        public static MMIconHolder BitmapToIconHolder(Bitmap bitmap)
        {
            return new MMIconHolder(bitmap, bitmap.GetPixel(0, 0));
        }
    }
}
