using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MilaVia.Classes
{
    /// <summary>
    /// Small helpers shared by the forms and the picture code.
    /// </summary>
    public static class MMUtils
    {
        #region Text

        /// <summary>
        /// Shortens text from its start until, with the ellipsis in front, it fits width pixels in
        /// font; bShortened tells whether anything was cut.
        /// </summary>
        public static string FitText(string text, int width, Font font, string ellipsis, ref bool bShortened)
        {
            bShortened = false;
            if (String.IsNullOrEmpty(text))
                return text;

            string result = text;
            while (result.Length > 0 && TextRenderer.MeasureText(result, font).Width > width)
            {
                text = text.Substring(1);
                result = ellipsis + text;
                bShortened = true;
            }
            return result;
        }

        public static bool IsEmptyString(object value)
        {
            return value == null || String.IsNullOrEmpty(value.ToString());
        }

        /// <summary>
        /// The value's text, or null for null.
        /// </summary>
        public static string GetAsString(object value)
        {
            if (value == null)
                return null;
            return value.ToString();
        }

        /// <summary>
        /// The value's text, or an empty string for null.
        /// </summary>
        public static string ToString(object value)
        {
            if (value == null)
                return "";
            return value.ToString();
        }

        #endregion

        #region Numbers

        /// <summary>
        /// True when both values round to the same whole number.
        /// </summary>
        public static bool CompareAsInt(float value1, float value2)
        {
            return Convert.ToInt32(value1) == Convert.ToInt32(value2);
        }

        /// <summary>
        /// The greatest common divisor of the two values rounded to whole numbers; at least 1, so
        /// it can always divide.
        /// </summary>
        public static int NWD(float value1, float value2)
        {
            int a = Math.Abs(Convert.ToInt32(value1));
            int b = Math.Abs(Convert.ToInt32(value2));
            while (b != 0)
            {
                int rest = a % b;
                a = b;
                b = rest;
            }
            return Math.Max(a, 1);
        }

        public static void ReplaceValues(ref float value1, ref float value2)
        {
            float swapValue = value1;
            value1 = value2;
            value2 = swapValue;
        }

        #endregion

        #region Images

        public static void DisposeImage(ref Image image)
        {
            if (image != null)
            {
                image.Dispose();
                image = null;
            }
        }

        public static void DisposeBitmap(ref Bitmap bitmap)
        {
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }

        /// <summary>
        /// The installed encoder of the format, or null.
        /// </summary>
        public static ImageCodecInfo GetEncoder(ImageFormat format)
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
            {
                if (codec.FormatID == format.Guid)
                    return codec;
            }
            return null;
        }

        #endregion

        #region Wallpaper

        private const int SPI_SETDESKWALLPAPER = 20;
        private const int SPIF_UPDATEINIFILE = 1;
        private const int SPIF_SENDWININICHANGE = 2;

        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        /// <summary>
        /// Saves image as a BMP at path, stores the wallpaper style and tiling in the current
        /// user's desktop settings and hands the file to the desktop.
        /// </summary>
        public static void SetAsWallpaper(Image image, string path, string wallpaperStyle, string tileWallpaper)
        {
            image.Save(path, ImageFormat.Bmp);

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop"))
            {
                key.SetValue("WallpaperStyle", wallpaperStyle);
                key.SetValue("TileWallpaper", tileWallpaper);
            }

            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, path, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }

        #endregion
    }
}
