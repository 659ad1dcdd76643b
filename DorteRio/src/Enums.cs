namespace DorteRio
{
    /// <summary>
    /// Stored as an int in the settings, so the values stay fixed.
    /// </summary>
    public enum CropMethod
    {
        trunc_method = 0,
        expand_method = 1
    }

    /// <summary>
    /// Stored as an int in the settings, so the values stay fixed.
    /// </summary>
    public enum RatioMode
    {
        ratio_3_2 = 0,
        ratio_icon = 1,
        ratio_desktop_res = 2,
        ratio_desktop_total = 3,
        ratio_custom = 4,
        ratio_custom_res = 5
    }
}
