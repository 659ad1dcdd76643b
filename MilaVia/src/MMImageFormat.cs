using System.Drawing.Imaging;

namespace MilaVia.Classes
{
    /// <summary>
    /// A picture file format and the GDI+ format that writes it.
    /// </summary>
    public class MMImageFormat : MMFileFormat
    {
        private ImageFormat imageFormat;

        public MMImageFormat(ImageFormat imageFormat, string description, params string[] extensions) : base(description, extensions)
        {
            this.imageFormat = imageFormat;
        }

        public ImageFormat ImageFormat { get { return this.imageFormat; } }
    }
}
