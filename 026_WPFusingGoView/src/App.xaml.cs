/*
 * Sets up Windows Forms support when the WPF application starts, so hosted Windows Forms controls
 * and dialogs draw with visual styles.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace WPFusingGoView
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);
			System.Windows.Forms.Application.EnableVisualStyles();
			// Lets modeless Windows Forms forms opened from this WPF application receive keyboard
			// input through the WPF message loop.
			WindowsFormsHost.EnableWindowsFormsInterop();
		}
	}
}
