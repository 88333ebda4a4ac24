/*
 * Runs an empty Windows Forms window as the application's only form.
 */
using Northwoods.Go;
using System.Windows.Forms;

namespace MinimalApp
{
	public class MinimalApp : Form
	{
		static void Main()
		{
			GoView.VersionName = "YOUR_GO_LICENSE_KEY";
			// Blocks until that window is closed.
			Application.Run(new MinimalApp());
		}
	}
}
