/*
 * A wallpaper entry with file, size strings and id; lists show its name.
 */
namespace ZalteTra
{
	public class WallpaperItem
	{
		public string name;
		public string filename;
		public string width;
		public string height;
		public int internalId;

		public override string ToString()
		{
			return name;
		}
	}
}
