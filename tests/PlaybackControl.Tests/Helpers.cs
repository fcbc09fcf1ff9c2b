using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DSS.GUIResourceLib;
using DSS.UtilityLib;
using OptionManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PlaybackControl.Tests
{
	static class Helpers
	{
		internal static readonly string OptionFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlaybackControlOption.xml");

		/// <summary>
		/// Writes the option file, then starts as Program.Main does up to MainWindow.
		/// </summary>
		internal static void Start(Action<PlaybackControlOption> change = null)
		{
			Environment.SetEnvironmentVariable("DSS_DEVICES", null);
			PlaybackControlOption option = new PlaybackControlOption();
			change?.Invoke(option);
			using (FileStream stream = File.Create(OptionFile))
			{
				new XmlSerializer(typeof(PlaybackControlOption)).Serialize(stream, option);
			}
			UtilDataManager.CreateInstance(ModuleType.TRANSCRIPTION);
			Glossary.Initialize("app", "English");
		}

		/// <summary>
		/// A PCM WAV of the given milliseconds at 8 kHz mono 16 bit, named with backslashes.
		/// </summary>
		internal static string Wav(string name, int milliseconds)
		{
			string dir = Path.Combine(Path.GetTempPath(), "pctest");
			Directory.CreateDirectory(dir);
			string path = Path.Combine(dir, name);
			int size = milliseconds * 16;
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				w.Write("RIFF".ToCharArray());
				w.Write(36 + size);
				w.Write("WAVEfmt ".ToCharArray());
				w.Write(16);
				w.Write((short)1);
				w.Write((short)1);
				w.Write(8000);
				w.Write(16000);
				w.Write((short)2);
				w.Write((short)16);
				w.Write("data".ToCharArray());
				w.Write(size);
				w.Write(new byte[size]);
			}
			return path.Replace('/', '\\');
		}

		internal static T Find<T>() where T : Form
		{
			return Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
		}

		/// <summary>
		/// Runs the form's message loop and one step a tick in it; fails when the form is still
		/// open a tick after the last step.
		/// </summary>
		internal static void Run(Form main, params Action[] steps)
		{
			Exception failure = null;
			int next = 0;
			Timer timer = new Timer();
			timer.Interval = 600;
			timer.Tick += delegate
			{
				try
				{
					if (next == steps.Length)
					{
						throw new Exception("still running after the last step");
					}
					steps[next++]();
				}
				catch (Exception e)
				{
					failure = e;
					timer.Stop();
					foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
					{
						form.Close();
					}
				}
			};
			timer.Start();
			Application.Run(main);
			timer.Dispose();
			if (failure != null)
			{
				throw failure;
			}
		}

		/// <summary>
		/// Runs the action and counts the message boxes it shows, closing each.
		/// </summary>
		internal static int Dialogs(Action action)
		{
			int count = 0;
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
				{
					count++;
					form.Close();
				}
			};
			timer.Start();
			action();
			timer.Dispose();
			return count;
		}
	}
}
