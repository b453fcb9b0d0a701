namespace ZalteTra
{
	public class ApplStatics
	{
		/// <summary>
		/// Returns the program's version, the one upgrade() brings old config files to.
		/// </summary>
		public static string version()
		{
			return "1.00";
		}
	}
}
