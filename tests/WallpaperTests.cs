/*
 * Exercises Wallpaper against the shared config file: creation with defaults, adding and removing
 * categories and wallpapers, category names with quotes, the round trip from saveCfg through
 * loadCfg into controls, upgrading an old file, and the rule that start minimised needs a fitting
 * key. Settings wires its controls the way MainForm does, hooking SelectedIndexChanged before
 * loadCategories and loadCfg, so the stored wallpaper index lands in a list that is already
 * filled. Most tests check results through a new Wallpaper or through XPath on cfgFile.
 */
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using ZalteTra;

public class WallpaperTests
{
	/// <summary>The controls that loadCfg fills, joined as the main window joins them.</summary>
	class Settings
	{
		public string name = "", key = "";
		/// <summary>
		/// Fixture.Styles gives three items, so a stored style index up to 2 can be selected.
		/// </summary>
		public ComboBox language = new ComboBox(), categories = new ComboBox(), style = Fixture.Styles(0);
		public ListBox list = new ListBox();
		/// <summary>
		/// Maximum 1440 as in MainForm; NumericUpDown's default maximum of 100 would reject larger
		/// stored intervals.
		/// </summary>
		public NumericUpDown interval = new NumericUpDown { Maximum = 1440 }, transTask = new NumericUpDown();
		public CheckBox activate = new CheckBox(), random = new CheckBox(), randomGroups = new CheckBox(), autostart = new CheckBox(),
			startmini = new CheckBox(), startchange = new CheckBox(), blankOnExit = new CheckBox();

		public Settings(Wallpaper wallpaper)
		{
			language.Items.AddRange(new object[] { "Dansk", "English" });
			// Hooked before loadCategories and loadCfg, as in MainForm, so choosing a category
			// fills the list.
			categories.SelectedIndexChanged += (s, e) => wallpaper.loadWallpapers(list, categories, new ContextMenu());
			wallpaper.loadCategories(categories);
			wallpaper.loadCfg(ref name, ref key, language, categories, list, style, interval, activate, random, randomGroups, autostart, startmini, startchange, blankOnExit, transTask);
		}
	}

	[Fact]
	public void MissingConfigIsCreatedWithDefaults()
	{
		// With no categories given, Fresh only deletes the file, and the new Wallpaper recreates
		// it with defaults.
		Wallpaper wallpaper = Fixture.Fresh();

		Assert.True(File.Exists(Path.Combine(Application.StartupPath, "zaltetra.xml")));
		Assert.Equal("da", wallpaper.language());
		Settings settings = new Settings(wallpaper);
		// The defaults: style 2 (stretched), a 20-minute interval and autostart on.
		Assert.Equal(2, settings.style.SelectedIndex);
		Assert.Equal(20, settings.interval.Value);
		Assert.True(settings.autostart.Checked);
		Assert.Empty(settings.categories.Items);
	}

	[Fact]
	public void CategoriesAreAddedLoadedAndRemovedWithTheirWallpapers()
	{
		Wallpaper wallpaper = Fixture.Fresh("Sea", "Forest");
		ComboBox categories = Fixture.Categories(wallpaper, 0);
		Assert.Equal(new[] { "Sea", "Forest" }, new[] { categories.Items[0].ToString(), categories.Items[1].ToString() });
		wallpaper.addWallpaper(categories, Fixture.Picture("wave.png", 4, 3, Color.Navy));

		// Removes the selected category, Sea; the assertions below check that its wallpaper node
		// went with it.
		wallpaper.removeCategory(categories);
		wallpaper.loadCategories(categories);

		Assert.Equal("Forest", Assert.Single(categories.Items).ToString());
		Assert.Empty(wallpaper.cfgFile.SelectNodes("//wallpaper"));
	}

	[Fact]
	public void WallpapersAreAddedShownSortedAndRemoved()
	{
		Wallpaper wallpaper = Fixture.Fresh("Sea");
		ComboBox categories = Fixture.Categories(wallpaper, 0);
		string gone = Fixture.Picture("gone.png", 5, 5, Color.Green);
		wallpaper.addWallpaper(categories, Fixture.Picture("b.png", 30, 20, Color.Blue));
		wallpaper.addWallpaper(categories, Fixture.Picture("a.png", 40, 10, Color.Red));
		// b.png is added before a.png, and gone.png is deleted right after it is added.
		wallpaper.addWallpaper(categories, gone);
		File.Delete(gone);
		ListBox list = new ListBox();

		wallpaper.loadWallpapers(list, categories, new ContextMenu());
		// Shown sorted by name with their sizes, and the missing file is left out, although the
		// config still holds all three nodes.
		Assert.Equal(new[] { "a.png (40x10)", "b.png (30x20)" }, Fixture.Names(list));
		Assert.Equal(3, wallpaper.cfgFile.SelectNodes("//wallpaper").Count);

		// After sorting, index 0 is a.png, so removal follows the shown order, not the order of
		// adding.
		list.SelectedIndex = 0;
		wallpaper.removeWallpaper(list, categories);
		wallpaper.loadWallpapers(list, categories, new ContextMenu());
		Assert.Equal(new[] { "b.png (30x20)" }, Fixture.Names(list));
	}

