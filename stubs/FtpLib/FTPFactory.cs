// Stand-in for FtpLib, the FTP client library FtpDroplet was written against, which no registry
// serves. Only the members the program calls; the FTP work is handed on to FluentFTP. Every
// failure reaches the caller as an IOException whose message starts with the server's reply
// code where the server replied.
using System;
using System.IO;
using System.Net.Sockets;
using FluentFTP;
using FluentFTP.Exceptions;

namespace FtpLib
{
	public class FTPFactory
	{
		private string remoteHost;
		private int remotePort = 21;
		private string remoteUser;
		private string remotePass;
		private string remotePath;
		private FtpClient client;

		public void setRemoteHost(string host) { remoteHost = host; }
		public void setRemotePort(int port) { remotePort = port; }
		public void setRemoteUser(string user) { remoteUser = user; }
		public void setRemotePass(string pass) { remotePass = pass; }
		public void setRemotePath(string path) { remotePath = path; }

		/// <summary>Connects, logs in and changes into the remote path when one is set.</summary>
		public void login()
		{
			client = new FtpClient(remoteHost, remoteUser, remotePass, remotePort);
			Call(() => { client.Connect(); return true; });
			if(!string.IsNullOrEmpty(remotePath))
				chdir(remotePath);
		}

		public bool IsLoggedIn()
		{
			return client != null && client.IsAuthenticated;
		}

		public void setBinaryMode(bool mode)
		{
			client.Config.UploadDataType = mode ? FtpDataType.Binary : FtpDataType.ASCII;
		}

		public long getFileSize(string name)
		{
			long size = Call(() => client.GetFileSize(name));
			if(size < 0)
				throw new IOException("File not found: " + name);
			return size;
		}

		/// <summary>Uploads into the current remote folder under the file's own name.</summary>
		public void upload(string localFile)
		{
			if(Call(() => client.UploadFile(localFile, Path.GetFileName(localFile), FtpRemoteExists.NoCheck)) == FtpStatus.Failed)
				throw new IOException("Upload failed: " + localFile);
		}

		public void mkdir(string name)
		{
			Execute("MKD " + name);
		}

		// CWD is sent as it is, so ".." reaches the server and is not refused by FluentFTP's path checks.
		public void chdir(string name)
		{
			Execute("CWD " + name);
		}

		public void close()
		{
			if(client != null)
				client.Dispose();
			client = null;
		}

		private void Execute(string command)
		{
			FtpReply reply = Call(() => client.Execute(command));
			if(!reply.Success)
				throw new IOException(reply.Code + " " + reply.Message);
		}

		private static T Call<T>(Func<T> action)
		{
			try
			{
				return action();
			}
			catch(FtpCommandException ex)
			{
				throw new IOException(ex.CompletionCode + " " + ex.Message, ex);
			}
			catch(Exception ex) when (ex is FtpException || ex is SocketException || ex is TimeoutException)
			{
				throw new IOException(ex.Message, ex);
			}
		}
	}
}
