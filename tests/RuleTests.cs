/*
 * These tests cover the dialog's edge rules. They check which registry slot new and copied
 * connections take and how failed tests are reported. They check when existing remote files and
 * folders are skipped or overwritten, the fallback to port 21, how Root and SubDirectory are
 * joined, the clipboard address, and starting an executable that no connection binds.
 */
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace FtpDroplet.Tests
{
	/// <summary>The rules and error paths the jobs rest on.</summary>
	public class RuleTests : FormTest
	{
		public RuleTests(FtpServer server) : base(server) { }

		[Fact]
		public void SaveOfNewConnectionAndCopyTakeFirstFreeSlot()
		{
			// Slots 1 and 2 are gaps: Save fills 1, Copy fills 2, and Config-3 is left untouched.
			foreach(int id in new[] { 0, 3, 4, 5 })
				SaveConfig(id, "Config " + id);
			ConnectionSettingsForm form = Open();
			Click(form, "New");
			Set(form, "ConnectionName", "Fresh");
			Click(form, "Save");
			Click(form, "Copy");
			Assert.Equal("Fresh", Registry.CurrentUser.OpenSubKey(Key + @"\Config-1").GetValue("Name"));
			Assert.Equal("Duplicated Connection", Registry.CurrentUser.OpenSubKey(Key + @"\Config-2").GetValue("Name"));
			Assert.Equal("Config 3", Registry.CurrentUser.OpenSubKey(Key + @"\Config-3").GetValue("Name"));
		}

		[Fact]
		public void TestReportsWhyItFailed()
		{
			ConnectionSettingsForm form = Open();
			Connect(form);
			Set(form, "Password", "wrong");
			// 530 is the FTP reply to a refused login, and the message must carry it right after
			// the newline.
			Assert.StartsWith("Test failed :\n530", ClickForMessage(form, "Test"));
			// Nothing listens on a freshly freed port, so the test fails at the connection itself
			// and only the prefix is checked.
			Set(form, "Port", FtpServer.FreePort().ToString());
			Assert.StartsWith("Test failed :\n", ClickForMessage(form, "Test"));
		}

		[Fact]
		public void ExistingFileIsSkippedUnlessOverwriteOrEmpty()
		{
			// A non-empty remote file is kept without Overwrite, while the empty e.txt counts as
			// absent and is replaced.
			File.WriteAllText(Path.Combine(Server.Root, "a.txt"), "old");
			File.WriteAllText(Path.Combine(Server.Root, "e.txt"), "");
			ConnectionSettingsForm form = Open();
			Connect(form);
			Drop(form, "TestDrop", LocalFile("a.txt", "new"), LocalFile("e.txt", "new"));
			Assert.Equal("File Upload succeeded", Text(form, "TestDrop"));
			Assert.Equal("old", Remote("a.txt"));
			Assert.Equal("new", Remote("e.txt"));
			Check(form, "Overwrite", true);
			Drop(form, "TestDrop", LocalFile("a.txt", "new"));
			Assert.Equal("new", Remote("a.txt"));
		}

		[Fact]
		public void ExistingFolderGetsNewFilesAndOverwriteReplacesOldOnes()
		{
			// With the folder already on the server, new files go into it, and existing ones are
			// only replaced once Overwrite is set.
			Directory.CreateDirectory(Path.Combine(Server.Root, "dropdir"));
			File.WriteAllText(Path.Combine(Server.Root, "dropdir", "a.txt"), "old");
			LocalFile("dropdir/a.txt", "new");
			LocalFile("dropdir/g.txt", "g");
			ConnectionSettingsForm form = Open();
			Connect(form);
			Drop(form, "TestDrop", Path.Combine(Local, "dropdir"));
			Assert.Equal("File Upload succeeded", Text(form, "TestDrop"));
			Assert.Equal("old", Remote("dropdir/a.txt"));
			Assert.Equal("g", Remote("dropdir/g.txt"));
			Check(form, "Overwrite", true);
			Drop(form, "TestDrop", Path.Combine(Local, "dropdir"));
			Assert.Equal("File Upload succeeded", Text(form, "TestDrop"));
			Assert.Equal("new", Remote("dropdir/a.txt"));
		}

		[Fact]
		public void PortFallsBackTo21AndRootJoinsSubDirectory()
		{
			// A server on the standard port shows that an empty Port field falls back to 21.
			using(FtpServer server21 = new FtpServer(21))
			{
				Directory.CreateDirectory(Path.Combine(server21.Root, "www", "files"));
				ConnectionSettingsForm form = Open();
				// A Root without a leading slash is still joined with SubDirectory as www/files.
				Connect(form, "www", "files");
				Set(form, "Port", "");
				Assert.Equal("Test succeeded", ClickForMessage(form, "Test"));
				// A non-numeric port also falls back to 21.
				Set(form, "Port", "ftp");
				Drop(form, "TestDrop", LocalFile("a.txt", "a"));
				Assert.Equal("a", File.ReadAllText(Path.Combine(server21.Root, "www", "files", "a.txt")));
			}
		}

		[Fact]
		public void ClipboardGetsAddressOfFileAndFolder()
		{
			Directory.CreateDirectory(Path.Combine(Server.Root, "www", "files"));
			ConnectionSettingsForm form = Open();
			Connect(form, "/www", "files");
			Set(form, "Url", "http://example.test/www");
			Check(form, "PutClipboard", true);
			Drop(form, "TestDrop", LocalFile("a.txt", "a"));
			Assert.Equal("http://example.test/www/files/a.txt", Clipboard.GetText());
			LocalFile("dropdir/g.txt", "g");
			Drop(form, "TestDrop", Path.Combine(Local, "dropdir"));
			// For a dropped folder, the address names the folder itself.
			Assert.Equal("http://example.test/www/files/dropdir", Clipboard.GetText());
		}

		[Fact]
		public void UnboundExeWithArgumentsOpensDialog()
		{
			// The only slot is bound to another executable, so starting with an argument matches
			// no droplet and the dialog opens instead of closing.
			SaveConfig(0, "Other", "Droplet", "/opt/droplets/other.exe");
			ConnectionSettingsForm form = Open(LocalFile("a.txt", "a"));
			Assert.False(form.IsDisposed);
			Assert.Equal("Other", Get<ListBox>(form, "Connections").Items[0]);
		}
	}
}
