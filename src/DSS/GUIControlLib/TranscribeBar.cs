using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DSS.DictationLib;

namespace DSS.GUIControlLib
{
	/// <summary>
	/// The transcribe bar: Play, Stop and position, then eight controls in the order the options
	/// give. Only the switch to the playback control window works; the other seven are
	/// placeholders for functions this program does not have.
	/// </summary>
	public class TranscribeBar : PlayerWindow
	{
		public enum ControlType { VOLUME, SPEED, NOISECANCEL, TONECONTROL, SELECTCHANNEL, INSERTDELETEINDEX, PROPERTYVIEW, SWITCHVIEWMODE }

		private static readonly string[] texts = { "Vol", "Speed", "NC", "Tone", "Ch", "Index", "Prop", "View" };
		private Hashtable buttonCustomize;

		public TranscribeBar()
		{
			Text = "Transcribe Bar";
			ClientSize = new Size(580, 32);
			playButton.SetBounds(4, 4, 48, 24);
			stopButton.SetBounds(54, 4, 48, 24);
			timeLabel.SetBounds(106, 4, 90, 24);
			foreach (ControlType type in Enum.GetValues(typeof(ControlType)))
			{
				Button button = new Button();
				button.Name = type.ToString();
				button.Text = texts[(int)type];
				button.SetBounds(200 + 47 * (int)type, 4, 45, 24);
				button.Enabled = type == ControlType.SWITCHVIEWMODE;
				Controls.Add(button);
			}
			Controls[ControlType.SWITCHVIEWMODE.ToString()].Click += delegate
			{
				ShowPlaybackControlWindow = true;
				Close();
			};
		}

		public bool ShowPlaybackControlWindow { get; set; }
		public bool Apri { get; set; }
		public bool EnabledRecording { get; set; }

		public DictationReference Dictation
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
		/// Control name to order: the controls stand left to right by order.
		/// </summary>
		public Hashtable ButtonCustomize
		{
			get
			{
				return buttonCustomize;
			}
			set
			{
				buttonCustomize = value;
				string[] names = Enum.GetNames(typeof(ControlType));
				uint[] orders = new uint[names.Length];
				for (int i = 0; i < names.Length; i++)
				{
					orders[i] = Convert.ToUInt32(value[names[i]]);
				}
				Array.Sort(orders, names);
				for (int i = 0; i < names.Length; i++)
				{
					Controls[names[i]].Left = 200 + 47 * i;
				}
			}
		}

		protected override void ShowDictation()
		{
			Text = dictation == null ? "Transcribe Bar" : "Transcribe Bar - " + dictation.FileName;
		}
	}
}
