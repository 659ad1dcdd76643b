/*
 * Tests library pieces without a form: placeholder expansion, the image format table and its
 * dialog filters, writing an icon, the INI round trip and the greatest common divisor helper. The
 * tests share fixed temp file names, the application settings, the clipboard and the registry, so
 * the assembly attribute runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using MilaVia.Classes;
using MilaVia.Classes.Drawing;
using MilaVia.Types;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorteRio.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void NamePatternReplacesKnownPlaceholdersAndKeepsUnknownOnes()
        {
            MMStringFormaters formaters = new MMStringFormaters();
            formaters.Add(new MMStringFormater("name", "", delegate(string parameter, IList<object> arguments, object sender)
            {
                return arguments.Count > 0 ? "photo-" + arguments[0] : "photo";
            }));
            formaters.Add(new MMStringFormater("DateTime", "", formaters.GetFormatedDateTime));

            // Traced: "[%name%]" has no arguments and gives "photo", "[%name;x%]" passes "x" as
            // the first argument and gives "photo-x", and the unknown "[%other%]" is left as
            // written.
            Assert.Equal("photo_photo-x_[%other%]", formaters.FormatString("[%name%]_[%name;x%]_[%other%]", null));
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), formaters.FormatString("[%DateTime;yyyyMMdd%]", null));
        }

        [Fact]
        public void FormatsAreFoundByExtensionAndListedInSaveFilterOrder()
        {
            MMImageFormats formats = new MMImageFormats();

            // Lookup ignores case and a leading dot, and "jpg" and "jpeg" resolve to one shared
            // entry.
            Assert.Same(formats.GetImageFormatFromExtension("jpg"), formats.GetImageFormatFromExtension(".JPEG"));
            Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg, formats.GetImageFormatFromExtension(".Jpg").ImageFormat);
            Assert.Null(formats.GetFileFormatFromExtension(".txt"));

            string[] saveFilter = formats.GetFileDialogFilter(MMFileOperationSupported.operation_Save).Split('|');
            // A filter is made of description|pattern pairs, so each format adds two parts and the
            // pattern of format i sits at i*2+1.
            Assert.Equal(formats.Count * 2, saveFilter.Length);
            for (int i = 0; i < formats.Count; i++)
                Assert.Contains("*." + formats.GetFormatAtIndex(i).Extension, saveFilter[i * 2 + 1]);
            // The open filter has one more entry first, for all the pictures.
            Assert.Equal(formats.Count * 2 + 2, formats.GetFileDialogFilter(MMFileOperationSupported.operation_Open).Split('|').Length);
        }

        [Fact]
        public void IconIsWrittenAndOpensAgainWithItsTransparentColour()
        {
            string fileName = Path.Combine(Path.GetTempPath(), "mm_icon_test.ico");
            using (Bitmap bitmap = new Bitmap(32, 32))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(Color.Blue);
                // Two white corners on a blue body; the test expects the white pixel at (31,31) to
                // come back fully transparent and the body to stay blue.
                bitmap.SetPixel(0, 0, Color.White);
                bitmap.SetPixel(31, 31, Color.White);
                MMConverter.BitmapToIconHolder(bitmap).Save(fileName);
            }

            using (Icon icon = new Icon(fileName))
            using (Bitmap opened = icon.ToBitmap())
            {
                Assert.Equal(32, opened.Width);
                Assert.Equal(Color.Blue.ToArgb(), opened.GetPixel(10, 20).ToArgb());
                Assert.Equal(0, opened.GetPixel(31, 31).A);
            }
        }

        [Fact]
        public void SettingsAreReadBackByAFreshSettingsObject()
        {
            string fileName = Path.Combine(Path.GetTempPath(), "mm_settings_test.ini");
            // File.Delete does not throw for a missing file, so every run starts from an empty
            // INI.
            File.Delete(fileName);
            MMSettings settings = new MMSettings(fileName);
            settings.SetIntValue("Form", "Number", 42);
            // The value holds '=', which the reader must keep by splitting at the first one.
            settings.SetStringValue("Form", "Text", "a=b");
            settings.SetStringValue("Other", "Text", "other");

            MMSettings fresh = new MMSettings(fileName);
            Assert.Equal(42, fresh.GetIntValue("Form", "Number", 0));
            Assert.Equal("a=b", fresh.GetStringValue("Form", "Text", null));
            Assert.Equal("other", fresh.GetStringValue("Other", "Text", null));
            // "a=b" is no number, so the default 7 comes back.
            Assert.Equal(7, fresh.GetIntValue("Form", "Text", 7));
        }

        [Fact]
        public void GreatestCommonDivisorOfRoundedValues()
        {
            // 1920 = 1080 + 840, 1080 = 840 + 240, 840 = 3·240 + 120 and 240 = 2·120, giving 120;
            // two zeros are expected to give 1.
            Assert.Equal(120, MMUtils.NWD(1920f, 1080f));
            Assert.Equal(1, MMUtils.NWD(0f, 0f));
        }
    }
}
