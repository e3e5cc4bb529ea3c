/*
 * Shows live upload progress in a fixed dialog. Callers reset it with ClearStatus, start timing
 * with StartTimer, report progress through SetStatus, SetActualFile and the Inc methods, and
 * freeze the time with StopTimer. Each count is kept in a field and written to its label on every
 * change. While the clock runs, a one-second timer repaints the elapsed time, so the label can lag
 * by up to a second.
 */
using System;
using System.Windows.Forms;

namespace FtpDroplet
{
	/// <summary>
	/// Result Window: shows the status of an upload, the file being sent, the files, folders
	/// and bytes sent, and the elapsed time.
	/// </summary>
	public class ResultsForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label Status;
		private System.Windows.Forms.Label ActualFile;
		private System.Windows.Forms.Label Files;
		private System.Windows.Forms.Label Directories;
		private System.Windows.Forms.Label Bytes;
		private System.Windows.Forms.Label Time;
		private System.Windows.Forms.Timer ClockTimer;

		private int files;
		private int directories;
		private long bytes;
		/// <summary>
		/// Start and Stop let time accumulate across pauses. Reset in ClearStatus sets it back to
		/// zero.
		/// </summary>
		private System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();

		public ResultsForm()
		{
			InitializeComponent();
			ClearStatus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.Status = new System.Windows.Forms.Label();
			this.ActualFile = new System.Windows.Forms.Label();
			this.Files = new System.Windows.Forms.Label();
			this.Directories = new System.Windows.Forms.Label();
			this.Bytes = new System.Windows.Forms.Label();
			this.Time = new System.Windows.Forms.Label();
			this.ClockTimer = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Text = "Status";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 35);
			this.label2.Name = "label2";
			this.label2.Text = "File";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 58);
			this.label3.Name = "label3";
			this.label3.Text = "Files sent";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(12, 81);
			this.label4.Name = "label4";
			this.label4.Text = "Directories created";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(12, 104);
			this.label5.Name = "label5";
			this.label5.Text = "Bytes sent";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(12, 127);
			this.label6.Name = "label6";
			this.label6.Text = "Elapsed time";
			// 
			// Status
			// 
			this.Status.Location = new System.Drawing.Point(120, 12);
			this.Status.Name = "Status";
			this.Status.Size = new System.Drawing.Size(250, 13);
			// 
			// ActualFile
			// 
			this.ActualFile.Location = new System.Drawing.Point(120, 35);
			this.ActualFile.Name = "ActualFile";
			this.ActualFile.Size = new System.Drawing.Size(250, 13);
			// 
			// Files
			// 
			this.Files.Location = new System.Drawing.Point(120, 58);
			this.Files.Name = "Files";
			this.Files.Size = new System.Drawing.Size(250, 13);
			// 
			// Directories
			// 
			this.Directories.Location = new System.Drawing.Point(120, 81);
			this.Directories.Name = "Directories";
			this.Directories.Size = new System.Drawing.Size(250, 13);
			// 
			// Bytes
			// 
			this.Bytes.Location = new System.Drawing.Point(120, 104);
			this.Bytes.Name = "Bytes";
			this.Bytes.Size = new System.Drawing.Size(250, 13);
			// 
			// Time
			// 
			this.Time.Location = new System.Drawing.Point(120, 127);
			this.Time.Name = "Time";
			this.Time.Size = new System.Drawing.Size(250, 13);
			// 
			// ClockTimer
			// 
			this.ClockTimer.Interval = 1000;
			this.ClockTimer.Tick += new System.EventHandler(this.ClockTimer_Tick);
			// 
			// ResultsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(384, 152);
			this.Controls.Add(this.Time);
			this.Controls.Add(this.Bytes);
			this.Controls.Add(this.Directories);
			this.Controls.Add(this.Files);
			this.Controls.Add(this.ActualFile);
			this.Controls.Add(this.Status);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResultsForm";
			this.Text = "FtpDroplet - Result Window";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ResultsForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public void SetStatus(string status)
		{
			Status.Text = status;
		}

		public void SetActualFile(string filename)
		{
			ActualFile.Text = filename;
		}

		public void IncFiles()
		{
			files++;
			Files.Text = files.ToString();
		}

		public void IncDirectories()
		{
			directories++;
			Directories.Text = directories.ToString();
		}

		public void IncBytes(long count)
		{
			bytes += count;
			Bytes.Text = bytes.ToString();
		}

		public void ClearStatus()
		{
			files = 0;
			directories = 0;
			bytes = 0;
			Status.Text = "";
			ActualFile.Text = "";
			Files.Text = "0";
			Directories.Text = "0";
			Bytes.Text = "0";
			// Reset also stops the stopwatch, and ShowTime then paints 00:00:00 so the time label
			// is never blank.
			clock.Reset();
			ShowTime();
		}

		public void StartTimer()
		{
			clock.Start();
			ClockTimer.Start();
		}

		public void StopTimer()
		{
			clock.Stop();
			ClockTimer.Stop();
			// This repaints once more after stopping, because up to a second may have passed since
			// the last tick.
			ShowTime();
		}

		private void ShowTime()
		{
			// hh is the TimeSpan's hours part, so days are dropped: 75 seconds shows 00:01:15, and
			// 25 hours shows 01:00:00.
			Time.Text = clock.Elapsed.ToString(@"hh\:mm\:ss");
		}

		private void ClockTimer_Tick(object sender, EventArgs e)
		{
			ShowTime();
		}

		private void ResultsForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The same window is shown again on the next drop, so closing it only hides it.
			if(e.CloseReason == CloseReason.UserClosing)
			{
				// Cancel keeps the form and its counters alive. Other close reasons, such as the
				// application exiting, still close it.
				e.Cancel = true;
				Hide();
			}
		}
	}
}
