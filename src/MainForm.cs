/*
 * Builds the settings window in code and sends every change to categories, wallpapers and settings
 * through one Wallpaper instance that holds the config document. The constructor upgrades the
 * file, reads the language, builds the controls, loads the categories and runs loadCfg before it
 * wires the timer, so the timer's first setup uses the loaded values. The registration name and
 * key stay in fields until the form closes; FormClosed then passes them and the state of every
 * control to saveCfg. A timer tick steps through the shown list, picks from it at random, or, with
 * random groups, draws from the wallpapers of every category in the config.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZalteTra.PelranixWebService;

namespace ZalteTra
{
	/// <summary>
	/// The main window: categories, wallpapers and every setting that Wallpaper stores.
	/// </summary>
	public class MainForm : Form
	{
		// The Danish for each English text of the window.
		static readonly Dictionary<string, string> danish = new Dictionary<string, string>
		{
			{ "Language", "Sprog" }, { "Category", "Kategori" }, { "Add", "Tilføj" }, { "Remove", "Fjern" },
			{ "Set", "Sæt" }, { "Style", "Visning" }, { "Centred", "Centreret" }, { "Tiled", "Fliselagt" },
			{ "Stretched", "Strakt" }, { "Timer interval (minutes)", "Interval (minutter)" },
			{ "Activate timer", "Aktivér timer" }, { "Random", "Tilfældig" }, { "Random groups", "Tilfældige grupper" },
			{ "Start with Windows", "Start med Windows" }, { "Start minimised", "Start minimeret" },
			{ "Change at start", "Skift ved start" }, { "Blank on exit", "Blank ved afslutning" },
			{ "Taskbar transparency", "Gennemsigtig proceslinje" }, { "Register", "Registrér" },
			{ "Check for updates", "Søg efter opdateringer" }, { "Category name", "Kategoriens navn" },
			{ "Enter a name", "Skriv et navn" }, { "Name", "Navn" }, { "Key", "Nøgle" },
			{ "The key does not fit the name", "Nøglen passer ikke til navnet" }, { "Pictures", "Billeder" },
			{ "This is the newest version", "Dette er den nyeste version" }, { "Newer version: ", "Nyere version: " }
		};

		/// <summary>
		/// The one Wallpaper for the window; each handler that changes the config calls it and then
		/// reloads the list from it.
		/// </summary>
		Wallpaper wallpaper;
		/// <summary>
		/// Fixed once here from the stored language, so picking another language in the combo box
		/// translates nothing now; the choice is only saved when the form closes.
		/// </summary>
		bool inDanish;
		/// <summary>
		/// Filled by loadCfg through ref, replaced only after a key passes RegKey.ValidateKey, and
		/// written back by saveCfg on close.
		/// </summary>
		string sName = "";
		string sKey = "";
		/// <summary>
		/// Shared by the timer's random picks, both within the list and across groups.
		/// </summary>
		Random random = new Random();
		FlowLayoutPanel panel = new FlowLayoutPanel();
		ComboBox comboBoxLanguage = new ComboBox();
		ComboBox comboBoxCategories = new ComboBox();
		ListBox listBoxWallpapers = new ListBox();
		ComboBox comboBoxWallpaperStyle = new ComboBox();
		NumericUpDown numericTimerInterval = new NumericUpDown();
		CheckBox checkBoxActivateTimer = new CheckBox();
		CheckBox checkBoxRandom = new CheckBox();
		CheckBox checkBoxRandomGroups = new CheckBox();
		CheckBox checkBoxAutostart = new CheckBox();
		CheckBox checkBoxStartMini = new CheckBox();
		CheckBox checkBoxStartChange = new CheckBox();
		CheckBox checkBoxBlankOnExit = new CheckBox();
		NumericUpDown numericTransTask = new NumericUpDown();
		/// <summary>
		/// Rebuilt by loadWallpapers for the shown category and emptied by reloadCategories.
		/// </summary>
		ContextMenu notifyMenu = new ContextMenu();
		NotifyIcon notifyIcon = new NotifyIcon();
		/// <summary>
		/// A Windows Forms timer raises Tick on the UI thread, so timer_Tick can change the list
		/// and the combo boxes directly.
		/// </summary>
		Timer timer = new Timer();

		public MainForm()
		{
			wallpaper = new Wallpaper();
			// Upgrade runs before anything reads settings, so every read below sees a file at
			// ApplStatics.version().
			wallpaper.upgrade();
			// Any stored value other than "da", including a missing one, gives English.
			inDanish = wallpaper.language() == "da";

			Text = "ZalteTra";
			ClientSize = new Size(420, 450);
			panel.Dock = DockStyle.Fill;
			Controls.Add(panel);

			// Each add puts one control into the flow, and a true last argument ends the row; with
			// the default 3-pixel margins each row fits the 420-pixel width, e.g. the Category row
			// is 100+150+70+70 = 390 plus 24 of margin = 414.
			add(new Label(), "Language", 100, false);
			add(comboBoxLanguage, null, 150, true);
			// Index 0 is Danish and 1 is English; FormClosed saves index 0 as "da" and anything
			// else as "en", so this order must stay.
			comboBoxLanguage.Items.AddRange(new object[] { "Dansk", "English" });
			add(new Label(), "Category", 100, false);
			add(comboBoxCategories, null, 150, false);
			add(new Button(), "Add", 70, false).Click += new EventHandler(buttonAddCategory_Click);
			add(new Button(), "Remove", 70, true).Click += new EventHandler(buttonRemoveCategory_Click);
			add(listBoxWallpapers, null, 400, true).Height = 150;
			add(new Button(), "Add", 70, false).Click += new EventHandler(buttonAddWallpaper_Click);
			add(new Button(), "Remove", 70, false).Click += new EventHandler(buttonRemoveWallpaper_Click);
			add(new Button(), "Set", 70, true).Click += new EventHandler(buttonSetWallpaper_Click);
			add(new Label(), "Style", 100, false);
			add(comboBoxWallpaperStyle, null, 150, true);
			// add translates only a control's own text, so the items are translated here; their
			// order (centred, tiled, stretched) is the style index that is saved and loaded.
			comboBoxWallpaperStyle.Items.AddRange(new object[] { tr("Centred"), tr("Tiled"), tr("Stretched") });
			add(new Label(), "Timer interval (minutes)", 180, false);
			add(numericTimerInterval, null, 60, false);
			// The range 1 to 1440 minutes keeps the timer's Interval positive and at most 1440 ×
			// 60000 = 86,400,000 ms, well within an int.
			numericTimerInterval.Minimum = 1;
			numericTimerInterval.Maximum = 1440;
			add(checkBoxActivateTimer, "Activate timer", 150, true);
			add(checkBoxRandom, "Random", 190, false);
			add(checkBoxRandomGroups, "Random groups", 190, true);
			add(checkBoxAutostart, "Start with Windows", 190, false);
			add(checkBoxStartMini, "Start minimised", 190, true);
			add(checkBoxStartChange, "Change at start", 190, false);
			add(checkBoxBlankOnExit, "Blank on exit", 190, true);
			add(new Label(), "Taskbar transparency", 180, false);
			add(numericTransTask, null, 60, true);
			add(new Button(), "Register", 190, false).Click += new EventHandler(buttonRegister_Click);
			add(new Button(), "Check for updates", 190, true).Click += new EventHandler(buttonCheckForUpdates_Click);

			// The tray icon is shown for the window's whole life and is disposed in
			// MainForm_FormClosed.
			notifyIcon.Icon = SystemIcons.Application;
			notifyIcon.Text = Text;
			notifyIcon.ContextMenu = notifyMenu;
			notifyIcon.DoubleClick += new EventHandler(notifyIcon_DoubleClick);
			notifyIcon.Visible = true;
			FormClosed += new FormClosedEventHandler(MainForm_FormClosed);

			// The category's wallpapers must be in the list before loadCfg selects the stored one.
			comboBoxCategories.SelectedIndexChanged += new EventHandler(comboBoxCategories_SelectedIndexChanged);
			wallpaper.loadCategories(comboBoxCategories);
			// loadCfg fills every setting control and the name and key; WallpaperTests shows that
			// it leaves start minimised unchecked when the stored key does not fit the name.
			wallpaper.loadCfg(ref sName, ref sKey, comboBoxLanguage, comboBoxCategories, listBoxWallpapers, comboBoxWallpaperStyle, numericTimerInterval, checkBoxActivateTimer, checkBoxRandom, checkBoxRandomGroups, checkBoxAutostart, checkBoxStartMini, checkBoxStartChange, checkBoxBlankOnExit, numericTransTask);

			// The timer handlers are wired after loadCfg, so loading values does not run them, and
			// the direct call below applies the loaded interval and state once.
			timer.Tick += new EventHandler(timer_Tick);
			checkBoxActivateTimer.CheckedChanged += new EventHandler(timerSettings_Changed);
			numericTimerInterval.ValueChanged += new EventHandler(timerSettings_Changed);
			timerSettings_Changed(null, null);

			if (checkBoxStartMini.Checked)
				WindowState = FormWindowState.Minimized;
			// Sets the list's selected entry, which loadCfg restored, as the desktop at once.
			if (checkBoxStartChange.Checked)
				setWallpaper();
		}

		/// <summary>
		/// Returns the text in the window's language.
		/// </summary>
		private string tr(string _english)
		{
			// In Danish every text passed in must be a key of danish, or the lookup throws
			// KeyNotFoundException; in English the text comes back unchanged.
			return inDanish ? danish[_english] : _english;
		}

		/// <summary>
		/// Puts a control into the window's flow, with its text, and ends the row when _break is set.
		/// </summary>
		private Control add(Control _control, string _text, int _width, bool _break)
		{
			// Passing null leaves the control's own text, which suits the lists and the numeric
			// boxes.
			if (_text != null)
				_control.Text = tr(_text);
			// DropDownList lets the user only pick entries, so SelectedIndex is always an entry's
			// index or -1.
			if (_control is ComboBox)
				((ComboBox)_control).DropDownStyle = ComboBoxStyle.DropDownList;
			_control.Width = _width;
			panel.Controls.Add(_control);
			// A true flow break makes the next control start a new row.
			panel.SetFlowBreak(_control, _break);
			return _control;
		}

		private void setWallpaper()
		{
			// Uses the selected list entry; DesktopTests shows that with nothing selected nothing
			// is set.
			wallpaper.changeWallpaper(listBoxWallpapers, comboBoxCategories, comboBoxWallpaperStyle);
		}

		/// <summary>
		/// Reloads the categories and selects _index; the list stays empty when there is no such category.
		/// </summary>
		private void reloadCategories(int _index)
		{
			// The list and the tray menu belong to the old selection, so both are emptied before a
			// new index is chosen.
			wallpaper.loadCategories(comboBoxCategories);
			listBoxWallpapers.Items.Clear();
			notifyMenu.MenuItems.Clear();
			// An index at or past the end selects nothing; e.g. after the last category is
			// removed, index 0 with 0 items leaves the list empty. After an add the old count is
			// passed, e.g. 2, which is the new category's index if loadCategories lists categories
			// in the order they were added, as WallpaperTests shows.
			if (_index < comboBoxCategories.Items.Count)
				comboBoxCategories.SelectedIndex = _index;
		}

		/// <summary>
		/// Validator for InputBox: setting Cancel keeps the dialog open with the message, as
		/// MainFormTests shows. Only the empty string is refused, so a name of spaces passes.
		/// </summary>
		private void refuseEmpty(object sender, InputBoxValidatingArgs e)
		{
			if (e.Text == "")
			{
				e.Cancel = true;
				e.Message = tr("Enter a name");
			}
		}

		private void comboBoxCategories_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Guards against -1, which occurs while the combo box has no selection.
			if (comboBoxCategories.SelectedIndex >= 0)
				wallpaper.loadWallpapers(listBoxWallpapers, comboBoxCategories, notifyMenu);
		}

		private void buttonAddCategory_Click(object sender, EventArgs e)
		{
			string name = InputBox.Show(tr("Category name"), Text, new InputBoxValidatingHandler(refuseEmpty));
			// refuseEmpty refuses empty text, so an empty result means no name was accepted.
			if (name != "")
			{
				wallpaper.addCategory(name);
				reloadCategories(comboBoxCategories.Items.Count);
			}
		}

		private void buttonRemoveCategory_Click(object sender, EventArgs e)
		{
			if (comboBoxCategories.SelectedIndex >= 0)
			{
				wallpaper.removeCategory(comboBoxCategories);
				reloadCategories(0);
			}
		}

		private void buttonAddWallpaper_Click(object sender, EventArgs e)
		{
			// A wallpaper needs a selected category to be added to.
			if (comboBoxCategories.SelectedIndex < 0)
				return;
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Multiselect = true;
			// The filter string has the form description|patterns, and the description is
			// translated.
			dialog.Filter = tr("Pictures") + "|*.bmp;*.jpg;*.jpeg;*.png;*.gif";
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				foreach (string filename in dialog.FileNames)
					wallpaper.addWallpaper(comboBoxCategories, filename);
				// One reload after all files are added rebuilds both the list and the tray menu.
				wallpaper.loadWallpapers(listBoxWallpapers, comboBoxCategories, notifyMenu);
			}
		}

		private void buttonRemoveWallpaper_Click(object sender, EventArgs e)
		{
			if (listBoxWallpapers.SelectedIndex >= 0)
			{
				wallpaper.removeWallpaper(listBoxWallpapers, comboBoxCategories);
				// Reloading refreshes the list and the tray menu after the removal.
				wallpaper.loadWallpapers(listBoxWallpapers, comboBoxCategories, notifyMenu);
			}
		}

		private void buttonSetWallpaper_Click(object sender, EventArgs e)
		{
			setWallpaper();
		}

		private void buttonRegister_Click(object sender, EventArgs e)
		{
			string name = InputBox.Show(tr("Name"), tr("Register"), new InputBoxValidatingHandler(refuseEmpty));
			if (name == "")
				return;
			// RegKey accepts a key only when it equals the SHA-256 hex string of the name,
			// compared without regard to case.
			string key = InputBox.Show(tr("Key"), tr("Register"), delegate(object s, InputBoxValidatingArgs a)
			{
				if (!new RegKey(name).ValidateKey(a.Text))
				{
					a.Cancel = true;
					a.Message = tr("The key does not fit the name");
				}
			});
			// The fields change only when both dialogs were accepted; they reach the file only
			// through saveCfg on close.
			if (key != "")
			{
				sName = name;
				sKey = key;
			}
		}

		private void buttonCheckForUpdates_Click(object sender, EventArgs e)
		{
			Service service = new Service();
			service.checkForUpdatesCompleted += new checkForUpdatesCompletedEventHandler(service_checkForUpdatesCompleted);
			// The call runs asynchronously and sends this program's version; the completed handler
			// gets the newest version, or an empty string when nothing is newer.
			service.checkForUpdatesAsync(ApplStatics.version());
		}

		private void service_checkForUpdatesCompleted(object sender, checkForUpdatesCompletedEventArgs e)
		{
			// A failed call shows the error's own message, untranslated.
			if (e.Error != null)
				MessageBox.Show(e.Error.Message, Text);
			else if (e.Result == "")
				MessageBox.Show(tr("This is the newest version"), Text);
			else
				MessageBox.Show(tr("Newer version: ") + e.Result, Text);
		}

		private void timerSettings_Changed(object sender, EventArgs e)
		{
			// Minutes become milliseconds, e.g. 30 → 1,800,000; the timer runs only while the
			// checkbox is checked.
			timer.Interval = (int)numericTimerInterval.Value * 60000;
			timer.Enabled = checkBoxActivateTimer.Checked;
		}

		private void timer_Tick(object sender, EventArgs e)
		{
			if (checkBoxRandomGroups.Checked)
			{
				// Random groups ignores the shown category and draws from every wallpaper filename
				// in the config document, so a picture from another category can be set; with no
				// wallpapers at all nothing changes.
				XmlNodeList filenames = wallpaper.cfgFile.SelectNodes("/zaltetra/categories/category/wallpaper/@filename");
				if (filenames.Count > 0)
					wallpaper.changeWallpaper(filenames[random.Next(filenames.Count)].Value, comboBoxCategories, comboBoxWallpaperStyle);
			}
			else if (listBoxWallpapers.Items.Count > 0)
			{
				// A random pick can repeat the current entry.
				if (checkBoxRandom.Checked)
					listBoxWallpapers.SelectedIndex = random.Next(listBoxWallpapers.Items.Count);
				else
					listBoxWallpapers.SelectedIndex = (listBoxWallpapers.SelectedIndex + 1) % listBoxWallpapers.Items.Count;
				// setWallpaper uses the index that was just selected.
				setWallpaper();
			}
		}

		private void notifyIcon_DoubleClick(object sender, EventArgs e)
		{
			// Show, then Normal, then Activate brings back a window that was minimised or hidden
			// and puts it in front.
			Show();
			WindowState = FormWindowState.Normal;
			Activate();
		}

		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Saves every control's state; indices may be -1 when nothing is selected, and the
			// language is "da" only for index 0.
			wallpaper.saveCfg(sName, sKey, comboBoxLanguage.SelectedIndex == 0 ? "da" : "en", comboBoxCategories.SelectedIndex, listBoxWallpapers.SelectedIndex, comboBoxWallpaperStyle.SelectedIndex, numericTimerInterval.Value, checkBoxActivateTimer.Checked, checkBoxRandom.Checked, checkBoxRandomGroups.Checked, checkBoxAutostart.Checked, checkBoxStartMini.Checked, checkBoxStartChange.Checked, checkBoxBlankOnExit.Checked, numericTransTask.Value);
			if (checkBoxBlankOnExit.Checked)
				wallpaper.blankWallpaper();
			// Disposing removes the tray icon when the window closes.
			notifyIcon.Dispose();
		}
	}
}
