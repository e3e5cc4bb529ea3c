/*
 * These tests drive the connection dialog end to end. They cover saving, listing, copying and
 * deleting connections in the registry, testing a login, and uploading to the local server by
 * dropping onto labels. They also run the program as a droplet in a child process. Each test
 * checks a visible result in the controls, in registry values or in the server's folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FtpDroplet.Tests
{
	/// <summary>One test a job of ../shared/JOBS.md.</summary>
	public class JobTests : FormTest
	{
		public JobTests(FtpServer server) : base(server) { }

		[Fact]
		public void NewAndSaveStoresConnectionAndListsItAgain()
		{
			ConnectionSettingsForm form = Open();
			Click(form, "New");
			Set(form, "ConnectionName", "Local");
			Connect(form, "/www");
			Click(form, "Save");
			Assert.Equal("Local", Get<ListBox>(form, "Connections").SelectedItem);
			// A first connection on an empty registry lands in slot Config-0.
			Assert.Equal("/www", Registry.CurrentUser.OpenSubKey(Key + @"\Config-0").GetValue("Root"));
			form.Close();

			// Opening a second dialog shows that the list is read back from the registry rather
			// than kept in memory.
			Assert.Equal(new[] { "Local" }, Get<ListBox>(Open(), "Connections").Items.Cast<string>());
		}

		[Fact]
		public void SelectLoadsFieldsAndCheckBoxes()
		{
			SaveConfig(0, "Plain", "Host", "plain.example", "ShowResult", "True");
			// The test expects lowercase "true" as well as "True" to check a box.
			SaveConfig(1, "Other", "Host", "other.example", "ShowResult", "False", "Overwrite", "true");
			ConnectionSettingsForm form = Open();
			Get<ListBox>(form, "Connections").SelectedIndex = 1;
			Assert.Equal("other.example", Text(form, "Host"));
			Assert.False(Get<CheckBox>(form, "ShowResult").Checked);
			Assert.True(Get<CheckBox>(form, "Overwrite").Checked);
			// Switching back shows that selecting a connection reloads every field instead of
			// keeping the previous values.
			Get<ListBox>(form, "Connections").SelectedIndex = 0;
			Assert.Equal("Plain", Text(form, "ConnectionName"));
			Assert.True(Get<CheckBox>(form, "ShowResult").Checked);
		}

		[Fact]
		public void ClearEmptiesFieldsAndResetsPort()
		{
			ConnectionSettingsForm form = Open();
			Connect(form, "/www");
			Check(form, "PutClipboard", true);
			Click(form, "Clear");
			Assert.Equal("", Text(form, "Host"));
			Assert.Equal("", Text(form, "Root"));
			// The test expects Clear to set Port back to 21 rather than leave it empty.
			Assert.Equal("21", Text(form, "Port"));
			Assert.False(Get<CheckBox>(form, "PutClipboard").Checked);
		}

		[Fact]
		public void CopyDuplicatesIntoFreeSlot()
		{
			SaveConfig(0, "Local", "Host", "127.0.0.1");
			ConnectionSettingsForm form = Open();
			Get<ListBox>(form, "Connections").SelectedIndex = 0;
			// Slot 0 is taken, so the copy goes to Config-1 and is selected under the fixed name.
			Click(form, "Copy");
			Assert.Equal("Duplicated Connection", Get<ListBox>(form, "Connections").SelectedItem);
			RegistryKey copy = Registry.CurrentUser.OpenSubKey(Key + @"\Config-1");
			Assert.Equal("Duplicated Connection", copy.GetValue("Name"));
			Assert.Equal("127.0.0.1", copy.GetValue("Host"));
		}

		[Fact]
		public void DeleteMovesHigherSlotsDown()
		{
			SaveConfig(0, "A");
			SaveConfig(1, "B");
			SaveConfig(2, "C", "Host", "c.example", "Overwrite", "True", "Droplet", "/c.exe");
			ConnectionSettingsForm form = Open();
			Get<ListBox>(form, "Connections").SelectedIndex = 1;
			// Deleting slot 1 of three must move slot 2 down to 1 with all its values and leave no
			// Config-2.
			Click(form, "Delete");
			Assert.Equal(new[] { "A", "C" }, Get<ListBox>(form, "Connections").Items.Cast<string>());
			RegistryKey moved = Registry.CurrentUser.OpenSubKey(Key + @"\Config-1");
			Assert.Equal(new object[] { "C", "c.example", "True", "/c.exe" }, new[] { "Name", "Host", "Overwrite", "Droplet" }.Select(n => moved.GetValue(n)));
			Assert.Null(Registry.CurrentUser.OpenSubKey(Key + @"\Config-2"));
		}

		[Fact]
		public void TestConnectionSucceeds()
		{
			ConnectionSettingsForm form = Open();
			Connect(form);
			Assert.Equal("Test succeeded", ClickForMessage(form, "Test"));
		}

		[Fact]
		public void DropUploadsFilesAndFoldersIntoRootAndSubDirectory()
		{
			// The remote folders are created first. The upload target is Root joined with
			// SubDirectory, here /www/files.
			Directory.CreateDirectory(Path.Combine(Server.Root, "www", "files"));
			ConnectionSettingsForm form = Open();
			Connect(form, "/www", "files");
			LocalFile("dropdir/sub/f.txt", "f");
			// One drop holds a file and a folder, and the folder's nested sub folder must be
			// recreated remotely.
			Drop(form, "TestDrop", LocalFile("a.txt", "a"), Path.Combine(Local, "dropdir"));
			Assert.Equal("File Upload succeeded", Text(form, "TestDrop"));
			Assert.Equal("a", Remote("www/files/a.txt"));
			Assert.Equal("f", Remote("www/files/dropdir/sub/f.txt"));
		}

		[Fact]
		public void ResultsWindowCountsWhatADropSent()
		{
			ConnectionSettingsForm form = Open();
			Connect(form);
			Check(form, "ShowResult", true);
			string folder = Path.GetDirectoryName(LocalFile("dropdir/c.txt", "ccc"));
			// Expected counts: a.txt, b.txt and c.txt make 3 files, dropdir is the 1 created
			// directory, and 1+2+3 = 6 bytes. c.txt is sent last, so ActualFile shows it.
			Drop(form, "TestDrop", LocalFile("a.txt", "a"), LocalFile("b.txt", "bb"), folder);
			ResultsForm results = Get<ResultsForm>(form, "results");
			Assert.True(results.Visible);
			Assert.Equal(new[] { "File Upload succeeded", "c.txt", "3", "1", "6" }, new[] { "Status", "ActualFile", "Files", "Directories", "Bytes" }.Select(n => Text(results, n)));
		}

		[Fact]
		public void DropBindsDroplet()
		{
			ConnectionSettingsForm form = Open();
			// Dropping an executable onto DropletDrop binds it, and the label shows only its file
			// name.
			Drop(form, "DropletDrop", "/opt/droplets/upload.exe");
			Assert.Equal("/opt/droplets/upload.exe", Text(form, "Droplet"));
			Assert.Equal("Selected Droplet : upload.exe", Text(form, "DropletDrop"));
		}

		[Theory]
		[InlineData("False")]
		[InlineData("True")]
		public void DropletRunUploadsArgumentsAndExits(string showResult)
		{
			// The built program is both the process launched and the droplet bound to slot 0, so
			// starting it with arguments uploads them through that slot.
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FtpDroplet.exe");
			SaveConfig(0, "Local", "Host", "127.0.0.1", "Port", Server.Port.ToString(), "User", "demo", "Password", "secret", "Droplet", exe, "ShowResult", showResult);
			string folder = Path.GetDirectoryName(LocalFile("dropdir/g.txt", "g"));
			Stopwatch watch = Stopwatch.StartNew();
			// Each path is quoted so that folders with spaces pass as single arguments.
			Process run = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + LocalFile("a.txt", "a") + "\" \"" + folder + "\"") { UseShellExecute = false });
			Assert.True(run.WaitForExit(30000));
			// The test expects a run that shows results to last at least three seconds and a run
			// without them to finish sooner.
			Assert.Equal(showResult == "True", watch.Elapsed.TotalSeconds >= 3);
			Assert.Equal("a", Remote("a.txt"));
			Assert.Equal("g", Remote("dropdir/g.txt"));
			if(showResult == "True")
			{
				// In this process too: the results window is shown by the thread that fills it.
				SaveConfig(0, "Local", "Droplet", typeof(ConnectionSettingsForm).Assembly.Location, "ShowResult", "True");
				ResultsForm results = Get<ResultsForm>(new ConnectionSettingsForm(new[] { "" }), "results");
				// Visible with no Invoke required means the window lives on this test's own
				// thread.
				Assert.True(results.Visible && !results.InvokeRequired);
			}
		}

		[Fact]
		public void HomepageLinkOpensBrowser()
		{
			string stubs = AppDomain.CurrentDomain.BaseDirectory;
			// This walks up from the output folder until a parent holds a stubs folder, then puts
			// that folder first on PATH so its programs are found before installed ones.
			while(!Directory.Exists(Path.Combine(stubs, "stubs")))
				stubs = Path.GetDirectoryName(stubs.TrimEnd('/'));
			Environment.SetEnvironmentVariable("PATH", Path.Combine(stubs, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
			string log = Path.Combine(Path.GetTempPath(), "IExplore.log");
			File.Delete(log);
			ConnectionSettingsForm form = Open();
			LinkLabel link = Get<LinkLabel>(form, "linkLabel1");
			// The link's click handler is raised directly, and the test then waits up to five
			// seconds for the launched program to write its log.
			typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
			for(int i = 0; i < 50 && !File.Exists(log); i++)
				System.Threading.Thread.Sleep(100);
			Assert.Equal("http://www.northwindlabs.example", File.ReadAllText(log).Trim());
			// The dialog must stay open after the link is opened.
			Assert.False(form.IsDisposed);
		}

		[Fact]
		public void CloseClosesDialog()
		{
			ConnectionSettingsForm form = Open();
			// CloseWindow must dispose the form, not merely hide it.
			Click(form, "CloseWindow");
			Assert.True(form.IsDisposed);
		}
	}
}
