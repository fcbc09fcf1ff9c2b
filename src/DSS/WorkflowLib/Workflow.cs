using System;
using System.IO;
using System.Windows.Forms;

namespace DSS.WorkflowLib
{
	public static class AppCoreModule
	{
		public static bool NeedFileOperation { get; set; }

		public static void Dispose()
		{
			NeedFileOperation = false;
		}
	}

	/// <summary>
	/// A file in the temp folder that one process writes and another takes: a timer on the UI
	/// thread looks for it, reads it, deletes it and hands its text on.
	/// </summary>
	internal class TempFileChannel : IDisposable
	{
		private Timer timer = new Timer();
		private string path;

		internal TempFileChannel(string name, Action<string> received)
		{
			path = Path.Combine(Path.GetTempPath(), name);
			timer.Interval = 200;
			timer.Tick += delegate
			{
				string text;
				try
				{
					text = File.ReadAllText(path);
					File.Delete(path);
				}
				catch (IOException)
				{
					return;
				}
				received(text);
			};
			if (received != null)
			{
				timer.Start();
			}
		}

		internal string Text
		{
			set
			{
				// Written aside, then moved, so the reader never sees half a file.
				string temp = path + "." + System.Diagnostics.Process.GetCurrentProcess().Id;
				File.WriteAllText(temp, value);
				File.Delete(path);
				File.Move(temp, path);
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}

	/// <summary>
	/// Hands the command line of a second launch to the running instance.
	/// </summary>
	public class PlaybackControlShareData : IDisposable
	{
		private TempFileChannel channel;
		private string commandLine;

		public event EventHandler ReceiveCommand;

		public PlaybackControlShareData()
		{
			channel = new TempFileChannel("DSSPlayShareData.txt", delegate(string text)
			{
				commandLine = text;
				if (ReceiveCommand != null)
				{
					ReceiveCommand(this, EventArgs.Empty);
				}
			});
		}

		public string CommandLine
		{
			get
			{
				return commandLine;
			}
			set
			{
				commandLine = value;
				channel.Text = value;
			}
		}

		public void Dispose()
		{
			channel.Dispose();
		}
	}

	/// <summary>
	/// Talks to the dictation/transcription module, a separate program: requests go to
	/// DSSPlayConnection.request, and DSSPlayConnection.close demands that this program ends.
	/// </summary>
	public class ConnectionPlaybackControl
	{
		private TempFileChannel request = new TempFileChannel("DSSPlayConnection.request", null);
		private TempFileChannel close;

		public event EventHandler DemandedCloseWindow;

		public ConnectionPlaybackControl()
		{
			close = new TempFileChannel("DSSPlayConnection.close", delegate(string text)
			{
				if (DemandedCloseWindow != null)
				{
					DemandedCloseWindow(this, EventArgs.Empty);
				}
			});
		}

		public void RequestHideWindow()
		{
			request.Text = "HIDE";
		}

		public void RequestShowWindow()
		{
			request.Text = "SHOW";
		}
	}
}
