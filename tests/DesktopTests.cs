/*
 * Checks that changeWallpaper writes the selected picture as the desktop BMP and sets the registry
 * style values, and that an entry whose file is gone leaves the previous BMP in place. Each test
 * starts from a fresh config built by Fixture and reads the results back through Fixture.Desktop
 * and the current user's desktop registry key.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ZalteTra;

public class DesktopTests
{
	[Fact]
	public void SettingFromTheListWritesTheBitmapAndTheStyle()
	{
		Wallpaper wallpaper = Fixture.Fresh("Sea");
		ComboBox categories = Fixture.Categories(wallpaper, 0);
		wallpaper.addWallpaper(categories, Fixture.Picture("red.png", 7, 5, Color.Red));
		ListBox list = Fixture.List(wallpaper, categories);
		// With nothing selected, nothing is set.
		wallpaper.changeWallpaper(list, categories, Fixture.Styles(0));
		list.SelectedIndex = 0;
		// The expected TileWallpaper/WallpaperStyle pairs for centred, tiled and stretched, by
		// style index.
		string[] expected = { "0/1", "1/0", "0/2" };

		for (int style = 0; style < 3; style++)
		{
			wallpaper.changeWallpaper(list, categories, Fixture.Styles(style));
			RegistryKey desktop = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop");
			Assert.Equal(expected[style], desktop.GetValue("TileWallpaper") + "/" + desktop.GetValue("WallpaperStyle"));
		}
		// The 7x5 red PNG is read back as a 7x5 BMP whose first pixel is opaque red, ffff0000.
		Assert.Equal("7x5 ffff0000", Fixture.Desktop());
	}

	[Fact]
	public void AGonePictureLeavesThePreviousBitmap()
	{
		Wallpaper wallpaper = Fixture.Fresh("Sea");
		ComboBox categories = Fixture.Categories(wallpaper, 0);
		wallpaper.addWallpaper(categories, Fixture.Picture("a-lime.png", 3, 3, Color.Lime));
		string gone = Fixture.Picture("b-gone.png", 6, 6, Color.Black);
		wallpaper.addWallpaper(categories, gone);
		ListBox list = Fixture.List(wallpaper, categories);
		list.SelectedIndex = 0;
		wallpaper.changeWallpaper(list, categories, Fixture.Styles(0));

		// The list was loaded before the delete, so index 1 still points at the missing file.
		File.Delete(gone);
		list.SelectedIndex = 1;
		wallpaper.changeWallpaper(list, categories, Fixture.Styles(0));

		Assert.Equal("3x3 ff00ff00", Fixture.Desktop());
	}
}
