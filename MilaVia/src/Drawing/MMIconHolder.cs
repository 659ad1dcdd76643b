using System.Drawing;
using System.IO;

namespace MilaVia.Classes.Drawing
{
    /// <summary>
    /// One picture kept as the entry of an .ico file: 32 bits a pixel with an AND mask. Pixels of
    /// the transparent colour are left out of both.
    /// </summary>
    public class MMIconHolder
    {
        private Bitmap bitmap;
        private Color transparentColor;

        public MMIconHolder(Bitmap bitmap, Color transparentColor)
        {
            this.bitmap = bitmap;
            this.transparentColor = transparentColor;
        }

        /// <summary>
        /// Writes the icon directory, one entry, then its bitmap header, its colour rows and its
        /// mask rows, both bottom-up.
        /// </summary>
        public void Save(string fileName)
        {
            int width = this.bitmap.Width;
            int height = this.bitmap.Height;
            int maskStride = ((width + 31) / 32) * 4;
            int imageSize = 40 + width * height * 4 + maskStride * height;

            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                // ICONDIR: reserved, type 1 (icon), one image.
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)1);
                // ICONDIRENTRY: 0 stands for 256.
                writer.Write((byte)(width % 256));
                writer.Write((byte)(height % 256));
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(imageSize);
                writer.Write(6 + 16);
                // BITMAPINFOHEADER: the height counts the colour rows and the mask rows.
                writer.Write(40);
                writer.Write(width);
                writer.Write(height * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(width * height * 4 + maskStride * height);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);

                byte[] mask = new byte[maskStride * height];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color pixel = this.bitmap.GetPixel(x, y);
                        bool transparent = pixel.ToArgb() == this.transparentColor.ToArgb();
                        writer.Write(pixel.B);
                        writer.Write(pixel.G);
                        writer.Write(pixel.R);
                        writer.Write(transparent ? (byte)0 : pixel.A);
                        if (transparent)
                            mask[(height - 1 - y) * maskStride + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
                writer.Write(mask);
            }
        }
    }
}
