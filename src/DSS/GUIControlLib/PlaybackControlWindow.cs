/*
 * Builds the playback control window on PlayerWindow's shared Play, Stop and time controls, adding
 * folder, file and foot-switch labels and a button that switches to the transcribe bar. Setting
 * FolderPath or PlayDictationData refreshes the labels through ShowDictation. The switch button
 * sets ShowTranscribe before closing, so the flag is still set after the close.
 */
using System.Drawing;
using System.Windows.Forms;
using DSS.DeviceOperation;
using DSS.DictationLib;

namespace DSS.GUIControlLib
{
	/// <summary>
	/// The playback control window: folder, file name, position, Play and Stop, the foot-switch
	/// indicator and the switch to the transcribe bar.
	/// </summary>
	public class PlaybackControlWindow : PlayerWindow
	{
		public enum WindowFormType { DSSPlayerNormal }

		private Label folderLabel = new Label();
		private Label fileLabel = new Label();
		private Label footLabel = new Label();
		private Button transcribeButton = new Button();
		private string folderPath = "";

		public PlaybackControlWindow()
		{
			Text = "Playback Control";
			ClientSize = new Size(330, 120);
			folderLabel.SetBounds(8, 8, 314, 18);
			fileLabel.SetBounds(8, 28, 314, 18);
			// These three controls come from PlayerWindow, whose constructor runs first and has
			// already added them to Controls; only their bounds are set here.
			timeLabel.SetBounds(8, 48, 200, 18);
			playButton.SetBounds(8, 70, 75, 24);
			stopButton.SetBounds(88, 70, 75, 24);
			transcribeButton.SetBounds(212, 70, 110, 24);
			footLabel.SetBounds(8, 98, 314, 18);
			transcribeButton.Name = "Switch";
			transcribeButton.Text = "Transcribe Bar";
			transcribeButton.Click += delegate
			{
				ShowTranscribe = true;
				Close();
			};
			Controls.AddRange(new Control[] { folderLabel, fileLabel, footLabel, transcribeButton });
		}

		public WindowFormType WindowForm { get; set; }
		public bool NewDictation { get; set; }
		public bool ShowTranscribe { get; set; }

		public string FolderPath
		{
			get
			{
				return folderPath;
			}
			set
			{
				folderPath = value;
				ShowDictation();
			}
		}

		public DictationReference PlayDictationData
		{
			get
			{
				return dictation;
			}
			set
			{
				dictation = value;
				ShowDictation();
			}
		}

		/// <summary>
		/// Shows the foot-switch indicator when the device is a foot switch.
		/// </summary>
		public void SetFootSwitchImg()
		{
			DeviceTypeKind kind = DeviceTypeKind.DEV_NONE;
			if (Device != null)
			{
				Device.GetType(out kind);
			}
			// Device.Name is read only when the kind is FOOT, which needs a non-null Device, so a
			// null Device just empties the label.
			footLabel.Text = kind == DeviceTypeKind.FOOT ? "Foot switch: " + Device.Name : "";
		}

		protected override void ShowDictation()
		{
			folderLabel.Text = folderPath;
			fileLabel.Text = dictation == null ? "" : dictation.FileName;
		}
	}
}
