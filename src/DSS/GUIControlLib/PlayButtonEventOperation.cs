using System;
using System.Windows.Forms;
using DSS.DeviceOperation;
using DSS.DictationLib;
using DSS.GUIResourceLib;
using DSS.PlayerLib;

namespace DSS.GUIControlLib
{
	/// <summary>
	/// What a window shows of the player: play state, position and length in milliseconds.
	/// </summary>
	public interface IPlayButton
	{
		void ShowPlayState(bool playing, long position, long length);
	}

	public class EventOperation
	{
		public delegate void HotkeyRefreshEvent();

		public event HotkeyRefreshEvent HotkeyRefresh;

		protected void RefreshHotkeys()
		{
			if (HotkeyRefresh != null)
			{
				HotkeyRefresh();
			}
		}
	}

	/// <summary>
	/// Play and Stop of the windows and hotkeys, on one player; a timer shows the position on
	/// ButtonInterface while it plays.
	/// </summary>
	public class PlayButtonEventOperation : EventOperation, IDisposable
	{
		private Player player = new Player();
		private Timer timer = new Timer();
		private IPlayButton buttonInterface;

		public PlayButtonEventOperation()
		{
			timer.Interval = 100;
			timer.Tick += delegate { ShowState(); };
		}

		public bool InformationReadOnly { get; set; }
		public GUIHotkeys GuiHotkey { get; set; }

		/// <summary>
		/// The window that shows the play state; setting it refreshes that window's hotkeys.
		/// </summary>
		public IPlayButton ButtonInterface
		{
			get
			{
				return buttonInterface;
			}
			set
			{
				buttonInterface = value;
				RefreshHotkeys();
				ShowState();
			}
		}

		public void GetSpeakerDevices(out string[] devices, DeviceType type)
		{
			devices = SoundCard.GetOutputs();
		}

		/// <summary>
		/// Opens the dictation unless it is the open one and plays from the current position.
		/// </summary>
		public void Play(DictationReference dictation)
		{
			PlayerResult result = PlayerResult.SUCCESS;
			if (player.FilePath != dictation.FilePath)
			{
				result = player.Open(dictation.FilePath);
			}
			if (result == PlayerResult.SUCCESS)
			{
				result = player.Play();
			}
			ShowState();
			if (result != PlayerResult.SUCCESS)
			{
				DSSLogger.Log.Output(DSSLogger.Log.LogType.ERROR, "PlayButtonEventOperation", "Play", "{0}: {1}", dictation.FilePath, result);
				MessageBox.Show(Glossary.GetString(CommonMethods.errorMessages[result]), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			timer.Start();
		}

		public void Stop()
		{
			player.Stop();
			ShowState();
		}

		/// <summary>
		/// Stops and closes the open file, whatever the flags.
		/// </summary>
		public void End(bool bForce, bool bNotify)
		{
			player.Close();
			ShowState();
		}

		private void ShowState()
		{
			bool playing = player.Playing;
			if (!playing)
			{
				timer.Stop();
			}
			if (buttonInterface != null)
			{
				buttonInterface.ShowPlayState(playing, player.Position, player.Length);
			}
		}

		public void Dispose()
		{
			timer.Dispose();
			player.Close();
		}
	}

	public class GUIHotkeyInfo
	{
		public enum HotkeyType { GUI }
	}

	/// <summary>
	/// The window hotkeys: F9 plays, F8 stops.
	/// </summary>
	public class GUIHotkeys
	{
		internal const Keys PlayKey = Keys.F9;
		internal const Keys StopKey = Keys.F8;

		public PlayButtonEventOperation PlaybuttonOperation { get; set; }
		public GUIHotkeyInfo.HotkeyType Type { get; set; }

		/// <summary>
		/// Runs the operation of a hotkey; false for any other key.
		/// </summary>
		public bool KeyDown(Keys key, DictationReference dictation)
		{
			if (key == PlayKey && dictation != null)
			{
				PlaybuttonOperation.Play(dictation);
			}
			else if (key == StopKey)
			{
				PlaybuttonOperation.Stop();
			}
			else
			{
				return false;
			}
			return true;
		}
	}
}
