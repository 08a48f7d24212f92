/*
 * Opens a window whose only content is a GPSPosition panel docked to fill it, preloaded with
 * sample position, status and bottom readouts.
 */
using System;
using System.Windows.Forms;
namespace Torrimex.Navsuite.Applications.Position.Example
{
	// A host form with one position panel filling it.
	public class ExampleForm : Form
	{
		public ExampleForm()
		{
			this.Text = "GPS position";
			// The docked panel takes this client size, 463x397, whose layout the tests measure:
			// margin 9, gap 4, two 445x166 displays.
			this.ClientSize = new System.Drawing.Size(463, 397);
			GPSPosition position = new GPSPosition();
			position.Dock = DockStyle.Fill;
			position.SetBottomLabels("Speed", "Course");
			position.UpdateTop("52°22.512'N", "004°53.907'E");
			position.UpdateMiddle("3D fix", "12:34:56");
			position.UpdateBottom("5.4 kn", "1.2 nm", "231°", "08");
			this.Controls.Add(position);
			position.Invalidate();
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