	[Fact]
	public void QuotesInCategoryNamesFindTheirWallpapers()
	{
		// XPath 1.0 string literals cannot hold both kinds of quote, so the second name checks
		// that lookups by a name containing both still find the category.
		foreach (string name in new[] { "O'Brien", "O'Brien \"x\"" })
		{
			Wallpaper wallpaper = Fixture.Fresh("Other", name);
			ComboBox categories = Fixture.Categories(wallpaper, 1);
			wallpaper.addWallpaper(categories, Fixture.Picture("q.png", 2, 2, Color.Gray));
			ListBox list = Fixture.List(wallpaper, categories);
			Assert.Equal(new[] { "q.png (2x2)" }, Fixture.Names(list));

			list.SelectedIndex = 0;
			wallpaper.removeWallpaper(list, categories);
			wallpaper.removeCategory(categories);
			// Only "Other" is left after the quoted category is removed.
			Assert.Equal("Other", wallpaper.cfgFile.SelectSingleNode("//category/@name").Value);
		}
	}

	[Fact]
	public void SavedSettingsLoadIntoTheControls()
	{
		Wallpaper wallpaper = Fixture.SeaAndForest();
		// Name Ann, key "nokey", English, category 1, wallpaper 1, style 1, 45 minutes, timer,
		// random and random groups on, autostart and start minimised off, change at start and
		// blank on exit on, transparency 70.
		wallpaper.saveCfg("Ann", "nokey", "en", 1, 1, 1, 45, true, true, true, false, false, true, true, 70);

		Settings settings = new Settings(new Wallpaper());

		Assert.Equal(new[] { "Ann", "nokey" }, new[] { settings.name, settings.key });
		// "en" loads as index 1, English.
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { settings.language.SelectedIndex, settings.categories.SelectedIndex, settings.list.SelectedIndex, settings.style.SelectedIndex });
		Assert.Equal(new decimal[] { 45, 70 }, new[] { settings.interval.Value, settings.transTask.Value });
		Assert.Equal(new[] { true, true, true, false, true, true }, new[] { settings.activate.Checked, settings.random.Checked, settings.randomGroups.Checked, settings.autostart.Checked, settings.startchange.Checked, settings.blankOnExit.Checked });
	}

	[Fact]
	public void UpgradeTakesAnOldFileToTheCurrentVersion()
	{
		// An old file at version 0.10 with no wallpaperstyle attribute.
		File.WriteAllText(Path.Combine(Application.StartupPath, "zaltetra.xml"), "<zaltetra><configuration version=\"0.10\" /><categories /></zaltetra>");
		Wallpaper wallpaper = new Wallpaper();

		wallpaper.upgrade();

		Assert.Equal(ApplStatics.version(), wallpaper.cfgFile.SelectSingleNode("//configuration/@version").Value);
		// Upgrade adds style 2 and writes the current version.
		Assert.Equal("2", wallpaper.cfgFile.SelectSingleNode("//configuration/@wallpaperstyle").Value);
		Assert.Equal("da", wallpaper.language());
	}

	[Fact]
	public void StartMinimisedNeedsAKeyThatFitsTheName()
	{
		Wallpaper wallpaper = Fixture.Fresh();
		// Start minimised is stored as on with a 16-character key, which can never equal the
		// 64-character SHA-256 hex string that RegKey compares against.
		wallpaper.saveCfg("Ann", "0123456789abcdef", "da", -1, -1, 0, 20, false, false, false, false, true, false, true, 0);

		Settings settings = new Settings(new Wallpaper());

		// Only start minimised is cleared; blank on exit, stored in the same call, stays on.
		Assert.False(settings.startmini.Checked);
		Assert.True(settings.blankOnExit.Checked);
		// An empty or null name or key is refused before anything is hashed.
		Assert.False(new RegKey("").ValidateKey(""));
		Assert.False(new RegKey(null).ValidateKey("x"));
		Assert.False(new RegKey("Ann").ValidateKey(null));
	}
}
