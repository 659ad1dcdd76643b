/*
 * Runs a standard save dialog and, only when it was accepted with the JPEG filter, opens a second
 * MMDialog holding a 1 to 100 quality box seeded with the stored quality. In that case the overall
 * result is the second window's result, and a quality confirmed with OK is kept for the next call.
 */
using System;
using System.Windows.Forms;

namespace MilaVia.Dialogs
{
    /// <summary>
    /// Where the extended save dialog's own window opens.
    /// </summary>
    public enum AddonWindowLocation
    {
        Default = 0,
        CenterParent = 1
    }

    /// <summary>
    /// The save dialog, followed by a window that sets the JPEG quality when the JPEG filter was
    /// chosen.
    /// </summary>
    public class MMSaveImageFileDialog
    {
        private SaveFileDialog fileDialog = new SaveFileDialog();
        private int jpgQuality = 90;
        private AddonWindowLocation startLocation = AddonWindowLocation.Default;

        public FileDialog FileDialog
        {
            get { return this.fileDialog; }
        }

        /// <summary>
        /// 1 to 100.
        /// </summary>
        public int JpgQuality
        {
            get { return this.jpgQuality; }
            // Clamps instead of rejecting: 150 becomes 100, and 0 or -5 becomes 1, so the quality
            // box can always take the stored value.
            set { this.jpgQuality = Math.Max(1, Math.Min(100, value)); }
        }

        public AddonWindowLocation StartLocation
        {
            get { return this.startLocation; }
            set { this.startLocation = value; }
        }

        /// <summary>
        /// True when the filter chosen in the dialog is the one for *.jpg.
        /// </summary>
        private bool IsJpegChosen()
        {
            string[] filter = this.fileDialog.Filter.Split('|');
            // Filter alternates description and pattern, and FilterIndex counts from 1, so the
            // pattern of entry n sits at 2n-1: with "BMP|*.bmp|JPEG|*.jpg" and FilterIndex 2,
            // index 3 gives "*.jpg". A filter with too few parts gives false.
            int patternIndex = (this.fileDialog.FilterIndex - 1) * 2 + 1;
            return patternIndex < filter.Length && filter[patternIndex].ToLowerInvariant().Contains("*.jpg");
        }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = this.fileDialog.ShowDialog(owner);
            if (result != DialogResult.OK || !IsJpegChosen())
                return result;

            using (MMDialog qualityDialog = new MMDialog())
            {
                MMLabelNumericUpDownLabel quality = new MMLabelNumericUpDownLabel();
                quality.Prefix = qualityDialog.Translate("JPEG quality:");
                quality.Postfix = "%";
                quality.Minimum = 1;
                quality.Maximum = 100;
                quality.Value = this.jpgQuality;
                quality.SetBounds(20, 16, 200, quality.Height);

                qualityDialog.Text = qualityDialog.Translate("JPEG quality");
                qualityDialog.ClientSize = new System.Drawing.Size(240, 100);
                qualityDialog.Controls.Add(quality);
                qualityDialog.StartPosition = this.startLocation == AddonWindowLocation.CenterParent ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;

                // A Cancel here turns the whole call into Cancel even though a file name was
                // chosen, and leaves the stored quality as it was.
                result = qualityDialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                    this.jpgQuality = Convert.ToInt32(quality.Value);
            }
            return result;
        }
    }
}
