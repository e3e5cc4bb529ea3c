using System;
using System.Windows.Forms;

namespace FtpDroplet
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			ConnectionSettingsForm form = new ConnectionSettingsForm(args);
			// A droplet run without the results window closes the form in its constructor.
			if(!form.IsDisposed)
				Application.Run(form);
		}
	}
}
