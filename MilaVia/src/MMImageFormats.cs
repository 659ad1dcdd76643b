using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using MilaVia.Types;

namespace MilaVia.Classes
{
    /// <summary>
    /// The picture formats, in the order of the save dialog's filter, so FilterIndex - 1 is the
    /// index of the chosen format.
    /// </summary>
    public class MMImageFormats : List<MMImageFormat>
    {
        public MMImageFormats()
        {
            Add(new MMImageFormat(ImageFormat.Bmp, "Bitmap", "bmp"));
            Add(new MMImageFormat(ImageFormat.Jpeg, "JPEG", "jpg", "jpeg"));
            Add(new MMImageFormat(ImageFormat.Png, "PNG", "png"));
            Add(new MMImageFormat(ImageFormat.Gif, "GIF", "gif"));
            Add(new MMImageFormat(ImageFormat.Tiff, "TIFF", "tif", "tiff"));
            Add(new MMImageFormat(ImageFormat.Icon, "Icon", "ico"));
        }

        /// <summary>
        /// The open filter starts with one entry for all the formats; the save filter lists only
        /// the formats.
        /// </summary>
        public string GetFileDialogFilter(MMFileOperationSupported operation)
        {
            List<string> filter = new List<string>();
            if (operation != MMFileOperationSupported.operation_Save)
            {
                List<string> patterns = new List<string>();
                foreach (MMImageFormat format in this)
                    patterns.Add(format.Pattern);
                filter.Add(MMApplication.DoTranslate("All pictures") + "|" + String.Join(";", patterns.ToArray()));
            }
            foreach (MMImageFormat format in this)
                filter.Add(format.ToString() + "|" + format.Pattern);
            return String.Join("|", filter.ToArray());
        }

        public MMFileFormat GetFileFormatFromExtension(string extension)
        {
            return GetImageFormatFromExtension(extension);
        }

        public MMImageFormat GetImageFormatFromExtension(string extension)
        {
            foreach (MMImageFormat format in this)
            {
                if (format.HasExtension(extension))
                    return format;
            }
            return null;
        }

        /// <summary>
        /// Null outside the list.
        /// </summary>
        public MMImageFormat GetFormatAtIndex(int index)
        {
            if (index < 0 || index >= Count)
                return null;
            return this[index];
        }
    }
}
