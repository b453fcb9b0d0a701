using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalteTra;

// Every Wallpaper shares the one zaltetra.xml beside the test host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fixture
{
	static readonly string folder = Path.Combine(Path.GetTempPath(), "zaltetra-tests");

	/// <summary>A Wallpaper over a new default config file, with these categories added.</summary>
	public static Wallpaper Fresh(params string[] categories)
	{
		File.Delete(Path.Combine(Application.StartupPath, "zaltetra.xml"));
		Wallpaper wallpaper = new Wallpaper();
		foreach (string category in categories)
			wallpaper.addCategory(category);
		return wallpaper;
	}

	/// <summary>Categories Sea and Forest, with a.png and b.png in Forest, the second.</summary>
	public static Wallpaper SeaAndForest()
	{
		Wallpaper wallpaper = Fresh("Sea", "Forest");
		ComboBox categories = Categories(wallpaper, 1);
		wallpaper.addWallpaper(categories, Picture("a.png", 4, 4, Color.Red));
		wallpaper.addWallpaper(categories, Picture("b.png", 4, 4, Color.Blue));
		return wallpaper;
	}

	/// <summary>A picture file of one colour.</summary>
	public static string Picture(string name, int width, int height, Color color)
	{
		Directory.CreateDirectory(folder);
		string path = Path.Combine(folder, name);
		using (Bitmap bitmap = new Bitmap(width, height))
		{
			using (Graphics g = Graphics.FromImage(bitmap))
				g.Clear(color);
			bitmap.Save(path, ImageFormat.Png);
		}
		return path;
	}

	public static ComboBox Categories(Wallpaper wallpaper, int selected)
	{
		ComboBox categories = new ComboBox();
		wallpaper.loadCategories(categories);
		categories.SelectedIndex = selected;
		return categories;
	}

	public static ListBox List(Wallpaper wallpaper, ComboBox categories)
	{
		ListBox list = new ListBox();
		wallpaper.loadWallpapers(list, categories, new ContextMenu());
		return list;
	}

	public static ComboBox Styles(int selected)
	{
		ComboBox styles = new ComboBox();
		styles.Items.AddRange(new object[] { "centred", "tiled", "stretched" });
		styles.SelectedIndex = selected;
		return styles;
	}

	public static string[] Names(ListBox list)
	{
		return list.Items.Cast<object>().Select(item => item.ToString()).ToArray();
	}

	/// <summary>The size and first pixel's colour of the BMP that the desktop is set to.</summary>
	public static string Desktop()
	{
		using (Bitmap bitmap = new Bitmap(Application.StartupPath + "\\zaltetra.bmp"))
			return bitmap.Width + "x" + bitmap.Height + " " + bitmap.GetPixel(0, 0).Name;
	}

	public static T Field<T>(object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}
}
