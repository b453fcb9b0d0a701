using System;
using System.Windows.Forms;

namespace ZalteTra
{
	/// <summary>
	/// A dialog that asks for one line of text.
	/// </summary>
	public class InputBox : Form
	{
		Label labelPrompt = new Label();
		TextBox textBoxInput = new TextBox();
		Button buttonOK = new Button();
		Button buttonCancel = new Button();
		InputBoxValidatingHandler validator;

		InputBox(string _prompt, string _title, InputBoxValidatingHandler _validator)
		{
			validator = _validator;
			Text = _title;
			ClientSize = new System.Drawing.Size(300, 100);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			labelPrompt.SetBounds(10, 10, 280, 20);
			labelPrompt.Text = _prompt;
			textBoxInput.SetBounds(10, 35, 280, 20);
			buttonOK.SetBounds(130, 65, 75, 25);
			buttonOK.Text = "OK";
			buttonOK.Click += new EventHandler(buttonOK_Click);
			buttonCancel.SetBounds(215, 65, 75, 25);
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { labelPrompt, textBoxInput, buttonOK, buttonCancel });
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
		}

		/// <summary>
		/// Shows the dialog and returns the accepted text, or "" on Cancel.
		/// </summary>
		public static string Show(string prompt, string title, InputBoxValidatingHandler validator)
		{
			using (InputBox box = new InputBox(prompt, title, validator))
			{
				if (box.ShowDialog() == DialogResult.OK)
					return box.textBoxInput.Text;
				return "";
			}
		}

		// The dialog closes only when the validator lets the text through.
		private void buttonOK_Click(object sender, EventArgs e)
		{
			InputBoxValidatingArgs args = new InputBoxValidatingArgs();
			args.Text = textBoxInput.Text;
			validator(this, args);
			if (args.Cancel)
				MessageBox.Show(args.Message, Text);
			else
				DialogResult = DialogResult.OK;
		}
	}

	/// <summary>
	/// The text entered in an InputBox; the handler sets Cancel and Message to refuse it.
	/// </summary>
	public class InputBoxValidatingArgs : EventArgs
	{
		public string Text;
		public string Message;
		public bool Cancel;
	}

	/// <summary>
	/// Signature for handlers that validate the text entered in an InputBox.
	/// </summary>
	public delegate void InputBoxValidatingHandler(object sender, InputBoxValidatingArgs e);
}
