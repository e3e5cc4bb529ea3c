/*
 * Manages FTP connection profiles kept as numbered Config-N subkeys of the FtpDroplet key under
 * HKEY_CURRENT_USER, and uploads files or folders with them. When arguments are passed, the
 * constructor finds the profile whose Droplet value equals this executable's path and loads it
 * into the text boxes. It then uploads each argument and closes, either at once or after a
 * 3-second timer while the results window stays up. Without arguments the form lists profiles:
 * selecting one fills the fields, Save, Copy and Delete write the registry, and the test drop area
 * uploads with whatever the fields hold. The upload methods read every setting straight from the
 * controls and share one FTP client, so a profile must be loaded into the fields before uploading.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using FtpLib;

namespace FtpDroplet
{
	/// <summary>
	/// Summary description for ConnectionSettingsForm.
	/// </summary>
	public class ConnectionSettingsForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns HideTimer, which is created with this container, so disposing the form also
		/// disposes the timer.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ListBox Connections;
		private System.Windows.Forms.TextBox ConnectionName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Button Save;
		private System.Windows.Forms.Button Clear;
		private System.Windows.Forms.Button Test;
		private System.Windows.Forms.TextBox Host;
		private System.Windows.Forms.TextBox User;
		private System.Windows.Forms.TextBox Password;
		private System.Windows.Forms.TextBox Root;
		private System.Windows.Forms.TextBox Path;
		private System.Windows.Forms.Button New;
		private System.Windows.Forms.CheckBox PutClipboard;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox Url;
		private System.Windows.Forms.Button CloseWindow;
		private System.Windows.Forms.Label DropletDrop;
		private System.Windows.Forms.Label TestDrop;
		private System.Windows.Forms.CheckBox ShowResult;
		private System.Windows.Forms.CheckBox ShowTransfer;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button Delete;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox Port;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox Droplet;
		private System.Windows.Forms.Button SelectDroplet;
		private System.Windows.Forms.OpenFileDialog OpenDroplet;
		private System.Windows.Forms.CheckBox Overwrite;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Button Copy;
		private System.ComponentModel.BackgroundWorker ResultsWorker;
		private System.Windows.Forms.Timer HideTimer;
		/// <summary>
		/// Set only in argument mode; Load, Shown, VisibleChanged and Layout then re-hide the form
		/// whenever the caller shows it.
		/// </summary>
		private bool Hidden;

		/// <summary>
		/// Single FTP client shared by Test_Click, UploadFile, UploadDirectory and
		/// RecurseDirectory; each entry point sets host, port, user, password and remote path
		/// before login, and calls close before it returns.
		/// </summary>
		private FtpLib.FTPFactory ftp = new FtpLib.FTPFactory();
		/// <summary>
		/// One results window reused for every batch; ClearStatus, SetStatus, the counters and its
		/// timer are driven from the upload code.
		/// </summary>
		private ResultsForm results = new ResultsForm();

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// HideTimer gets its 3000 ms interval here, but its Tick handler is only attached by the
		/// constructor in argument mode; CancelButton makes Escape act like the Close button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionSettingsForm));
			this.label1 = new System.Windows.Forms.Label();
			this.Connections = new System.Windows.Forms.ListBox();
			this.ConnectionName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.Save = new System.Windows.Forms.Button();
			this.Clear = new System.Windows.Forms.Button();
			this.Test = new System.Windows.Forms.Button();
			this.Host = new System.Windows.Forms.TextBox();
			this.User = new System.Windows.Forms.TextBox();
			this.Password = new System.Windows.Forms.TextBox();
			this.Root = new System.Windows.Forms.TextBox();
			this.Path = new System.Windows.Forms.TextBox();
			this.New = new System.Windows.Forms.Button();
			this.PutClipboard = new System.Windows.Forms.CheckBox();
			this.label8 = new System.Windows.Forms.Label();
			this.Url = new System.Windows.Forms.TextBox();
			this.CloseWindow = new System.Windows.Forms.Button();
			this.DropletDrop = new System.Windows.Forms.Label();
			this.TestDrop = new System.Windows.Forms.Label();
			this.ShowResult = new System.Windows.Forms.CheckBox();
			this.ShowTransfer = new System.Windows.Forms.CheckBox();
			this.label11 = new System.Windows.Forms.Label();
			this.Delete = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.Port = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.Droplet = new System.Windows.Forms.TextBox();
			this.SelectDroplet = new System.Windows.Forms.Button();
			this.OpenDroplet = new System.Windows.Forms.OpenFileDialog();
			this.Overwrite = new System.Windows.Forms.CheckBox();
			this.label12 = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.Copy = new System.Windows.Forms.Button();
			this.ResultsWorker = new System.ComponentModel.BackgroundWorker();
			this.HideTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			this.label1.Visible = false;
			// 
			// Connections
			// 
			this.Connections.FormattingEnabled = true;
			this.Connections.Location = new System.Drawing.Point(15, 49);
			this.Connections.Name = "Connections";
			this.Connections.Size = new System.Drawing.Size(163, 199);
			this.Connections.TabIndex = 1;
			this.Connections.SelectedIndexChanged += new System.EventHandler(this.Connections_SelectedIndexChanged);
			// 
			// ConnectionName
			// 
			this.ConnectionName.Location = new System.Drawing.Point(279, 30);
			this.ConnectionName.Name = "ConnectionName";
			this.ConnectionName.Size = new System.Drawing.Size(221, 20);
			this.ConnectionName.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(182, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(92, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "Connection Name";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(245, 70);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Host";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(245, 122);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(29, 13);
			this.label4.TabIndex = 5;
			this.label4.Text = "User";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(221, 148);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(53, 13);
			this.label5.TabIndex = 6;
			this.label5.Text = "Password";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(228, 174);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(46, 13);
			this.label6.TabIndex = 7;
			this.label6.Text = "Root Dir";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(209, 200);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(65, 13);
			this.label7.TabIndex = 8;
			this.label7.Text = "SubDirectoy";
			// 
			// Save
			// 
			this.Save.Location = new System.Drawing.Point(335, 383);
			this.Save.Name = "Save";
			this.Save.Size = new System.Drawing.Size(75, 23);
			this.Save.TabIndex = 9;
			this.Save.Text = "Save";
			this.Save.UseVisualStyleBackColor = true;
			this.Save.Click += new System.EventHandler(this.Save_Click);
			// 
			// Clear
			// 
			this.Clear.Location = new System.Drawing.Point(426, 354);
			this.Clear.Name = "Clear";
			this.Clear.Size = new System.Drawing.Size(75, 23);
			this.Clear.TabIndex = 10;
			this.Clear.Text = "Clear";
			this.Clear.UseVisualStyleBackColor = true;
			this.Clear.Click += new System.EventHandler(this.Clear_Click);
			// 
			// Test
			// 
			this.Test.Location = new System.Drawing.Point(426, 322);
			this.Test.Name = "Test";
			this.Test.Size = new System.Drawing.Size(75, 23);
			this.Test.TabIndex = 11;
			this.Test.Text = "Test";
			this.Test.UseVisualStyleBackColor = true;
			this.Test.Click += new System.EventHandler(this.Test_Click);
			// 
			// Host
			// 
			this.Host.Location = new System.Drawing.Point(279, 67);
			this.Host.Name = "Host";
			this.Host.Size = new System.Drawing.Size(221, 20);
			this.Host.TabIndex = 12;
			// 
			// User
			// 
			this.User.Location = new System.Drawing.Point(279, 119);
			this.User.Name = "User";
			this.User.Size = new System.Drawing.Size(221, 20);
			this.User.TabIndex = 13;
			// 
			// Password
			// 
			this.Password.Location = new System.Drawing.Point(280, 145);
			this.Password.Name = "Password";
			this.Password.Size = new System.Drawing.Size(221, 20);
			this.Password.TabIndex = 14;
			// 
			// Root
			// 
			this.Root.Location = new System.Drawing.Point(279, 171);
			this.Root.Name = "Root";
			this.Root.Size = new System.Drawing.Size(221, 20);
			this.Root.TabIndex = 15;
			// 
			// Path
			// 
			this.Path.Location = new System.Drawing.Point(280, 197);
			this.Path.Name = "Path";
			this.Path.Size = new System.Drawing.Size(221, 20);
			this.Path.TabIndex = 16;
			// 
			// New
			// 
			this.New.Location = new System.Drawing.Point(335, 354);
			this.New.Name = "New";
			this.New.Size = new System.Drawing.Size(75, 23);
			this.New.TabIndex = 17;
			this.New.Text = "New";
			this.New.UseVisualStyleBackColor = true;
			this.New.Click += new System.EventHandler(this.New_Click);
			// 
			// PutClipboard
			// 
			this.PutClipboard.AutoSize = true;
			this.PutClipboard.Location = new System.Drawing.Point(183, 363);
			this.PutClipboard.Name = "PutClipboard";
			this.PutClipboard.Size = new System.Drawing.Size(144, 17);
			this.PutClipboard.TabIndex = 18;
			this.PutClipboard.Text = "Put File Url into Clipboard";
			this.PutClipboard.UseVisualStyleBackColor = true;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(210, 226);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(64, 13);
			this.label8.TabIndex = 19;
			this.label8.Text = "WebSite Url";
			// 
			// Url
			// 
			this.Url.Location = new System.Drawing.Point(279, 223);
			this.Url.Name = "Url";
			this.Url.Size = new System.Drawing.Size(221, 20);
			this.Url.TabIndex = 20;
			// 
			// CloseWindow
			// 
			this.CloseWindow.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseWindow.Location = new System.Drawing.Point(426, 383);
			this.CloseWindow.Name = "CloseWindow";
			this.CloseWindow.Size = new System.Drawing.Size(75, 23);
			this.CloseWindow.TabIndex = 21;
			this.CloseWindow.Text = "Close";
			this.CloseWindow.UseVisualStyleBackColor = true;
			this.CloseWindow.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// DropletDrop
			// 
			this.DropletDrop.AllowDrop = true;
			this.DropletDrop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.DropletDrop.Location = new System.Drawing.Point(15, 262);
			this.DropletDrop.Name = "DropletDrop";
			this.DropletDrop.Size = new System.Drawing.Size(163, 51);
			this.DropletDrop.TabIndex = 22;
			this.DropletDrop.Text = "Drag and Drop Droplet here to bind it to this connection (Shortcuts won't work here)";
			this.DropletDrop.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.DropletDrop.DragDrop += new System.Windows.Forms.DragEventHandler(this.DropletDrop_DragDrop);
			this.DropletDrop.DragEnter += new System.Windows.Forms.DragEventHandler(this.DropletDrop_DragEnter);
			// 
			// TestDrop
			// 
			this.TestDrop.AllowDrop = true;
			this.TestDrop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.TestDrop.Location = new System.Drawing.Point(51, 347);
			this.TestDrop.Name = "TestDrop";
			this.TestDrop.Size = new System.Drawing.Size(84, 30);
			this.TestDrop.TabIndex = 23;
			this.TestDrop.Text = "Test Drag and Drop Field";
			this.TestDrop.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.TestDrop.DragDrop += new System.Windows.Forms.DragEventHandler(this.TestDrop_DragDrop);
			this.TestDrop.DragEnter += new System.Windows.Forms.DragEventHandler(this.TestDrop_DragEnter);
			// 
			// ShowResult
			// 
			this.ShowResult.AutoSize = true;
			this.ShowResult.Location = new System.Drawing.Point(183, 340);
			this.ShowResult.Name = "ShowResult";
			this.ShowResult.Size = new System.Drawing.Size(128, 17);
			this.ShowResult.TabIndex = 24;
			this.ShowResult.Text = "Show Result Window";
			this.ShowResult.UseVisualStyleBackColor = true;
			// 
			// ShowTransfer
			// 
			this.ShowTransfer.AutoSize = true;
			this.ShowTransfer.Location = new System.Drawing.Point(183, 317);
			this.ShowTransfer.Name = "ShowTransfer";
			this.ShowTransfer.Size = new System.Drawing.Size(137, 17);
			this.ShowTransfer.TabIndex = 25;
			this.ShowTransfer.Text = "Show Transfer Window";
			this.ShowTransfer.UseVisualStyleBackColor = true;
			this.ShowTransfer.Visible = false;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(12, 33);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(66, 13);
			this.label11.TabIndex = 26;
			this.label11.Text = "Connections";
			// 
			// Delete
			// 
			this.Delete.Location = new System.Drawing.Point(335, 322);
			this.Delete.Name = "Delete";
			this.Delete.Size = new System.Drawing.Size(75, 23);
			this.Delete.TabIndex = 27;
			this.Delete.Text = "Delete";
			this.Delete.UseVisualStyleBackColor = true;
			this.Delete.Click += new System.EventHandler(this.Delete_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(248, 96);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(26, 13);
			this.label9.TabIndex = 28;
			this.label9.Text = "Port";
			// 
			// Port
			// 
			this.Port.Location = new System.Drawing.Point(279, 93);
			this.Port.Name = "Port";
			this.Port.Size = new System.Drawing.Size(221, 20);
			this.Port.TabIndex = 29;
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(232, 253);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(41, 13);
			this.label10.TabIndex = 30;
			this.label10.Text = "Droplet";
			// 
			// Droplet
			// 
			this.Droplet.Location = new System.Drawing.Point(280, 249);
			this.Droplet.Name = "Droplet";
			this.Droplet.Size = new System.Drawing.Size(140, 20);
			this.Droplet.TabIndex = 31;
			// 
			// SelectDroplet
			// 
			this.SelectDroplet.Location = new System.Drawing.Point(425, 249);
			this.SelectDroplet.Name = "SelectDroplet";
			this.SelectDroplet.Size = new System.Drawing.Size(75, 20);
			this.SelectDroplet.TabIndex = 32;
			this.SelectDroplet.Text = "Select";
			this.SelectDroplet.UseVisualStyleBackColor = true;
			this.SelectDroplet.Click += new System.EventHandler(this.SelectDroplet_Click);
			// 
			// OpenDroplet
			// 
			this.OpenDroplet.DefaultExt = "exe";
			this.OpenDroplet.Filter = "Droplet files|*.exe|All files|*.*";
			this.OpenDroplet.Title = "Select Droplet File";
			// 
			// Overwrite
			// 
			this.Overwrite.AutoSize = true;
			this.Overwrite.Location = new System.Drawing.Point(183, 386);
			this.Overwrite.Name = "Overwrite";
			this.Overwrite.Size = new System.Drawing.Size(133, 17);
			this.Overwrite.TabIndex = 33;
			this.Overwrite.Text = "Overwrite existing Files";
			this.Overwrite.UseVisualStyleBackColor = true;
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(12, 383);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(139, 13);
			this.label12.TabIndex = 34;
			this.label12.Text = "Coded by Lordemex (c) 2006";
			// 
			// linkLabel1
			// 
			this.linkLabel1.AutoSize = true;
			this.linkLabel1.Location = new System.Drawing.Point(12, 400);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(177, 13);
			this.linkLabel1.TabIndex = 35;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Visit the Northwind Labs Homepage";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// Copy
			// 
			this.Copy.Location = new System.Drawing.Point(426, 293);
			this.Copy.Name = "Copy";
			this.Copy.Size = new System.Drawing.Size(75, 23);
			this.Copy.TabIndex = 36;
			this.Copy.Text = "Copy";
			this.Copy.UseVisualStyleBackColor = true;
			this.Copy.Click += new System.EventHandler(this.Copy_Click);
			// 
			// ResultsWorker
			// 
			this.ResultsWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.ResultsWorker_DoWork);
			// 
			// HideTimer
			// 
			this.HideTimer.Interval = 3000;
			// 
			// ConnectionSettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CloseWindow;
			this.ClientSize = new System.Drawing.Size(520, 417);
			this.Controls.Add(this.Copy);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.Overwrite);
			this.Controls.Add(this.SelectDroplet);
			this.Controls.Add(this.Droplet);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.Port);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.Delete);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.ShowTransfer);
			this.Controls.Add(this.ShowResult);
			this.Controls.Add(this.TestDrop);
			this.Controls.Add(this.DropletDrop);
			this.Controls.Add(this.CloseWindow);
			this.Controls.Add(this.Url);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.PutClipboard);
			this.Controls.Add(this.New);
			this.Controls.Add(this.Path);
			this.Controls.Add(this.Root);
			this.Controls.Add(this.Password);
			this.Controls.Add(this.User);
			this.Controls.Add(this.Host);
			this.Controls.Add(this.Test);
			this.Controls.Add(this.Clear);
			this.Controls.Add(this.Save);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.ConnectionName);
			this.Controls.Add(this.Connections);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectionSettingsForm";
			this.Text = "FtpDroplet - Connection Settings Dialog";
			this.Shown += new System.EventHandler(this.ConnectionSettingsForm_Shown);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ConnectionSettingsForm_Layout);
			this.VisibleChanged += new System.EventHandler(this.ConnectionSettingsForm_VisibleChanged);
			this.Load += new System.EventHandler(this.ConnectionSettingsForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Args must not be null; any non-empty array switches to unattended upload mode.
		/// </summary>
		public ConnectionSettingsForm(string[] Args)
		{
			InitializeComponent();

			if(Args.Length > 0)
			{
				// The running executable's path is the lookup key, so a copy of the program whose
				// path was bound to a profile through the Droplet field loads that profile.
				string droplet = System.Reflection.Assembly.GetExecutingAssembly().Location;
				// -1 means no profile's Droplet value matches; the constructor then returns
				// without loading or uploading anything.
				int config = GetConfigurationByDroplet(droplet);
				if(config == -1)
					return;

				// Must come before the upload loop, because UploadFile and UploadDirectory take
				// host, credentials and paths from the controls this fills.
				GetConfig(config);
				results.ClearStatus();
				if(ShowResult.Checked == true)
				{
					results.StartTimer();
					// The results window is shown from this thread, which also updates it while
					// the constructor uploads.
					results.Show();
					
				}
				// Repaints the results window now, since the uploads below block this thread and
				// would otherwise delay painting.
				results.Update();
				// Each non-empty argument is tested both as a folder and as a file, so ["C:\pics",
				// "a.txt"] uploads the tree and then the file; the status shows only the last
				// outcome.
				foreach (string arg in Args)
				{
					if(!string.IsNullOrEmpty(arg))
					{
						if(System.IO.Directory.Exists(arg))
						{
							results.SetStatus("Uploading Directory");
							if(UploadDirectory(arg) == false) 
								results.SetStatus("Directory Upload failed");
							else 
								results.SetStatus("Directory Upload successful");

						}
						if(System.IO.File.Exists(arg))
						{
							results.SetStatus("Uploading File");
							if(UploadFile(arg) == false) 
								results.SetStatus("File Upload failed");
							else 
								results.SetStatus("File Upload successful");
						}
					}
				}

				// This block runs once, after the last argument. With ShowResult off, the
				// form closes at once.
				if(ShowResult.Checked == true)
				{
					// Tick is attached after Start without risk, because a Windows Forms timer
					// ticks through the message loop, which cannot run before the constructor
					// returns.
					HideTimer.Interval = 3000;
					HideTimer.Start();
					HideTimer.Tick += new EventHandler(HideTick);
					// Hidden must be set here so the later Load and Shown handlers keep the form
					// invisible when the caller shows it.
					this.Visible = false;
					Hidden = true;
					this.Hide();
					results.StopTimer();
				}					
				else Close();
			}
		}
		/// <summary>
		/// Closes the form 3 seconds after an argument-mode batch, leaving the results window up
		/// until then.
		/// </summary>
		private void HideTick(Object sender, EventArgs args)
		{
			Close();
		}

		/// <summary>
		/// Fills the list from the registry on every load, then re-hides the form in argument mode.
		/// </summary>
		private void ConnectionSettingsForm_Load(object sender, EventArgs e)
		{
			UpdateConnections();

			if (Hidden == true)
				this.Hide();
		}


		/// <summary>
		/// Speichert die aktuellen Einstellungen in der Registry
		/// </summary>
		private void SaveConfig(int id)
		{
			// Creates each key level before opening it for writing; creating an existing key just
			// opens it, so saving twice to the same id overwrites its values. Flags are stored as
			// the strings "True" or "False" from bool.ToString.
			string config = "Config-" + id;
			RegistryKey rKey = Registry.CurrentUser;
			rKey.CreateSubKey(@"Software\Voyager Project").Close();
			RegistryKey project = rKey.OpenSubKey(@"Software\Voyager Project",true);
			project.CreateSubKey("FtpDroplet").Close();
			RegistryKey droplet = project.OpenSubKey("FtpDroplet",true);
			project.Close();
			droplet.CreateSubKey(config).Close();
			rKey = droplet.OpenSubKey(config,true);
			droplet.Close();

			rKey.SetValue("Name", ConnectionName.Text);
			rKey.SetValue("Host", Host.Text);
			rKey.SetValue("User", User.Text);
			rKey.SetValue("Password", Password.Text);	
			rKey.SetValue("Root", Root.Text);				
			rKey.SetValue("Path", Path.Text);				
			rKey.SetValue("Url", Url.Text);				
			rKey.SetValue("Port", Port.Text);				
			rKey.SetValue("Droplet", Droplet.Text);				
			rKey.SetValue("ShowResult",ShowResult.Checked.ToString());
			rKey.SetValue("ShowTransfer",ShowTransfer.Checked.ToString());
			rKey.SetValue("PutClipboard",PutClipboard.Checked.ToString());
			rKey.SetValue("Overwrite",Overwrite.Checked.ToString());				

			rKey.Close();
			}
		/// <summary>
		/// A negative id, such as SelectedIndex -1, or a missing key leaves the fields untouched;
		/// missing values read as "" and missing flags as unchecked.
		/// </summary>
		private void GetConfig(int id)
		{
			if(id < 0)
				return;
			RegistryKey rKey = Registry.CurrentUser;
			rKey = rKey.OpenSubKey(@"Software\Voyager Project\FtpDroplet\Config-" + id,false);
			if( rKey != null)
			{
				ConnectionName.Text = (string) rKey.GetValue("Name","");
				Host.Text = (string) rKey.GetValue("Host","");
				User.Text = (string) rKey.GetValue("User","");
				Password.Text = (string) rKey.GetValue("Password","");
				Root.Text = (string) rKey.GetValue("Root","");
				Path.Text = (string) rKey.GetValue("Path","");
				Url.Text = (string) rKey.GetValue("Url","");
				Port.Text = (string) rKey.GetValue("Port","");
				Droplet.Text = (string) rKey.GetValue("Droplet","");

				string result = (string) rKey.GetValue("ShowResult","False");
				// Lowercasing matches the "True" written by SaveConfig; any other text clears the
				// box. The same rule applies to the three flags below.
				if(result.ToLower() == "true")
					ShowResult.Checked = true;
				else
					ShowResult.Checked = false;
				string transfer = (string) rKey.GetValue("ShowTransfer","False");
				if(transfer.ToLower() == "true")
					ShowTransfer.Checked = true;
				else
					ShowTransfer.Checked = false;
				string clipboard = (string) rKey.GetValue("PutClipboard","False");
				if(clipboard.ToLower() == "true")
					PutClipboard.Checked = true;
				else
					PutClipboard.Checked = false;
				string overwrite = (string) rKey.GetValue("Overwrite","False");
				if(overwrite.ToLower() == "true")
					Overwrite.Checked = true;
				else
					Overwrite.Checked = false;
				rKey.Close();
			}
		}
		/// <summary>
		/// Only Config-0 through Config-(count-1) are probed, where count is the number of subkeys,
		/// so a list position equals a config id only while ids run without gaps.
		/// </summary>
		private void UpdateConnections()
		{
			Connections.Items.Clear();

			RegistryKey rKey = Registry.CurrentUser;
			rKey = rKey.OpenSubKey(@"Software\Voyager Project\FtpDroplet",false);
			if( rKey != null)
			{
				int count =rKey.SubKeyCount;
				System.Console.WriteLine("Configs found : " + count);

				for(int i=0; i<count; i++)
				{
					RegistryKey rKey2 = Registry.CurrentUser;
					rKey2 = rKey2.OpenSubKey(@"Software\Voyager Project\FtpDroplet\Config-" + i,false);
					if( rKey2 != null)
					{
						Connections.Items.Add((string) rKey2.GetValue("Name",""));
						rKey2.Close();
					}
				}
				rKey.Close();
			}
		}

		/// <summary>
		/// Returns the lowest id whose Droplet value equals the path exactly (case-sensitive), so
		/// if two profiles share a path the first wins; -1 when none matches or the key is absent.
		/// </summary>
		private int GetConfigurationByDroplet(string droplet)
		{
			RegistryKey rKey = Registry.CurrentUser;
			rKey = rKey.OpenSubKey(@"Software\Voyager Project\FtpDroplet",false);
			if( rKey != null)
			{
				int count =rKey.SubKeyCount;
				System.Console.WriteLine("Configs found : " + count);

				for(int i=0; i<count; i++)
				{
					RegistryKey rKey2 = Registry.CurrentUser;
					rKey2 = rKey2.OpenSubKey(@"Software\Voyager Project\FtpDroplet\Config-" + i,false);
					if( rKey2 != null)
					{
						string config_droplet = (string) rKey2.GetValue("Droplet","");
						rKey2.Close();
						if(config_droplet == droplet)
						{
							rKey.Close();
							return i;
						}
					}
				}
				rKey.Close();
			}
			return -1;
		}
		/// <summary>
		/// Returns the first id below count with no key, else count, and 0 if the parent key is
		/// absent. For example, keys Config-0 and Config-2 give count 2 and return 1, while
		/// Config-0 and Config-1 return 2.
		/// </summary>
		private int FindFirstFreeConfig()
		{
			RegistryKey rKey = Registry.CurrentUser;
			rKey = rKey.OpenSubKey(@"Software\Voyager Project\FtpDroplet",false);
			if( rKey != null)
			{
				int count =rKey.SubKeyCount;
				System.Console.WriteLine("Configs found : " + count);

				for(int i=0; i<count; i++)
				{
					RegistryKey rKey2 = Registry.CurrentUser;
					rKey2 = rKey2.OpenSubKey(@"Software\Voyager Project\FtpDroplet\Config-" + i,false);
					if( rKey2 == null)
					{
						rKey.Close();
						return i;
					}
					rKey2.Close();
				}
				rKey.Close();
				return count;
			}
			return 0;
		}

		/// <summary>
		/// The read-only open only checks that the key exists, so a negative id from an empty
		/// selection does nothing. After deleting, higher ids are shifted down to close the gap.
		/// </summary>
		private void DeleteConfig(int id)
		{
			RegistryKey rKey2 = Registry.CurrentUser;
			rKey2 = rKey2.OpenSubKey(@"Software\Voyager Project\FtpDroplet\Config-" + id,false);
			if( rKey2 != null)
			{
				 rKey2.Close();

				RegistryKey rKey = Registry.CurrentUser;
				rKey = rKey.OpenSubKey(@"Software\Voyager Project\FtpDroplet",true);
				rKey.DeleteSubKeyTree("Config-" + id);
				rKey.Close();
				
				CorrectConfigIds(id);
			}
		}

		/// <summary>
		/// Count is read after the deletion, so the loop runs to count inclusive. With Config-0 to
		/// Config-3 and id 1, count is 3 and Config-2 becomes Config-1, then Config-3 becomes
		/// Config-2.
		/// </summary>
		private void CorrectConfigIds(int id)
		{
			RegistryKey rKey = Registry.CurrentUser;
			rKey = rKey.OpenSubKey(@"Software\Voyager Project\FtpDroplet",true);
			if( rKey != null)
			{
				int count =rKey.SubKeyCount;
				System.Console.WriteLine("Configs found : " + count);

				for(int i=id+1; i<=count; i++)
				{
					RenameConfig(@"Software\Voyager Project\FtpDroplet\Config-" + i,@"Software\Voyager Project\FtpDroplet\Config-" + (i-1));
				}
				rKey.Close();
			}
		}
		/// <summary>
		/// Moves a profile by copying each value into a new key and deleting the old tree.
		/// Overwrite and Droplet are read with defaults, so profiles lacking them still copy.
		/// </summary>
		private void RenameConfig(string src,string dst)
		{
			System.Console.WriteLine("Renaming Config:" + src + " to " + dst);
			RegistryKey dest = Registry.CurrentUser;
			dest = dest.CreateSubKey(dst);
			RegistryKey source = Registry.CurrentUser;
			source = source.OpenSubKey(src,true);
			dest.SetValue("Name",source.GetValue("Name"));
			dest.SetValue("Host",source.GetValue("Host"));
			dest.SetValue("Port",source.GetValue("Port"));
			dest.SetValue("User",source.GetValue("User"));
			dest.SetValue("Password",source.GetValue("Password"));
			dest.SetValue("Root",source.GetValue("Root"));
			dest.SetValue("Path",source.GetValue("Path"));
			dest.SetValue("Url",source.GetValue("Url"));
			dest.SetValue("ShowTransfer",source.GetValue("ShowTransfer"));
			dest.SetValue("ShowResult",source.GetValue("ShowResult"));
			dest.SetValue("PutClipboard",source.GetValue("PutClipboard"));
			dest.SetValue("Overwrite",source.GetValue("Overwrite","False"));
			dest.SetValue("Droplet",source.GetValue("Droplet",""));
			dest.Close();
			source.Close();
			source = Registry.CurrentUser;
			source.DeleteSubKeyTree(src);
		}

		/// <summary>
		/// Resets every field; Port goes back to 21, the usual FTP control port.
		/// </summary>
		private void ClearSettings()
		{
			ConnectionName.Text = "";
			Host.Text = "";
			User.Text = "";
			Password.Text = "";
			Root.Text = "";
			Path.Text = "";
			Url.Text = "";
			Port.Text = "21";
			ShowResult.Checked = false;
			ShowTransfer.Checked = false;
			PutClipboard.Checked = false;
			Overwrite.Checked = false;
			Droplet.Text = "";
		}
		private void Clear_Click(object sender, EventArgs e)
		{
			ClearSettings();
		} 

		private void Cancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Selecting the placeholder raises SelectedIndexChanged, which clears the fields;
		/// Save_Click recognises the "New Connection" text and stores it under a free id.
		/// </summary>
		private void New_Click(object sender, EventArgs e)
		{
			Connections.SelectedIndex = Connections.Items.Add("New Connection");
			ClearSettings();
		}

		/// <summary>
		/// Stores the current field values, renamed, under the first free id and appends a list
		/// entry rather than reloading the list. Selecting it reloads the fields from the key at
		/// that list position.
		/// </summary>
		private void Copy_Click(object sender, EventArgs e)
		{
			ConnectionName.Text = "Duplicated Connection";
			SaveConfig(FindFirstFreeConfig());
			Connections.SelectedIndex = Connections.Items.Add("Duplicated Connection");
		}

		/// <summary>
		/// An empty list saves to id 0; no selection or the placeholder saves to the first free id;
		/// otherwise the selected id is overwritten. UpdateConnections rebuilds the list and drops
		/// the selection, so the final assignment reselects the entry, which reloads the fields
		/// from the registry.
		/// </summary>
		private void Save_Click(object sender, EventArgs e)
		{
			int selection = Connections.SelectedIndex;

			if(Connections.Items.Count == 0)
			{
				SaveConfig(0);
				UpdateConnections();
				selection = 0;
			}else if(Connections.SelectedIndex == -1)
			{
				selection = FindFirstFreeConfig();
				SaveConfig(selection);
				UpdateConnections();
			}
			else if((string) Connections.SelectedItem == "New Connection")
			{
				selection = FindFirstFreeConfig();
				SaveConfig(selection);
				UpdateConnections();
			}
			else 
			{
				selection = Connections.SelectedIndex;
				SaveConfig(Connections.SelectedIndex);
				UpdateConnections();
			}
			Connections.SelectedIndex = selection;
		}

		/// <summary>
		/// With nothing selected, DeleteConfig gets -1 and does nothing; after the list is rebuilt
		/// nothing is selected and the fields keep their text.
		/// </summary>
		private void Delete_Click(object sender, EventArgs e)
		{
			DeleteConfig(Connections.SelectedIndex);
			UpdateConnections();
		}

		/// <summary>
		/// Clearing first means fields missing from the stored profile show defaults instead of the
		/// previous profile's values.
		/// </summary>
		private void Connections_SelectedIndexChanged(object sender, EventArgs e)
		{
			ClearSettings();
			GetConfig(Connections.SelectedIndex);
			TestDrop.Text = "Test Drag and Drop Field";
			DropletDrop.Text = "Drag and Drop Droplet here to bind it to this connection (Shortcuts won't work here)";
		}

		/// <summary>
		/// Uses the fields as they are, saved or not; an empty host returns silently.
		/// </summary>
		private void Test_Click(object sender, EventArgs e)
		{	
			if(string.IsNullOrEmpty(Host.Text))
				return;


			ftp.setRemoteHost(Host.Text);
			// An empty or non-numeric port falls back to 21.
			if(string.IsNullOrEmpty(Port.Text))
				ftp.setRemotePort(21);
			else
			{
				int port = 21;
				try
				{
					port = int.Parse(Port.Text);
					 
				}
				catch (FormatException)
				{
					port = 21;
				}
				ftp.setRemotePort(port);
			}
			ftp.setRemoteUser(User.Text);
			ftp.setRemotePass(Password.Text);
			// Root and subdirectory are joined with one slash when neither supplies it: "/www"
			// plus "img" gives "/www/img".
			string path = Root.Text;
			if(!string.IsNullOrEmpty(Path.Text))
			{
				if(!path.EndsWith("/") && !Path.Text.StartsWith("/"))  path += "/";
				path += Path.Text;
			}
			ftp.setRemotePath(path);
			try
			{
			// An IOException from login is reported with its message; otherwise IsLoggedIn decides
			// which message is shown.
			ftp.login();
			}
			catch(System.IO.IOException ex)
			{
				ftp.close();
				MessageBox.Show("Test failed :\n" + ex.Message,"Connection Test");
				return;
			}
			if(ftp.IsLoggedIn())
				MessageBox.Show("Test succeeded","Connection Test");
			else
				MessageBox.Show("Test failed","Connection Test");
			ftp.close();
		}
		/// <summary>
		/// Returns false for an empty host or file name, a failed login or a failed upload; returns
		/// true when the file was uploaded or skipped as already present.
		/// </summary>
		private bool UploadFile(string filename)
		{	
			if(string.IsNullOrEmpty(Host.Text))
				return false;
			if(string.IsNullOrEmpty(filename))
				return false;

			ftp.setRemoteHost(Host.Text);
			if(string.IsNullOrEmpty(Port.Text))
				ftp.setRemotePort(21);
			else
			{
				int port = 21;
				try
				{
					port = int.Parse(Port.Text);
					 
				}
				catch (FormatException)
				{
					port = 21;
				}
				ftp.setRemotePort(port);
			}
			ftp.setRemoteUser(User.Text);
			ftp.setRemotePass(Password.Text);
			string path = Root.Text;
			if(!string.IsNullOrEmpty(Path.Text))
			{
				if(!path.EndsWith("/") && !Path.Text.StartsWith("/"))  path += "/";
				path += Path.Text;
			}
			ftp.setRemotePath(path);
			try
			{
				ftp.login();
			}
			catch(System.IO.IOException)
			{
				ftp.close();
				return false;
			}
			if(ftp.IsLoggedIn())
			{
				ftp.setBinaryMode(true);
	
				// With Overwrite off, a nonzero size from getFileSize counts as the file existing,
				// and it is skipped without being counted. An IOException or size 0 leaves it to
				// be uploaded, so an existing empty file is sent again.
				if(Overwrite.Checked == false)
				{
					long size = 0;
					try
					{
						size = ftp.getFileSize(System.IO.Path.GetFileName(filename));
					}
					catch(System.IO.IOException)
					{
						System.Console.WriteLine("File not found on server");
					}
					if(size != 0)
					{
						ftp.close();
						return true;
					}
				}

				// The file name is shown before the upload starts, and the counters below change
				// only after it succeeds; the byte count comes from the local file length.
				results.SetActualFile(System.IO.Path.GetFileName(filename));
				try
				{
					ftp.upload(filename);
				}
				catch(System.IO.IOException)
				{
					ftp.close();
					return false;
				}

				results.IncFiles();
				System.IO.FileInfo f=new System.IO.FileInfo(filename);
				results.IncBytes(f.Length);

				ftp.close();
  
				// The URL uses the subdirectory, not Root. Url "site", subdirectory "img" and file
				// "a.png" give "site/img/a.png".
				if(PutClipboard.Checked == true)
				{	
					string url = Url.Text;
					string subPath = Path.Text;
					if(!url.EndsWith("/") && !subPath.StartsWith("/"))  url += "/";
					if(!subPath.EndsWith("/"))  subPath += "/";
					url = url + subPath + System.IO.Path.GetFileName(filename); 
					Clipboard.SetText(url);
					System.Console.WriteLine("Clipboard set to: " + url);
				}
				return true;
			}
			else
			ftp.close();
			return false;
		}

		/// <summary>
		/// Expects ftp to be logged in and positioned in the parent remote folder. It creates and
		/// enters a folder named after the local one, handles subfolders first and then files, and
		/// returns with chdir(".."). Any false return stops the remaining work all the way up.
		/// </summary>
		private bool RecurseDirectory(string directory)
		{
			string directoryName = directory;
			// Takes the last path segment, split on the system's directory separator, as the remote
			// folder name. A drive root such as "C:\" reduces to "C:" and is not recreated remotely,
			// and true is returned without uploading its contents.
			if(directoryName.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) directoryName = directoryName.Substring(0,directoryName.Length -1);
			int pos = directoryName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			// A path without a separator, such as a relative "pics", returns false and uploads
			// nothing.
			if(pos != -1)
			{
				directoryName = directoryName.Substring(pos +1);
				if(!directoryName.EndsWith(":"))
				{
					try
					{
					ftp.mkdir(directoryName);
					results.IncDirectories();
					}
					catch(System.IO.IOException ex)
					{
						// Only a "550" reply, the folder already exists, is tolerated: its files
						// are then skipped or overwritten one by one. Any other reply aborts.
						if(!ex.Message.StartsWith("550"))
						{
							System.Console.WriteLine("Error creating directory: "+ex.Message);
							return false;
						}
					}
					try
					{
					ftp.chdir(directoryName);
					}
					catch(System.IO.IOException)
					{
						System.Console.WriteLine("Cant change into directory : " + directoryName ); 
						return false;
					}
					// Both listings are taken before recursing; each subfolder returns to this
					// remote folder before the next one starts.
					string[] files = System.IO.Directory.GetFiles(directory);
					string[] dirs = System.IO.Directory.GetDirectories(directory);
					foreach (string fdir in dirs)
					if(System.IO.Directory.Exists(fdir))
					if(!RecurseDirectory(fdir))
						return false;

					// Same skip rule as UploadFile, but a skipped file just moves on to the next
					// one.
					foreach (string ffile in files)
						if(System.IO.File.Exists(ffile))
						{
							bool skip = false;
							if(Overwrite.Checked == false)
							{
								long size = 0;
								try
								{
										size = ftp.getFileSize(System.IO.Path.GetFileName(ffile));
								}
								catch(System.IO.IOException)
								{
									System.Console.WriteLine("File not found on server");
								}
								if(size != 0)
								{
									skip = true;
								}
							}
							
							if(skip == false)
							{
								results.SetActualFile(System.IO.Path.GetFileName(ffile));
								try
								{
									ftp.upload(ffile);
								}
								catch(System.IO.IOException)
								{
									ftp.close();
									return false;
								}

								results.IncFiles();
								System.IO.FileInfo f=new System.IO.FileInfo(ffile);
								results.IncBytes(f.Length);
							}
						}
					// Returning to the parent lets sibling folders be created beside this one
					// rather than inside it.
					try
					{
						ftp.chdir("..");
					}
					catch(System.IO.IOException)
					{
						System.Console.WriteLine("Cant change into directory : " + directoryName ); 
						return false;
					}
					return true;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Shares UploadFile's connection setup, then walks the tree with RecurseDirectory. It
		/// returns true only when the whole tree finished.
		/// </summary>
		private bool UploadDirectory(string directory) 
		{	
			if(string.IsNullOrEmpty(Host.Text))
				return false;
			if(string.IsNullOrEmpty(directory))
				return false;

			ftp.setRemoteHost(Host.Text);
			if(string.IsNullOrEmpty(Port.Text))
				ftp.setRemotePort(21);
			else
			{
				int port = 21;
				try
				{
					port = int.Parse(Port.Text);
				}
				catch (FormatException)
				{
					port = 21;
				}
				ftp.setRemotePort(port);
			}
			ftp.setRemoteUser(User.Text);
			ftp.setRemotePass(Password.Text);
			string rpath = Root.Text;
			if(!string.IsNullOrEmpty(Path.Text))
			{
				if(!rpath.EndsWith("/") && !Path.Text.StartsWith("/"))  rpath += "/";
				rpath += Path.Text;
			}
			ftp.setRemotePath(rpath);
			try
			{
				ftp.login();
			}
			catch(System.IO.IOException)
			{
				ftp.close();
				return false;
			}
			if(ftp.IsLoggedIn())
			{
				ftp.setBinaryMode(true);
				System.Console.WriteLine("Recursing into directory : " + directory);
				if(!RecurseDirectory(directory))
				{
						ftp.close();
						return false;
				}
				System.Console.WriteLine("Recursing completed.");
				ftp.close();
  
				// The copied link ends in the folder's last segment: Url "site", subdirectory
				// "img" and "C:\pics" give "site/img/pics". A drive root puts nothing on the
				// clipboard.
				if(PutClipboard.Checked == true)
				{	
					string url = Url.Text;
					string subPath = Path.Text;
					string directoryName = directory;
					if(directoryName.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) directoryName = directoryName.Substring(0,directoryName.Length -1);
					int pos = directoryName.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
					if(pos!=-1)
					{ 
						directoryName = directoryName.Substring(pos +1);
						if(!directoryName.EndsWith(":"))
						{
							if(!url.EndsWith("/") && !subPath.StartsWith("/"))  url += "/";
							if(!subPath.EndsWith("/"))  subPath += "/";
							url = url + subPath + directoryName; 
							Clipboard.SetText(url);
							System.Console.WriteLine("Clipboard set to: " + url);
						}
					}
				}
				return true;
			}
			else
				ftp.close();
			return false;
		}

		/// <summary>
		/// Uploads every dropped path with the current field values on the UI thread, so the form
		/// stays busy until done. this.Update repaints the label first. One failure marks the whole
		/// drop as failed.
		/// </summary>
		private void TestDrop_DragDrop(object sender, DragEventArgs e)
		{
			string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
			bool success = true;
			TestDrop.Text = "Uploading File(s)";
			results.ClearStatus();
			results.SetStatus(TestDrop.Text);
			if(ShowResult.Checked == true)
			{
				results.Show();
				results.StartTimer();
			}
			results.Update();
			this.Update();

			foreach (string filename in filenames)
			{
				if( System.IO.Directory.Exists(filename) == true)
					if(UploadDirectory(filename) == false) 
						success = false;
				
				if( System.IO.File.Exists(filename) == true)
					if(UploadFile(filename) == false) 
						success = false;
			}						
			if(success == true) 
				TestDrop.Text = "File Upload succeeded";
			else  
				TestDrop.Text = "Test Drop failed";
			results.SetStatus(TestDrop.Text);
			results.StopTimer();
 		}

		/// <summary>
		/// Only file drops get an effect; for anything else the effect stays None and DragDrop is
		/// not raised.
		/// </summary>
		private void TestDrop_DragEnter(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Move;
		}

		private void DropletDrop_DragEnter(object sender, DragEventArgs e)
		{
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
				e.Effect = DragDropEffects.Move;
		}

		/// <summary>
		/// When several files are dropped, the last one wins. Only the text box changes, so Save
		/// must follow to store the binding.
		/// </summary>
		private void DropletDrop_DragDrop(object sender, DragEventArgs e)
		{
			string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
			foreach (string filename in filenames)
			{
				Droplet.Text = filename;
				DropletDrop.Text = "Selected Droplet : " + System.IO.Path.GetFileName(filename);		
			}
		}

		/// <summary>
		/// Cancelling the dialog leaves the Droplet field unchanged.
		/// </summary>
		private void SelectDroplet_Click(object sender, EventArgs e)
		{
			if(OpenDroplet.ShowDialog() == DialogResult.OK)
				Droplet.Text = OpenDroplet.FileName;
		}

		/// <summary>
		/// Starts an external browser process on a fixed address.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore"," http://www.northwindlabs.example");
		}

		/// <summary>
		/// Together with Load, VisibleChanged and Layout, this re-hides the form at each point
		/// where showing it could make it visible again.
		/// </summary>
		private void ConnectionSettingsForm_Shown(object sender, EventArgs e)
		{
			if (Hidden == true)
				this.Hide();
		
		}

		private void ConnectionSettingsForm_VisibleChanged(object sender, EventArgs e)
		{
			if (Hidden == true)
				this.Hide();

		}

		private void ConnectionSettingsForm_Layout(object sender, LayoutEventArgs e)
		{
			if (Hidden == true)
				this.Hide();

		}

		/// <summary>
		/// Shows the results window modally on the worker's thread, blocking that thread until the
		/// window closes.
		/// </summary>
		private void ResultsWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			results.ShowDialog();
		}
	}
}
