/*
 * Stand-in for the Windows desktop: user32.dll's SystemParametersInfo, which the program
 * calls to set the desktop wallpaper. These machines have no Windows desktop, so setting it
 * prints the wallpaper to standard output instead.
 */
#include <stdio.h>
#include <string.h>

#define SPI_SETDESKWALLPAPER 20

int SystemParametersInfo(int uAction, int uParam, const char *lpvParam, int fuWinIni)
{
	if (uAction != SPI_SETDESKWALLPAPER)
		return 0;
	if (lpvParam[0] == '\0' || strcmp(lpvParam, "(None)") == 0)
		lpvParam = "none";
	printf("desktop wallpaper: %s\n", lpvParam);
	fflush(stdout);
	return 1;
}
