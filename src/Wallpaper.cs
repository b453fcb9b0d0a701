/*
 * Keeps a catalogue of wallpaper categories and image files in an XML document beside the
 * executable, fills WinForms controls from it, and applies a chosen image as the desktop
 * wallpaper. The constructor creates a default file when none exists and loads it into cfgFile.
 * The load, add, remove and upgrade methods then work on that in-memory document, and their edits
 * reach disk only when saveCfg writes the whole document back. Applying a wallpaper converts the
 * image to zaltetra.bmp in the startup folder, writes the tile and style values under the current
 * user's desktop registry key, and then points Windows at that bitmap. Categories and wallpapers
 * are found again by name and by filename through XPath, so the combo box and list box selections
 * must be valid before most of these methods run.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace ZalteTra
{
	public class Wallpaper
	{
		/// <summary>
		/// Win32 call that changes system settings; with SPI_SETDESKWALLPAPER, lpvParam carries the
		/// path of the new wallpaper image.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
		public static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);
		/// <summary>
		/// Win32 action code that sets the desktop wallpaper.
		/// </summary>
		const int SPI_SETDESKWALLPAPER=20;
		/// <summary>
		/// Flag that stores the new setting in the user profile.
		/// </summary>
		const int SPIF_UPDATEINIFILE=0x01;
		/// <summary>
		/// Flag that broadcasts the settings change to top-level windows; both flags are combined
		/// on every call here.
		/// </summary>
		const int SPIF_SENDWININICHANGE=0x02;

		/// <summary>
		/// The loaded configuration; changes made through this class stay in memory until saveCfg
		/// saves them.
		/// </summary>
		public XmlDocument cfgFile = new XmlDocument();
		string cfgFilename;
		/// <summary>
		/// Scratch field shared by several methods; loadWallpapers and addWallpaper declare locals
		/// of the same name instead.
		/// </summary>
		System.IO.FileInfo fileCheck;
		/// <summary>
		/// These counters are never reset, so every reload hands out new ids: loading three
		/// categories twice gives 0, 1, 2 and then 3, 4, 5.
		/// </summary>
		int categoryIdCounter;
		int wallpaperIdCounter;

		public Wallpaper()
		{
			cfgFilename = Application.StartupPath + "\\zaltetra.xml";

			fileCheck = new FileInfo(cfgFilename);
			// The default file is written only when none exists; loadCfg later reads these
			// attributes, for example a timer interval of 20 and style index 2.
			if (fileCheck.Exists == false)
			{
				using (StreamWriter outfile = new StreamWriter(cfgFilename))
				{
					outfile.Write("<zaltetra>");
					outfile.Write("<configuration language=\"da\" version=\"" + ApplStatics.version() + "\" wallpaperstyle=\"2\" timerinterval=\"20\" activatetimer=\"false\" autostart=\"True\"></configuration>");
					outfile.Write("<categories></categories>");
					outfile.Write("</zaltetra>");
				}
			}
			// XmlDocument.Load throws if the file is not well-formed XML, so a damaged file stops
			// construction.
			cfgFile.Load(cfgFilename);
		}

		/// <summary>
		/// Returns a value as a quoted XPath literal.
		/// </summary>
		private static string xpathLiteral(string _value)
		{
			// A null value is treated as the empty string.
			if (_value == null)
				_value = "";
			// XPath 1.0 literals have no escape sequences, so the quote character is picked to
			// avoid the one the value contains.
			if (_value.IndexOf('\'') < 0)
				return "'" + _value + "'";
			if (_value.IndexOf('"') < 0)
				return "\"" + _value + "\"";
			// With both quote kinds present, the value is split at each single quote and rebuilt
			// with concat: O'Brien "x" becomes concat('O',"'",'Brien "x"').
			return "concat('" + _value.Replace("'", "',\"'\",'") + "')";
		}


		/// <summary>
		/// Changes desktop wallpaper to selected file in _listBox.
		/// </summary>
		public void changeWallpaper(ListBox _listBox, ComboBox _comboBox, ComboBox _comboBoxWallpaperStyle)
		{
			// With nothing selected the method does nothing at all.
			if (_listBox.SelectedIndex >= 0)
			{
				// First save bitmap to zaltetra.bmp
				PictureBox p = new PictureBox();

				WallpaperItem w = (WallpaperItem)_listBox.Items[_listBox.SelectedIndex];
				fileCheck = new FileInfo(w.filename);
				// If the file is missing, no new bitmap is written, and the zaltetra.bmp left by
				// an earlier call, if any, is applied again.
				if (fileCheck.Exists == true)
				{
					// Image.FromFile keeps the source file open until the image is disposed, so
					// the bitmap is saved and then disposed at once.
					p.Image = Image.FromFile(w.filename);
					p.Image.Save(Application.StartupPath + "\\zaltetra.bmp", ImageFormat.Bmp);
					p.Image.Dispose();
				}

				RegistryKey rkDesk;
				// Style index 1 gives tiled (TileWallpaper 1, WallpaperStyle 0); index 0 or -1
				// gives centered (0, 1); any other index, such as 2, gives stretched (0, 2).
				if (_comboBoxWallpaperStyle.SelectedIndex == 1)
				{
					// para_wallpaperStyle = 0: Tiled
					rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true); 
					rkDesk.SetValue("TileWallpaper", "1");
					rkDesk.Close();
					rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true);
					rkDesk.SetValue("WallpaperStyle", "0");
				}
				else 
				{
					rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true); 
					rkDesk.SetValue("TileWallpaper", "0");
					rkDesk.Close();
					if (_comboBoxWallpaperStyle.SelectedIndex == 0 || _comboBoxWallpaperStyle.SelectedIndex == -1)
					{
						// para_wallpaperStyle = 1: Centered
						rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true);
						rkDesk.SetValue("WallpaperStyle", "1");
					}
					else
					{
						// para_wallpaperStyle = 2: Stretched
						rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true);
						rkDesk.SetValue("WallpaperStyle", "2");
					}
				}
				// Closes whichever key was opened last in the branch above.
				rkDesk.Close();

				// The wallpaper is first set to "(None)" and then to zaltetra.bmp; both calls
				// store the value and broadcast the change.
				SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, "(None)", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
				SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, Application.StartupPath + "\\zaltetra.bmp", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
			}
		}

		/// <summary>
		/// Changes desktop wallpaper to file
		/// </summary>
		public void changeWallpaper(string _filename, ComboBox _comboBox, ComboBox _comboBoxWallpaperStyle)
		{
			// First save bitmap to zaltetra.bmp
			PictureBox p = new PictureBox();

			// Same steps as the list-box overload, but driven by a path, with no selection check.
			fileCheck = new FileInfo(_filename);
			if (fileCheck.Exists == true)
			{
				p.Image = Image.FromFile(_filename);
				p.Image.Save(Application.StartupPath + "\\zaltetra.bmp", ImageFormat.Bmp);
				p.Image.Dispose();
			}

			RegistryKey rkDesk;
			if (_comboBoxWallpaperStyle.SelectedIndex == 1)
			{
				// para_wallpaperStyle = 0: Tiled
				rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true); 
				rkDesk.SetValue("TileWallpaper", "1");
				rkDesk.Close();
				rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true);
				rkDesk.SetValue("WallpaperStyle", "0");
			}
			else 
			{
				rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true); 
				rkDesk.SetValue("TileWallpaper", "0");
				rkDesk.Close();
				if (_comboBoxWallpaperStyle.SelectedIndex == 0 || _comboBoxWallpaperStyle.SelectedIndex == -1)
				{
					// para_wallpaperStyle = 1: Centered
					rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true);
					rkDesk.SetValue("WallpaperStyle", "1");
				}
				else
				{
					// para_wallpaperStyle = 2: Stretched
					rkDesk = Registry.CurrentUser.OpenSubKey("Control Panel\\desktop", true);
					rkDesk.SetValue("WallpaperStyle", "2");
				}
			}
			rkDesk.Close();

			SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, "(None)", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
			SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, Application.StartupPath + "\\zaltetra.bmp", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
		}

		/// <summary>
		/// Loads the combobox _comboBoxCategories with content from configuration
		/// </summary>
		public void loadCategories(ComboBox _comboBoxCategories)
		{
			XmlNodeList lst = cfgFile.DocumentElement.SelectNodes("/zaltetra/categories/category");
			int i;

			// Clearing first keeps repeated calls from adding the same categories twice.
			_comboBoxCategories.Items.Clear();

			for (i = 0; i < lst.Count; i++)
			{
				WallpaperCategoryItem category = new WallpaperCategoryItem();
				XmlNode node = lst.Item(i);
				// A category element without a name attribute makes GetNamedItem return null and
				// this line throw.
				category.name = node.Attributes.GetNamedItem("name").Value;
				category.internalId = categoryIdCounter;
				categoryIdCounter++;
	
				_comboBoxCategories.Items.Add(category);
			}
		}

		/// <summary>
		/// Loads the ListBox _listbox with content from configuration based on combobox selection
		/// </summary>
		public void loadWallpapers(ListBox _listBox, ComboBox _comboBox, ContextMenu _notifyMenu)
		{
			int i;

			// Requires a selected category; with SelectedIndex -1 the indexer throws.
			WallpaperCategoryItem category = (WallpaperCategoryItem)_comboBox.Items[_comboBox.SelectedIndex];

			// Category elements sharing a name all match, so their wallpapers are listed together.
			XmlNodeList lst = cfgFile.DocumentElement.SelectNodes("/zaltetra/categories/category[@name=" + xpathLiteral(category.name) + "]/wallpaper");

			// The list box and the tray menu are rebuilt together so both show the same
			// wallpapers.
			_listBox.Items.Clear();
			_notifyMenu.MenuItems.Clear();
			_listBox.Sorted = false;

			for (i = 0; i < lst.Count; i++)
			{
				WallpaperItem wallpaper = new WallpaperItem();
				XmlNode node = lst.Item(i);
				wallpaper.name = node.Attributes.GetNamedItem("name").Value;
				wallpaper.filename = node.Attributes.GetNamedItem("filename").Value;
				wallpaper.internalId = wallpaperIdCounter;
				wallpaperIdCounter++;

				System.IO.FileInfo fileCheck;
				fileCheck = new System.IO.FileInfo(wallpaper.filename);
				// Entries whose file no longer exists are left out of the list and the menu, but
				// their XML elements stay.
				if (fileCheck.Exists == true)
				{
					// The shown name comes from the file on disk, not from the name attribute.
					wallpaper.name = fileCheck.Name;
					// Image size is cached in the XML: the first load opens the image and adds
					// width and height to the element, and later loads only read those attributes;
					// the added attributes are saved only by saveCfg.
					if (node.Attributes.GetNamedItem("width") == null)
					{
						PictureBox p = new PictureBox();
						p.Image = Image.FromFile(wallpaper.filename);
						wallpaper.width = p.Image.Width.ToString();
						wallpaper.height = p.Image.Height.ToString();
						p.Image.Dispose();
						p.Dispose();

						XmlAttribute newAttrib;
						newAttrib = cfgFile.CreateAttribute("width");
						newAttrib.Value = wallpaper.width;
						newAttrib = node.Attributes.Append(newAttrib);
						newAttrib = cfgFile.CreateAttribute("height");
						newAttrib.Value = wallpaper.height;
						newAttrib = node.Attributes.Append(newAttrib);
					}
					else
					{
						wallpaper.width = node.Attributes.GetNamedItem("width").Value;
						wallpaper.height = node.Attributes.GetNamedItem("height").Value;
					}

					// For example "sea.jpg (1024x768)".
					wallpaper.name = wallpaper.name + " (" + wallpaper.width + "x" + wallpaper.height + ")";

					_listBox.Items.Add(wallpaper);
					// The menu text is the full path, which notifyMenu_WallpaperClick reads back
					// as the file to apply.
					_notifyMenu.MenuItems.Add(wallpaper.filename, new EventHandler(notifyMenu_WallpaperClick));
				}
				// Once sorting is on, the list no longer follows XML order, while the menu does;
				// the wallpaper index kept in the configuration refers to the sorted list.
				_listBox.Sorted = true;
			}
		}

		// private functions
		private void notifyMenu_WallpaperClick(object sender, System.EventArgs e)
		{
			// Applies the image named by the clicked tray menu item without touching the registry,
			// so the tile and style values from the last changeWallpaper call stay in force.
			PictureBox p = new PictureBox();
			fileCheck = new FileInfo(((System.Windows.Forms.MenuItem)sender).Text);
			if (fileCheck.Exists == true)
			{
				p.Image = Image.FromFile(((System.Windows.Forms.MenuItem)sender).Text);
				p.Image.Save(Application.StartupPath + "\\zaltetra.bmp", ImageFormat.Bmp);
				p.Image.Dispose();
			}

			SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, "(None)", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
			SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, Application.StartupPath + "\\zaltetra.bmp", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
		}


		/// <summary>
		/// Adds a category to configuration
		/// </summary>
		public void addCategory(string _categoryName)
		{
			// No check is made for an existing category of the same name; lookups by name would
			// then hit the first one.
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/categories");
			XmlNode childNode = cfgFile.CreateNode(XmlNodeType.Element, "category", "");
			XmlAttribute attribute = cfgFile.CreateAttribute("name");
			attribute.Value = _categoryName;
			childNode.Attributes.Append(attribute);

			node.AppendChild(childNode);
		}

		/// <summary>
		/// Adds a wallpaper to configuration
		/// </summary>
		public void addWallpaper(ComboBox _comboBox, string _filename)
		{
			// A path that does not exist is ignored without notice.
			System.IO.FileInfo fileCheck;
			fileCheck = new System.IO.FileInfo(_filename);
			if (fileCheck.Exists == true)
			{
				// Requires a selected category; the wallpaper is added to the first category
				// element with that name.
				WallpaperCategoryItem category = (WallpaperCategoryItem)_comboBox.Items[_comboBox.SelectedIndex];

				XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/categories/category[@name=" + xpathLiteral(category.name) + "]");
				XmlNode childNode = cfgFile.CreateNode(XmlNodeType.Element, "wallpaper", "");
				XmlAttribute attribute = cfgFile.CreateAttribute("name");
				attribute.Value = fileCheck.Name;
				childNode.Attributes.Append(attribute);
				attribute = cfgFile.CreateAttribute("filename");
				attribute.Value = _filename;
				childNode.Attributes.Append(attribute);

				// Width and height are stored now so that loadWallpapers need not open the image
				// again; a file that is not a readable image throws here, before anything is
				// appended.
				PictureBox p = new PictureBox();
				p.Image = Image.FromFile(_filename);
				attribute = cfgFile.CreateAttribute("width");
				attribute.Value = p.Image.Width.ToString();
				childNode.Attributes.Append(attribute);
				attribute = cfgFile.CreateAttribute("height");
				attribute.Value = p.Image.Height.ToString();
				childNode.Attributes.Append(attribute);
				p.Image.Dispose();
				p.Dispose();


				// The element is attached only after all attributes are set, so a failure above
				// leaves the document unchanged.
				node.AppendChild(childNode);
			}
		}

		/// <summary>
		/// Saves the configuration
		/// </summary>
		public void saveCfg(string _sName, string _sKey, string _language, int _category, int _wallpaper, int _wallpaperStyle, decimal _numericTimerInterval, bool _activateTimer, bool _random, bool _randomGroups, bool _autostart, bool _startmini, bool _startchange, bool _blankonexit, decimal _transTask)
		{
			// SetNamedItem replaces an attribute of the same name, so repeated saves overwrite
			// values instead of adding copies.
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/configuration");

			XmlAttribute attribute = cfgFile.CreateAttribute("language");
			attribute.Value = _language;
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("category");
			attribute.Value = _category.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("wallpaper");
			attribute.Value = _wallpaper.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("wallpaperstyle");
			attribute.Value = _wallpaperStyle.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("timerinterval");
			attribute.Value = _numericTimerInterval.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("activatetimer");
			// Booleans are written as "True" or "False", which Convert.ToBoolean in loadCfg reads
			// back.
			attribute.Value = _activateTimer.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("random");
			attribute.Value = _random.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("randomgroups");
			attribute.Value = _randomGroups.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("autostart");
			attribute.Value = _autostart.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("startmini");
			attribute.Value = _startmini.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("startchange");
			attribute.Value = _startchange.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("blankonexit");
			attribute.Value = _blankonexit.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("transtaskbar");
			attribute.Value = _transTask.ToString();
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("regname");
			attribute.Value = _sName;
			node.Attributes.SetNamedItem(attribute);

			attribute = cfgFile.CreateAttribute("regkey");
			attribute.Value = _sKey;
			node.Attributes.SetNamedItem(attribute);

			// Writes the whole document, including categories, wallpapers and any cached image
			// sizes.
			cfgFile.Save(cfgFilename);
		}

		/// <summary>
		/// Removes wallpaper from configuraiton
		/// </summary>
		public void removeWallpaper(ListBox _listBox, ComboBox _comboBox)
		{
			WallpaperCategoryItem category = (WallpaperCategoryItem)_comboBox.Items[_comboBox.SelectedIndex];
			WallpaperItem w = (WallpaperItem)_listBox.Items[_listBox.SelectedIndex];
			// The wallpaper is found by category name and full filename; only the first match is
			// removed, and only in memory.
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/categories/category[@name=" + xpathLiteral(category.name) + "]/wallpaper[@filename=" + xpathLiteral(w.filename) + "]");
			XmlNode pNode = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/categories/category[@name=" + xpathLiteral(category.name) + "]");
			pNode.RemoveChild(node);
		}

		/// <summary>
		/// Removes category from configuration
		/// </summary>
		public void removeCategory(ComboBox _comboBox)
		{
			WallpaperCategoryItem category = (WallpaperCategoryItem)_comboBox.Items[_comboBox.SelectedIndex];
			// Removing the category element also removes every wallpaper inside it.
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/categories/category[@name=" + xpathLiteral(category.name) + "]");
			XmlNode pNode = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/categories");
			pNode.RemoveChild(node);
		}

		/// <summary>
		/// Blanks the desktop wallpaper
		/// </summary>
		public void blankWallpaper()
		{
			// An empty path clears the desktop wallpaper.
			SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, "", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
		}

		/// <summary>
		/// Loads the configuration into various controls
		/// </summary>
		public void loadCfg(ref string _sName, ref string _sKey, ComboBox _comboBoxLanguage, ComboBox _comboBoxCategories, ListBox _listBoxWallpapers, ComboBox _comboBoxWallpaperStyle, NumericUpDown _numericTimerInterval, CheckBox _checkBoxActivateTimer, CheckBox _random, CheckBox _randomGroups, CheckBox _autostart, CheckBox _startmini, CheckBox _startchange, CheckBox _blankOnExit, NumericUpDown _transTask)
		{
			// Each attribute is optional: a missing one leaves its control as it was.
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/configuration");

			XmlNode attributeNode = node.Attributes.GetNamedItem("regname");
			if (attributeNode != null)
			{
				_sName = attributeNode.Value;
			}
			
			RegKey r;
			int iLanguage;
			// regname has been read just above, so r is built from the stored name when one
			// exists.
			r = new RegKey(_sName);

			attributeNode = node.Attributes.GetNamedItem("regkey");
			if (attributeNode != null)
			{
				_sKey = attributeNode.Value;
			}

			attributeNode = node.Attributes.GetNamedItem("language");
			if (attributeNode != null)
			{
				// Any value other than "da" selects index 1.
				if (attributeNode.Value == "da")
					iLanguage = 0;
				else
					iLanguage = 1;
				_comboBoxLanguage.SelectedIndex = iLanguage;
			}

			attributeNode = node.Attributes.GetNamedItem("category");
			if (attributeNode != null)
			{
				// -1 means no category; the category list must already be filled, since an
				// out-of-range index throws.
				if (Convert.ToInt16(attributeNode.Value) != -1)
				{
					_comboBoxCategories.SelectedIndex = Convert.ToInt16(attributeNode.Value);
				}
			}

			attributeNode = node.Attributes.GetNamedItem("wallpaper");
			if (attributeNode != null)
			{
				if (Convert.ToInt16(attributeNode.Value) != -1)
				{
					// The wallpaper index is checked against the list, so when the list is empty
					// or shorter, the selection is simply skipped.
					if (_listBoxWallpapers.Items.Count > Convert.ToInt16(attributeNode.Value))
					{
						_listBoxWallpapers.SelectedIndex = Convert.ToInt16(attributeNode.Value);
					}
				}
			}

			attributeNode = node.Attributes.GetNamedItem("wallpaperstyle");
			if (attributeNode != null)
			{
				_comboBoxWallpaperStyle.SelectedIndex = Convert.ToInt16(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("timerinterval");
			if (attributeNode != null)
			{
				// NumericUpDown throws if the value lies outside its Minimum to Maximum range.
				_numericTimerInterval.Value = Convert.ToInt16(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("activatetimer");
			if (attributeNode != null)
			{
				_checkBoxActivateTimer.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("random");
			if (attributeNode != null)
			{
				_random.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("randomgroups");
			if (attributeNode != null)
			{
				_randomGroups.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("autostart");
			if (attributeNode != null)
			{
				_autostart.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("startmini");
			if (attributeNode != null)
			{
				// regkey was read above; the stored startmini value is applied only when
				// ValidateKey accepts it, and otherwise the check box keeps its state.
				if (r.ValidateKey(_sKey))
					_startmini.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("startchange");
			if (attributeNode != null)
			{
				_startchange.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("blankonexit");
			if (attributeNode != null)
			{
				_blankOnExit.Checked = Convert.ToBoolean(attributeNode.Value);
			}

			attributeNode = node.Attributes.GetNamedItem("transtaskbar");
			if (attributeNode != null)
			{
				_transTask.Value = Convert.ToDecimal(attributeNode.Value);
			}
		}

		/// <summary>
		/// returns language from configuration
		/// </summary>
		public string language()
		{
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/configuration");

			// Throws if the language attribute is absent; the default file always has one.
			return node.Attributes.GetNamedItem("language").Value;
		}

		/// <summary>
		/// Upgrades the configuration from versions 0.10 and 0.32 to 1.00
		/// </summary>
		public void upgrade()
		{
			// Steps are chained: a 0.10 file gets wallpaperstyle 2 and becomes 0.32, then gets
			// language "da" and becomes 1.00. Other versions are left alone, and nothing is saved
			// here.
			XmlNode node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/configuration");

			string ver = node.Attributes.GetNamedItem("version").Value;

			// upgrade from 0.10
			if (ver == "0.10")
			{
				 node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/configuration");
				 XmlAttribute attribute = cfgFile.CreateAttribute("wallpaperstyle");
				 attribute.Value = "2";
				 node.Attributes.SetNamedItem(attribute);

				 attribute = cfgFile.CreateAttribute("version");
				 attribute.Value = "0.32";
				 // Updating ver lets the 0.32 step below run in the same call.
				 ver = attribute.Value;
				 node.Attributes.SetNamedItem(attribute);
			}

			// upgrade from 0.32
			if (ver == "0.32")
			{
				node = cfgFile.DocumentElement.SelectSingleNode("/zaltetra/configuration");
				// Overwrites any language already present with "da".
				XmlAttribute attribute = cfgFile.CreateAttribute("language");
				attribute.Value = "da";
				node.Attributes.SetNamedItem(attribute);

				attribute = cfgFile.CreateAttribute("version");
				attribute.Value = "1.00";
				node.Attributes.SetNamedItem(attribute);
			}
		}
	}
}
