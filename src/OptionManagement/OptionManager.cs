/*
 * Defines the options as plain public fields and keeps them in an XML file beside the program
 * through one static serializer. The constructor loads the file or falls back to defaults, then
 * probes a set server with a TCP connect. Save writes the current object back. The section
 * properties return the live objects, so changes made through them are what Save writes.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace OptionManagement
{
	public class CfgUsGeneral
	{
		public string strLanguageSelectionLanguage = "English";
	}

	public class CfgUsTranscribeBar
	{
		public uint uiDisplayMode;
		/// <summary>
		/// Orders set the left-to-right place of the transcribe bar controls; the defaults 1 to 8
		/// match ControlType's order.
		/// </summary>
		public uint uiButtonCustomizationVolumeOrder = 1;
		public uint uiButtonCustomizationSpeedControlOrder = 2;
		public uint uiButtonCustomizationNoiseCancelOrder = 3;
		public uint uiButtonCustomizationToneControlOrder = 4;
		public uint uiButtonCustomizationSelectChannelOrder = 5;
		public uint uiButtonCustomizationInsertDeleteIndexMarkOrder = 6;
		public uint uiButtonCustomizationPropertyViewOrder = 7;
		public uint uiButtonCustomizationSwitchViewModeOrder = 8;
	}

	public class UsrWcTranscribeBar
	{
		public uint uiPositionX = 100;
		public uint uiPositionY = 100;
	}

	public class UsrWcPlaybackControlWindow
	{
		public uint uiPositionX = 100;
		public uint uiPositionY = 100;
	}

	/// <summary>
	/// The content of the option file. OATServer is "host:port", or empty for none.
	/// </summary>
	public class PlaybackControlOption
	{
		public CfgUsGeneral General = new CfgUsGeneral();
		public CfgUsTranscribeBar TranscribeBar = new CfgUsTranscribeBar();
		public UsrWcTranscribeBar TranscribeBarWindow = new UsrWcTranscribeBar();
		public UsrWcPlaybackControlWindow PlaybackControlWindow = new UsrWcPlaybackControlWindow();
		public string OATServer;
	}

	/// <summary>
	/// Reads PlaybackControlOption.xml from the program's folder and writes it back.
	/// </summary>
	public class OptionManager
	{
		private static readonly XmlSerializer serializer = new XmlSerializer(typeof(PlaybackControlOption));
		private static readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlaybackControlOption.xml");
		private PlaybackControlOption option = new PlaybackControlOption();

		public OptionManager()
		{
			// OATServerSuccess stays true unless a probe fails, while RepositorySuccess stays
			// false on any load error.
			OATServerSuccess = true;
			try
			{
				using (FileStream stream = File.OpenRead(path))
				{
					option = (PlaybackControlOption)serializer.Deserialize(stream);
				}
				RepositorySuccess = true;
			}
			catch (Exception e)
			{
				Log(e);
				option = new PlaybackControlOption();
				// Returning here skips the probe, since the default options hold no server
				// address.
				return;
			}
			if (!string.IsNullOrEmpty(option.OATServer))
			{
				OATServerSuccess = Connect(option.OATServer);
			}
		}

		public bool RepositorySuccess { get; private set; }
		public bool OATServerSuccess { get; private set; }
		public CfgUsGeneral CfgGeneral { get { return option.General; } }
		public CfgUsTranscribeBar CfgTranscribeBar { get { return option.TranscribeBar; } }
		public UsrWcTranscribeBar UserTranscribeBar { get { return option.TranscribeBarWindow; } }
		public UsrWcPlaybackControlWindow UsrPlaybackControlWindow { get { return option.PlaybackControlWindow; } }

		public void Save()
		{
			try
			{
				using (FileStream stream = File.Create(path))
				{
					serializer.Serialize(stream, option);
				}
			}
			catch (Exception e)
			{
				Log(e);
			}
		}

		private static bool Connect(string server)
		{
			int colon = server.LastIndexOf(':');
			try
			{
				using (TcpClient client = new TcpClient())
				{
					// "pc1:5000" gives host "pc1" and port 5000; with no colon, Substring(0, -1)
					// throws and the catch gives false. Wait gives up after two seconds with
					// false, and Connected confirms the link.
					return client.ConnectAsync(server.Substring(0, colon), int.Parse(server.Substring(colon + 1))).Wait(2000) && client.Connected;
				}
			}
			catch (Exception e)
			{
				Log(e);
				return false;
			}
		}

		private static void Log(Exception e)
		{
			DSS.DSSLogger.Log.Output(DSS.DSSLogger.Log.LogType.ERROR, "OptionManager", "OptionManager", "{0}", e.Message);
		}
	}
}
