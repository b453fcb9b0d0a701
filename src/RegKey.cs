using System;
using System.Security.Cryptography;
using System.Text;

namespace ZalteTra
{
	public class RegKey
	{
		string name;

		public RegKey(string _name)
		{
			name = _name;
		}

		/// <summary>
		/// True only when _key is the one-way hash of the registered name, in any case.
		/// </summary>
		public bool ValidateKey(string _key)
		{
			if (String.IsNullOrEmpty(name) || String.IsNullOrEmpty(_key))
				return false;

			byte[] hash;
			using (SHA256 sha = SHA256.Create())
			{
				hash = sha.ComputeHash(Encoding.UTF8.GetBytes(name));
			}
			return String.Equals(BitConverter.ToString(hash).Replace("-", ""), _key, StringComparison.OrdinalIgnoreCase);
		}
	}
}
