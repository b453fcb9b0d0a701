/*
 * Drives MainForm end to end over a fresh config: stored settings appear in the controls and are
 * saved again on close, a timer tick with random groups picks from another category, the tray menu
 * lists only readable wallpapers and sets the one clicked, and InputBox stays open while its
 * validator refuses. Private members are reached by reflection through Fixture.Field and
 * GetMethod, so renaming them breaks these tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalteTra;

public class MainFormTests
{
	[Fact]
	public void TheWindowShowsTheStoredSettingsAndSavesThemWhenClosed()
	{
		Wallpaper wallpaper = Fixture.SeaAndForest();
		// Stores Danish, category 1 (Forest), wallpaper 1 (b.png), style 0, a 30-minute interval
		// and random on, in the argument order MainForm_FormClosed uses.
		wallpaper.saveCfg("", "", "da", 1, 1, 0, 30, false, true, false, false, false, false, false, 40);

		MainForm form = new MainForm();

		Assert.Equal("Forest", Fixture.Field<ComboBox>(form, "comboBoxCategories").SelectedItem.ToString());
		Assert.Equal("b.png (4x4)", Fixture.Field<ListBox>(form, "listBoxWallpapers").SelectedItem.ToString());
		// The stored language is Danish, so the centred style shows as Centreret.
		Assert.Equal("Centreret", Fixture.Field<ComboBox>(form, "comboBoxWallpaperStyle").SelectedItem.ToString());
		Assert.Equal(30, Fixture.Field<NumericUpDown>(form, "numericTimerInterval").Value);
		Assert.True(Fixture.Field<CheckBox>(form, "checkBoxRandom").Checked);

		Fixture.Field<CheckBox>(form, "checkBoxRandomGroups").Checked = true;
		// The form is shown first because Close on a form without a handle raises no FormClosed,
		// and FormClosed is what saves.
		form.Show();
		form.Close();
		// A new Wallpaper rereads the file; the flag is stored as bool's text "True".
		Assert.Equal("True", new Wallpaper().cfgFile.SelectSingleNode("//configuration/@randomgroups").Value);
	}

	[Fact]
	public void TheTimerWithRandomGroupsSetsAWallpaperOfAnotherCategory()
	{
		Wallpaper wallpaper = Fixture.Fresh("Empty", "Other");
		wallpaper.addWallpaper(Fixture.Categories(wallpaper, 1), Fixture.Picture("other.png", 9, 9, Color.Purple));
		// Category 0, "Empty", has no wallpapers and nothing is selected, so only random groups
		// can reach the picture in "Other".
		wallpaper.saveCfg("", "", "da", 0, -1, 2, 20, false, false, true, false, false, false, false, 0);
		MainForm form = new MainForm();

		// Calls the private tick handler directly instead of waiting a full interval.
		typeof(MainForm).GetMethod("timer_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

		Assert.Equal("9x9 ff800080", Fixture.Desktop());
	}

	[Fact]
	public void TheTrayMenuHoldsTheShownWallpapersAndSetsTheClickedOne()
	{
		Wallpaper wallpaper = Fixture.Fresh("Sea");
		ComboBox categories = Fixture.Categories(wallpaper, 0);
		string teal = Fixture.Picture("teal.png", 8, 2, Color.Teal), gone = Fixture.Picture("gone.png", 1, 1, Color.White);
		wallpaper.addWallpaper(categories, Fixture.Picture("olive.png", 2, 8, Color.Olive));
		wallpaper.addWallpaper(categories, teal);
		wallpaper.addWallpaper(categories, gone);
		// Deleted after adding, so the config keeps three entries while the menu should list two.
		File.Delete(gone);
		wallpaper.saveCfg("", "", "da", 0, -1, 2, 20, false, false, false, false, false, false, false, 0);
		MainForm form = new MainForm();

		Menu.MenuItemCollection items = Fixture.Field<ContextMenu>(form, "notifyMenu").MenuItems;
		Assert.Equal(2, items.Count);
		// The menu is in the list's name order, olive before teal, and each item's text is the
		// full path.
		Assert.Equal(teal, items[1].Text);
		items[1].PerformClick();

		Assert.Equal("8x2 ff008080", Fixture.Desktop());
	}

	[Fact]
	public void InputBoxStaysOpenOnARefusedTextAndReturnsTheAcceptedOne()
	{
		List<string> seen = new List<string>();
		string[] answers = { "bad", "good" };
		int clicks = 0, ticks = 0;
		// Runs on the UI thread during the modal dialog: every 100 ms it looks at the topmost open
		// form and answers it.
		Timer timer = new Timer { Interval = 100 };
		timer.Tick += (s, e) =>
		{
			Form top = Application.OpenForms[Application.OpenForms.Count - 1];
			// Any other form is the message of the refusal; a stuck dialog is cancelled.
			if (!(top is InputBox) || ++ticks > 100)
				top.Close();
			else if (clicks == seen.Count)
			{
				top.Controls.OfType<TextBox>().Single().Text = answers[clicks++];
				// BeginInvoke defers the click until the tick has returned, so validation and any
				// refusal message run outside the timer handler.
				top.BeginInvoke((MethodInvoker)(() => top.AcceptButton.PerformClick()));
			}
		};
		timer.Start();

		string result = InputBox.Show("Name", "Test", (s, e) =>
		{
			seen.Add(e.Text);
			e.Cancel = e.Text == "bad";
			e.Message = "refused";
		});
		timer.Stop();

		Assert.Equal("good", result);
		// Both answers passed through the validator, so the refused "bad" kept the dialog open for
		// "good".
		Assert.Equal(answers, seen);
	}
}
