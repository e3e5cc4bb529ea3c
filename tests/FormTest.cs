/*
 * The FtpServer fixture runs one local FTP server on a free port for the whole collection.
 * FormTest gives each test a cleared registry, an emptied server folder and a new local temp
 * folder. The helpers reach the dialog's private controls by field name through reflection, set
 * text and check boxes, and click buttons. Drops are simulated by raising OnDragDrop on a label.
 * ClickForMessage catches the modal message box a click opens by polling the open forms from a
 * timer, which keeps firing while the box runs its own message loop.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FtpDroplet.Tests
{
	/// <summary>A pyftpdlib server on 127.0.0.1, user demo / secret, serving a folder of its own.</summary>
	public class FtpServer : IDisposable
	{
		/// <summary>
		/// Each server instance serves its own folder under the temp path, named by a new GUID.
		/// </summary>
		public readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
		public readonly int Port;
		private Process process;

		public FtpServer() : this(FreePort()) { }

		internal FtpServer(int port)
		{
			Port = port;
			// The shell's exec replaces the shell with the Python process, so Kill in Dispose
			// stops the server itself. The server's error output is discarded.
			process = Process.Start(new ProcessStartInfo("/bin/sh", "-c 'exec /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p " + port + " -w -d " + Root + " -u demo -P secret 2>/dev/null'") { UseShellExecute = false });
			// This polls up to 100 times at 100 ms, about ten seconds, until the port accepts a
			// connection. If it never does, the constructor still returns, and the tests then fail
			// when they connect.
			for(int i = 0; i < 100; i++)
			{
				try { new TcpClient("127.0.0.1", port).Close(); return; }
				catch(SocketException) { System.Threading.Thread.Sleep(100); }
			}
		}

		/// <summary>
		/// Binding to port 0 lets the OS choose an unused port. The listener is stopped before
		/// returning, so the port is free again for the server or for a test that needs a port
		/// nobody listens on.
		/// </summary>
		public static int FreePort()
		{
			TcpListener listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
			listener.Start();
			int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	/// <summary>
	/// Every class in the "ftp" collection shares the one FtpServer, and xUnit runs a collection's
	/// tests one after another.
	/// </summary>
	[CollectionDefinition("ftp")]
	public class FtpCollection : ICollectionFixture<FtpServer> { }

	/// <summary>
	/// Opens the dialog as Main does and works it through its controls. Every test starts with no
	/// saved connection (the registry lives under the test run's own HOME) and an empty server.
	/// </summary>
	[Collection("ftp")]
	public abstract class FormTest
	{
		protected const string Key = @"Software\Voyager Project\FtpDroplet";
		protected readonly FtpServer Server;
		protected readonly string Local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

		protected FormTest(FtpServer server)
		{
			Server = server;
			// Passing false means no exception is thrown when the key does not exist yet.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Voyager Project", false);
			// The server folder is shared across tests, so it is emptied here because each test
			// expects an empty server.
			foreach(string dir in Directory.GetDirectories(server.Root))
				Directory.Delete(dir, true);
			foreach(string file in Directory.GetFiles(server.Root))
				File.Delete(file);
		}

		/// <summary>Stores a connection as SaveConfig does: every value present, empty unless given.</summary>
		protected static void SaveConfig(int id, string name, params string[] values)
		{
			// Connection slots are numbered subkeys: Config-0, Config-1 and so on.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(Key + @"\Config-" + id);
			foreach(string value in new[] { "Host", "Port", "User", "Password", "Root", "Path", "Url", "ShowTransfer", "ShowResult", "PutClipboard", "Overwrite", "Droplet" })
				key.SetValue(value, "");
			key.SetValue("Name", name);
			// values holds name/value pairs. For example, ("Host", "h", "Port", "21") sets Host to
			// h and Port to 21.
			for(int i = 0; i < values.Length; i += 2)
				key.SetValue(values[i], values[i + 1]);
			key.Close();
		}

		protected static ConnectionSettingsForm Open(params string[] args)
		{
			ConnectionSettingsForm form = new ConnectionSettingsForm(args);
			// Show creates the window without blocking, unlike Application.Run, so the test keeps
			// control of the thread.
			form.Show();
			return form;
		}

		protected static T Get<T>(object owner, string field)
		{
			// This reads an instance field of the owner's runtime type, private or not. A
			// misspelled name makes GetField return null, and the call then throws.
			return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		protected static string Text(Form form, string field)
		{
			return Get<Control>(form, field).Text;
		}

		protected static void Set(Form form, string field, string text)
		{
			Get<TextBox>(form, field).Text = text;
		}

		protected static void Check(Form form, string field, bool value)
		{
			Get<CheckBox>(form, field).Checked = value;
		}

		protected static void Click(Form form, string button)
		{
			Get<Button>(form, button).PerformClick();
		}

		/// <summary>Fills the connection fields for the test server, Root and SubDirectory as given.</summary>
		protected void Connect(Form form, string root = "", string path = "")
		{
			Set(form, "Host", "127.0.0.1");
			Set(form, "Port", Server.Port.ToString());
			Set(form, "User", "demo");
			Set(form, "Password", "secret");
			Set(form, "Root", root);
			Set(form, "Path", path);
		}

		protected static void Drop(Form form, string label, params string[] paths)
		{
			// The paths are wrapped in a FileDrop data object, the format a drag of files carries.
			DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.All, DragDropEffects.Move);
			// Calling the protected OnDragDrop directly raises the label's DragDrop handlers
			// without a real drag.
			typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Get<Label>(form, label), new object[] { e });
		}

		/// <summary>Clicks the button and returns the text of the message box it shows, closing it.</summary>
		protected static string ClickForMessage(Form form, string button)
		{
			string text = null;
			// A Forms Timer ticks on the UI thread, so the modal box's own message loop keeps
			// servicing it.
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				foreach(Form open in Application.OpenForms)
					if(open.GetType().Name == "MessageBoxForm")
					{
						text = Get<string>(open, "msgbox_text");
						timer.Stop();
						open.Close();
						return;
					}
			};
			timer.Start();
			Click(form, button);
			// If no box appeared, text stays null and that is what the caller gets back.
			timer.Stop();
			return text;
		}

		protected string LocalFile(string relative, string content)
		{
			string file = Path.Combine(Local, relative);
			// Parent folders are created so relative paths such as "dropdir/sub/f.txt" work.
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, content);
			return file;
		}

		protected string Remote(string relative)
		{
			string file = Path.Combine(Server.Root, relative);
			// null means the file is absent on the server, which is distinct from an empty file.
			return File.Exists(file) ? File.ReadAllText(file) : null;
		}
	}
}
