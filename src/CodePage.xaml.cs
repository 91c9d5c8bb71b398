/*
 * Shows the code held by InfoWindow in a focused text box; on OK it refreshes the idle timeout and
 * then closes the hosting window.
 */
using System.Windows;
using System.Windows.Controls;

namespace App.Signing
{
	public sealed partial class CodePage : UserControl
	{
		public CodePage()
		{
			InitializeComponent();
			codeTextBox.Text = InfoWindow.Code;
		}

		private void pgKod_Loaded(object sender, RoutedEventArgs e)
		{
			codeTextBox.Focus();
		}

		private void btn_ok_Click(object sender, RoutedEventArgs e)
		{
			OK();
		}

		private void OK()
		{
			SignerApp.UpdateIdleTimeout();
			Window.GetWindow(this).Close();
		}

	}
}
