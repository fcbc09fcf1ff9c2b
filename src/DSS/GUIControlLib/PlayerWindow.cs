/*
 * Provides the form that both player windows share: Play, Stop and time controls, key handling and
 * auto-play when first shown. Clicks, hotkeys and ReceiveCommand go through the
 * PlayButtonEventOperation set on the window. That operation calls ShowPlayState back on the
 * window, and subclasses supply ShowDictation.
 */
using System.Drawing;
using System.Windows.Forms;
using DSS.DeviceOperation;
using DSS.DictationLib;

namespace DSS.GUIControlLib
{
	/// <summary>
	/// What the playback control window and the transcribe bar share: Play and Stop, position,
	/// hotkeys, auto-play and the device.
	/// </summary>
	public class PlayerWindow : Form, IPlayButton
	{
		protected Button playButton = new Button();
		protected Button stopButton = new Button();
		protected Label timeLabel = new Label();
		protected DictationReference dictation;
		private ToolTip toolTip = new ToolTip();
		private PlayButtonEventOperation operation;

		public PlayerWindow()
		{
			// KeyPreview gives the form's KeyDown each key before the focused button, so hotkeys
			// work whatever control has focus.
			KeyPreview = true;
			MaximizeBox = false;
			MinimizeBox = false;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			playButton.Name = playButton.Text = "Play";
			stopButton.Name = stopButton.Text = "Stop";
			timeLabel.Name = "Time";
			timeLabel.TextAlign = ContentAlignment.MiddleLeft;
			playButton.Click += delegate { Play(); };
			stopButton.Click += delegate { operation.Stop(); };
			KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (operation != null && operation.GuiHotkey != null)
				{
					// Handled is true only when GUIHotkeys acted on the key, so other keys still
					// reach the focused control.
					e.Handled = operation.GuiHotkey.KeyDown(e.KeyCode, dictation);
				}
			};
			Shown += delegate
			{
				if (AutoPlay)
				{
					Play();
				}
			};
			Controls.AddRange(new Control[] { playButton, stopButton, timeLabel });
			ShortcutRefreshEvent();
		}

		public bool AutoPlay { get; set; }
		public Device Device { get; set; }

		public PlayButtonEventOperation PlayButtonEventOperation
		{
			get
			{
				return operation;
			}
			set
			{
				operation = value;
				// Registering the window makes the operation refresh hotkeys and push the current
				// state into ShowPlayState at once.
				operation.ButtonInterface = this;
			}
		}

		/// <summary>
		/// Shows the dictation a second launch has set, comes to the front and plays when AutoPlay.
		/// </summary>
		public void ReceiveCommand()
		{
			ShowDictation();
			Activate();
			if (AutoPlay)
			{
				Play();
			}
		}

		public void ShortcutRefreshEvent()
		{
			if (!IsDisposed)
			{
				toolTip.SetToolTip(playButton, "Play (" + GUIHotkeys.PlayKey + ")");
				toolTip.SetToolTip(stopButton, "Stop (" + GUIHotkeys.StopKey + ")");
			}
		}

		public void ShowPlayState(bool playing, long position, long length)
		{
			if (!IsDisposed)
			{
				playButton.Enabled = !playing;
				stopButton.Enabled = playing;
				// Example: position 125400 ms shows 02:05, since 125400 / 60000 = 2 and 125400 /
				// 1000 % 60 = 5.
				timeLabel.Text = string.Format("{0:00}:{1:00} / {2:00}:{3:00}", position / 60000, position / 1000 % 60, length / 60000, length / 1000 % 60);
			}
		}

		protected virtual void ShowDictation()
		{
		}

		private void Play()
		{
			if (dictation != null && operation != null)
			{
				operation.Play(dictation);
			}
		}
	}
}
