/*
 * Pairs each CropMethod value with a GUI list item so the crop choice can be shown and picked, and
 * lets the list find the item for a given method.
 */
using MilaVia.Dialogs;

namespace DorteRio
{
    public class MMImageCropMethod : MMGuiItem 
    {
        private CropMethod cropMethod;
        public CropMethod CropMethod
        {
            get
            {
                return this.cropMethod;
            }
        }
        public MMImageCropMethod(MMGuiItems parent, string displayName, CropMethod cropMethod) : base(parent,displayName)
        {
            this.cropMethod = cropMethod;
        }
    }
    public class MMImageCropMethods : MMGuiItems
    {
        public MMImageCropMethods() : base()
        {
        }
        /// <summary>
        /// Linear search that returns the first item with that method, or null when none matches.
        /// </summary>
        public MMImageCropMethod FindDesiredMethod(CropMethod cropMethod)
        {
            foreach (MMImageCropMethod imageCropMethod in this)
            {
                if (imageCropMethod.CropMethod == cropMethod)
                    return imageCropMethod;
            }
            return null;
        }
    }
}
