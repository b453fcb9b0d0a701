/*
 * A category entry; ToString gives the name that combo boxes show.
 */
namespace ZalteTra
{
	public class WallpaperCategoryItem
	{
		public string name;
		public int internalId;

		public override string ToString()
		{
			return name;
		}
	}
}
