/*
 * Stand-in for the Windows desktop's user32.dll on Linux, where there is no desktop to take a
 * wallpaper. MMUtils.SetAsWallpaper calls SystemParametersInfo; this one only says on stderr
 * which wallpaper it was given.
 */
#include <stdio.h>

#define SPI_SETDESKWALLPAPER 20

int SystemParametersInfoA(unsigned int action, unsigned int param, void *value, unsigned int winIni)
{
    if (action == SPI_SETDESKWALLPAPER)
    {
        fprintf(stderr, "user32 stand-in: desktop wallpaper set to %s\n", (const char *)value);
        return 1;
    }
    return 0;
}
