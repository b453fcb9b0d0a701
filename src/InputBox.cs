using System.Windows.Forms;

namespace ZalteTra
{
	/// <summary>
	/// Signature for handlers that validate the text entered in an InputBox.
	/// </summary>
	public delegate void InputBoxValidatingHandler(object sender, InputBoxValidatingArgs e);
}
