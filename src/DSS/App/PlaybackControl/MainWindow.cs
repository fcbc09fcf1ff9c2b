/*
 * Runs a hidden, minimized host form that shows one of two child windows, a playback control
 * window or a transcribe bar, and gives it the dictation named on the command line. The
 * constructor checks the license, picks the child from the module type and the configured display
 * mode, and creates it before device notifications start. Program then sets CommandLines,
 * ShareData and Connection before Application.Run, and Load shows the child. A command forwarded
 * from a second launch stops playback and parses the arguments again. When a child closes, the
 * host either builds the other kind of child or closes itself.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using DSS.GUIControlLib;
using OptionManagement;
using System.Drawing;
using DSS.DeviceOperation;
using DSS.DictationLib;
using DSS.FileOperationLib;
using DSS.WorkflowLib;
using DSS.GUIResourceLib;
using DSS.DSSLogger;
using System.IO;
using DSS.UtilityLib;
using DSS.PlayerLib;

namespace DSS.App.PlaybackControl
{
	public partial class MainWindow : Form
	{
		private PlaybackControlWindow playBackControl;
		private PlayButtonEventOperation playButtonEvent;

		private string[] commandLines;

		private PlaybackControlShareData shareData;
		private ConnectionPlaybackControl connectionPlayBack;
		private TranscribeBar transcribeBar;
		private DictationReference dictation;
		private DeviceController deviceController;
		private bool autoPlay;

		public MainWindow()
		{
			Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "MainWindow", "コンストラクタが呼ばれました。");

			InitializeComponent();

			//ライセンスチェック
			CommonMethods.LicenseType = CommonMethods.LicenseCheck();

			// The UDP wrapper is set up only while the static InitCheck flag is false, so later
			// windows in the same process skip that setup.
			if (CommonMethods.LicenseType == CommonMethods.LicenseCheckType.UDP)
			{
				if (UDPWrapper.InitCheck == false)
				{
					//UDPライセンスチェック
					CommonMethods.LicenseType = CommonMethods.LicenseCheckType.UDP;
					UDPWrapper wrapper = CommonMethods.GetUDPWrapper();
					wrapper.SetLicenseCheck(true);
					UDPWrapper.InitCheck = true;
				}
			}
			else if (CommonMethods.LicenseType == CommonMethods.LicenseCheckType.LM)
			{
				CommonMethods.LicenseType = CommonMethods.LicenseCheckType.LM;
				LMwrapper.LicenseCheck = true;
			}

			commandLines = null;
			shareData = null;
			connectionPlayBack = null;
			dictation = null;
			deviceController = DeviceController.GetInstance();
			autoPlay = true;

			CommonMethods.CreateErrorMessages();

			// A missing device controller only produces a warning. Every later use of
			// deviceController in this class is guarded against null.
			if (deviceController == null)
			{
				MessageBox.Show(Glossary.GetString(3112), Glossary.GetString(2784), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// The play button event and its hotkey object reference each other. Both must exist
			// before either Create method runs, because those methods subscribe the child to
			// HotkeyRefresh.
			playButtonEvent = new PlayButtonEventOperation();
			playButtonEvent.InformationReadOnly = true;
			playButtonEvent.GuiHotkey = new GUIHotkeys();
			playButtonEvent.GuiHotkey.PlaybuttonOperation = playButtonEvent;
			playButtonEvent.GuiHotkey.Type = GUIHotkeyInfo.HotkeyType.GUI;
			
			DeviceButtonEventConverter.GetInstance();

			TranscribeBarDisplayMode dispMode = TranscribeBarDisplayMode.PLAYBACK;
			// Only the transcription module reads the display mode from configuration; the
			// dictation module always uses PLAYBACK. If that configuration is missing, the
			// constructor returns early, so no child is created and device notification never
			// starts.
			if (UtilDataManager.GetInstance().ModuleType == ModuleType.TRANSCRIPTION)
			{
				Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "MainWindow", "TMとして起動されました。");
				CfgUsTranscribeBar cfgBar = UtilDataManager.GetInstance().CfgTranscribeBar;
				if (cfgBar == null)
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "MainWindow", "Transcribe Bar情報（GUI）が取得できませんでした。");
					this.Close();
					return;
				}
				dispMode = (TranscribeBarDisplayMode)cfgBar.uiDisplayMode;
			}
			else
			{
				Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "MainWindow", "DMとして起動されました。");
			}

			Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "MainWindow", "Dispaly Modeは、{0}です。", dispMode);

			// Exactly one child is created here. The FormClosed handlers below can later switch to
			// the other kind.
			if (dispMode == TranscribeBarDisplayMode.PLAYBACK)
			{
				CreatePlaybackControl();
			}
			else
			{
				CreateTranscribeBar();
			}

			if (deviceController != null)
			{
				deviceController.StartDeviceNotify();
			}
		}

		public string[] CommandLines
		{
			get
			{
				return commandLines;
			}
			set
			{
				// The value is stored before validation, so the getter returns it even when a
				// check below rejects it.
				commandLines = value;

				//コマンドラインのチェック
				if (commandLines.Length <= 1)
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "CommandLines", "コマンドラインが指定されていません。");
					MessageBox.Show(Glossary.GetString(2828), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				string strDictationFile = "";

				// Each command line turns auto-play on again, so a launch after an earlier -O plays.
				autoPlay = true;
				if (playBackControl != null)
				{
					playBackControl.AutoPlay = true;
				}
				if (transcribeBar != null)
				{
					transcribeBar.AutoPlay = true;
				}

				//コマンドラインのオプション文字列のチェック（-O、-P、単独 の3種類）
				if (string.Compare(commandLines[1], "-O", true) == 0)
				{
					Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "CommandLines", "「開く」オプションで起動。");
					if (playBackControl != null)
					{
						playBackControl.AutoPlay = false;
						autoPlay = false;
					}
					if (transcribeBar != null)
					{
						transcribeBar.AutoPlay = false;
						autoPlay = false;
					}
					strDictationFile = commandLines.Length > 2 ? commandLines[2] : "";
				}
				else if (string.Compare(commandLines[1], "-P", true) == 0)
				{
					Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "CommandLines", "「再生」オプションで起動。");
					strDictationFile = commandLines.Length > 2 ? commandLines[2] : "";
				}
				else
				{
					Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "CommandLines", "単独起動。");
					strDictationFile = commandLines[1]; 
				}

				//デバイスチェック
				string[] devices = null;
				playButtonEvent.GetSpeakerDevices(out devices, DeviceType.AUDIO);
				// Missing audio output stops the launch only when auto-play is on, so "-O" still
				// opens a file on a machine with no speakers.
				if (devices.Length == 0 && autoPlay)
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "CommandLines", "自動再生指定で AudioDevice がありません。");
					MessageBox.Show(Glossary.GetString(2829), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				
				//ファイル名のダブルクォーテーションチェック
				if (strDictationFile.Length >= 2 && strDictationFile.Substring(0, 1) == @"""" && strDictationFile.Substring(strDictationFile.Length - 1, 1) == @"""")
				{
					strDictationFile = strDictationFile.Remove(0, 1);
					strDictationFile = strDictationFile.Remove(strDictationFile.Length - 1, 1);
				}

				//拡張子チェック
				string strExtention = "";
				// The extension keeps its dot and needs position > 0, so a name like ".dss" has no
				// extension. For "C:\d\memo.DS2" it is ".DS2", which passes the check because case
				// is ignored.
				int position = strDictationFile.LastIndexOf('.');
				if (position > 0)
				{
					strExtention = strDictationFile.Substring(position);
				}
				if (string.Compare(strExtention, ".dss", true) != 0 && string.Compare(strExtention, ".wma", true) != 0 && string.Compare(strExtention, ".wav", true) != 0 && string.Compare(strExtention, ".ds2", true) != 0 && string.Compare(strExtention, ".mp3", true) != 0 && string.Compare(strExtention, ".$dss", true) != 0 && string.Compare(strExtention, ".$wav", true) != 0 && string.Compare(strExtention, ".$wma", true) != 0 && string.Compare(strExtention, ".$mp3", true) != 0)
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "CommandLines", "DSSファイル以外のものが指定されました。");
					MessageBox.Show(Glossary.GetString(2828), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				//存在するかチェック
				string strFilePath = strDictationFile;
				if (!File.Exists(strFilePath))
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "CommandLines", "ファイルが存在しません。");
					MessageBox.Show(Glossary.GetString(2830), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				//ディレクトリが取得できるかチェック
				int slash = strFilePath.LastIndexOf('\\');
				if (slash == -1)
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "CommandLines", "ディレクトリパスが不正です。");
					MessageBox.Show(Glossary.GetString(2828), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				if (playBackControl != null)
				{
					//ディレクトリセット
					playBackControl.FolderPath = strFilePath.Substring(0, slash);
				}

				//パスからDictationを取得
				DictationReference dictation = null;
				FileOperation.GetDictationFromPath(strFilePath, out dictation, DSSLicenseIDCheck.DO_NOT);
				if (dictation == null)
				{
					Log.Output(Log.LogType.ERROR, "MainWindow", "CommandLines", "Dictationの作成に失敗しました。");
					MessageBox.Show(Glossary.GetString(2828), Glossary.GetString(1165), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				// Going through the property also forwards the dictation to whichever child
				// exists.
				PlayDictationData = dictation;
			}
		}
		public DictationReference PlayDictationData
		{
			get
			{
				return dictation;
			}
			// The value goes to the field and to each existing child. A null value is accepted and
			// only logged.
			set
			{
				//コマンドラインで指定されたDictationをセットする
				dictation = value;
				if (playBackControl != null)
				{
					playBackControl.PlayDictationData = value;
				}
				if (transcribeBar != null)
				{
					transcribeBar.Dictation = value;
				}

				if (dictation == null)
				{
					Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "PlayDictationData", "指定されたDictationがnullです。");
				}
			}
		}
		public PlaybackControlShareData ShareData
		{
			// Each set adds one more handler, and a null value would throw on subscription.
			set
			{
				shareData = value;
				shareData.ReceiveCommand += new EventHandler(shareData_ReceiveCommand);
			}
		}
		public ConnectionPlaybackControl Connection
		{
			// Each set adds one more handler, and a null value would throw on subscription.
			set
			{
				connectionPlayBack = value;
				connectionPlayBack.DemandedCloseWindow += new EventHandler(connectionPlayBack_DemandedCloseWindow);
			}
		}
		private void CreateTranscribeBar()
		{
			transcribeBar = new TranscribeBar();
			UsrWcTranscribeBar wc = UtilDataManager.GetInstance().UserTranscribeBar;
			if (wc != null)
			{
				// The saved X and Y are offsets from the top-left of the visible area. The sum is
				// then moved to fit on screen, and the adjusted size that comes back is ignored.
				transcribeBar.StartPosition = FormStartPosition.Manual;
				//穴埋めなので、X、Y座標の足し算を実施。
				Rectangle visibleRect;
				ScreenInformation.GetVisibleShowRectangle(out visibleRect);
				Point showPoint = new Point(visibleRect.Left + (int)wc.uiPositionX, visibleRect.Top + (int)wc.uiPositionY);
				Size showSize = new Size(transcribeBar.Width, transcribeBar.Height);
				Point newPoint;
				Size dummySize;
				ScreenInformation.AjustVisibleShowPosition(showPoint, showSize, out newPoint, out dummySize);
				transcribeBar.Location = newPoint;
			}
			else
			{
				Log.Output(Log.LogType.ERROR, "MainWindow", "CreateTranscribeBar", "Transcribe Bar情報（オプション設定）が取得できませんでした。");
			}

			// The keys are control-type names as strings and the values are the configured button
			// orders. The bar reads this map through ButtonCustomize.
			Hashtable ht = new Hashtable();
			CfgUsTranscribeBar cfgBar = UtilDataManager.GetInstance().CfgTranscribeBar;
			ht.Add(TranscribeBar.ControlType.VOLUME.ToString(), cfgBar.uiButtonCustomizationVolumeOrder);
			ht.Add(TranscribeBar.ControlType.SPEED.ToString(), cfgBar.uiButtonCustomizationSpeedControlOrder);
			ht.Add(TranscribeBar.ControlType.NOISECANCEL.ToString(), cfgBar.uiButtonCustomizationNoiseCancelOrder);
			ht.Add(TranscribeBar.ControlType.TONECONTROL.ToString(), cfgBar.uiButtonCustomizationToneControlOrder);
			ht.Add(TranscribeBar.ControlType.SELECTCHANNEL.ToString(), cfgBar.uiButtonCustomizationSelectChannelOrder);
			ht.Add(TranscribeBar.ControlType.INSERTDELETEINDEX.ToString(), cfgBar.uiButtonCustomizationInsertDeleteIndexMarkOrder);
			ht.Add(TranscribeBar.ControlType.PROPERTYVIEW.ToString(), cfgBar.uiButtonCustomizationPropertyViewOrder);
			ht.Add(TranscribeBar.ControlType.SWITCHVIEWMODE.ToString(), cfgBar.uiButtonCustomizationSwitchViewModeOrder);
			transcribeBar.ButtonCustomize = ht;

			if (playButtonEvent != null)
			{
				// Every new bar adds another subscriber to HotkeyRefresh on the shared play button
				// event.
				playButtonEvent.HotkeyRefresh += new EventOperation.HotkeyRefreshEvent(transcribeBar.ShortcutRefreshEvent);
			}
			
			transcribeBar.FormClosed += new FormClosedEventHandler(transcribeBar_FormClosed);
			transcribeBar.PlayButtonEventOperation = playButtonEvent;
			transcribeBar.PlayButtonEventOperation.ButtonInterface = transcribeBar;

			//デバイスの初期設定。
			Device[] devices = new Device[0];
			if (deviceController != null)
			{
				deviceController.GetDeviceList(out devices);
			}
			// The device kind is read only inside the device's critical section, and only when
			// that section is enabled; otherwise it stays DEV_NONE. The first device that reports
			// FOOT is attached to the bar.
			foreach (Device device in devices)
			{
				DeviceTypeKind deviceKind = DeviceTypeKind.DEV_NONE;
				using (AutoCriticalSection section = new AutoCriticalSection(device))
				{
					if (section.IsEnable())
					{
						device.GetType(out deviceKind);
					}
				}
				if (deviceKind == DeviceTypeKind.FOOT)
				{
					transcribeBar.Device = device;
					break;
				}
			}
			if (transcribeBar.Device == null)
			{
				Log.Output(Log.LogType.WARN, "MainWindow", "CreateTranscribeBar", "Foot Switchが接続されていません。");
			}
			transcribeBar.Apri = true;
			// The autoPlay field decides auto-play for a bar created before the command line is
			// parsed.
			transcribeBar.AutoPlay = autoPlay;

			if (dictation != null)
			{
				transcribeBar.Dictation = dictation;
			}
			else
			{
				Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "CreateTranscribeBar", "指定されたDictationがnullです。");
			}

			// Recording is switched off for the bar.
			transcribeBar.EnabledRecording = false;
		}
		private void CreatePlaybackControl()
		{

			playBackControl = new PlaybackControlWindow();

			UsrWcPlaybackControlWindow wc = UtilDataManager.GetInstance().UsrPlaybackControlWindow;
			if (wc != null)
			{
				playBackControl.StartPosition = FormStartPosition.Manual;
				// The saved position is used as is, without the visible-area adjustment that the
				// transcribe bar gets.
				playBackControl.Location = new Point((int)wc.uiPositionX, (int)wc.uiPositionY);
			}
			else
			{
				Log.Output(Log.LogType.ERROR, "MainWindow", "CreatePlaybackControl", "Playback control情報（オプション設定）が取得できませんでした。");
			}
			
			playBackControl.WindowForm = PlaybackControlWindow.WindowFormType.DSSPlayerNormal;

			//ホットキーをセット
			if (playButtonEvent != null)
			{
				playButtonEvent.HotkeyRefresh += new EventOperation.HotkeyRefreshEvent(playBackControl.ShortcutRefreshEvent);
			}
			else
			{
				Log.Output(Log.LogType.ERROR, "MainWindow", "CreatePlaybackControl", "Play Button Eventオブジェクトがnullでした。");
			}

			ModuleType moduleType = UtilDataManager.GetInstance().ModuleType;

			//デバイスの初期設定。
			Device[] devices = new Device[0];
			if (deviceController != null)
			{
				deviceController.GetDeviceList(out devices);
			}
			// In the dictation module the first listed device is taken whatever its kind.
			// Otherwise, as for the transcribe bar, only the first foot switch is taken.
			foreach (Device device in devices)
			{
				if (moduleType == ModuleType.DICTATION)
				{
					playBackControl.Device = device;
					break;
				}

				DeviceTypeKind deviceKind = DeviceTypeKind.DEV_NONE;
				using (AutoCriticalSection section = new AutoCriticalSection(device))
				{
					if (section.IsEnable())
					{
						device.GetType(out deviceKind);
					}
				}
				if (deviceKind == DeviceTypeKind.FOOT)
				{
					playBackControl.Device = device;
					break;
				}
			}
			// A missing device is logged as normal in the dictation module and as a warning
			// otherwise.
			if (playBackControl.Device == null)
			{
				if (moduleType == ModuleType.DICTATION)
				{
					Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "CreatePlaybackControl", "デバイスが接続されていません。");
				}
				else
				{
					Log.Output(Log.LogType.WARN, "MainWindow", "CreatePlaybackControl", "Foot Switchが接続されていません。");
				}
			}
			
			if (dictation != null)
			{
				//指定されたDictationをセットする
				playBackControl.PlayDictationData = dictation;
			}
			else
			{
				Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "CreatePlaybackControl", "指定されたDictationがnullです。");
			}

			playBackControl.PlayButtonEventOperation = playButtonEvent;

			// The window opens an existing dictation, not a new one, and takes its auto-play
			// setting from the field.
			playBackControl.NewDictation = false;
			playBackControl.AutoPlay = autoPlay;

			playBackControl.FormClosed += new FormClosedEventHandler(playBackControl_FormClosed);
		}
		private void MainWindow_Load(object sender, EventArgs e)
		{
			// The host stays invisible; only the child is shown. The foot switch image is set
			// before the first Show.
			this.Visible = false;
			
			if (playBackControl != null)
			{
				playBackControl.SetFootSwitchImg();
				playBackControl.Show();
			}
			if (transcribeBar != null)
			{
				transcribeBar.Show();
			}
		}
		/// <summary>
		/// The running playback is ended before the forwarded arguments replace the current ones.
		/// </summary>
		private void shareData_ReceiveCommand(object sender, EventArgs e)
		{
			Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "shareData_ReceiveCommand", "ReceiveCommandイベントが呼ばれました。");
			//現在の再生処理をとめる
			playButtonEvent.End(true, false);

			//コマンドラインをセットする
			// Matches the \n join done by the second instance in Program.Main.
			CommandLines = shareData.CommandLine.Split('\n');

			if (playBackControl != null)
			{
				playBackControl.ReceiveCommand();
			}
			if (transcribeBar != null)
			{
				transcribeBar.ReceiveCommand();
			}
		}
		/// <summary>
		/// Children are closed only when their handles exist. Closing them first runs their
		/// FormClosed handlers, which save their positions.
		/// </summary>
		private void connectionPlayBack_DemandedCloseWindow(object sender, EventArgs e)
		{
			Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "connectionPlayBack_DemandedCloseWindow", "DemandedCloseWindowイベントが呼ばれました。");
			if (playBackControl != null)
			{
				if (playBackControl.Created == true)
				{
					playBackControl.Close();
				}
			}
			if (transcribeBar != null)
			{
				if (transcribeBar.Created == true)
				{
					transcribeBar.Close();
				}
			}
			this.Close();
		}
		private void playBackControl_FormClosed(object sender, FormClosedEventArgs e)
		{
			Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "playBackControl_FormClosed", "Closeイベントが呼ばれました。");

			// The window location is written back into the option data, which Program saves on
			// exit.
			PlaybackControlWindow window = (PlaybackControlWindow)sender;
			UsrWcPlaybackControlWindow wc = UtilDataManager.GetInstance().UsrPlaybackControlWindow;
			if (wc != null)
			{
				wc.uiPositionX = (uint)window.Location.X;
				wc.uiPositionY = (uint)window.Location.Y;
			}
			// When the window asks to switch, a transcribe bar replaces it and the field is
			// cleared so later null checks skip the disposed window. Otherwise the host closes,
			// which ends Application.Run.
			if (window.ShowTranscribe == true)
			{
				CreateTranscribeBar();
				transcribeBar.Show();

				window.Dispose();
				playBackControl = null;
			}
			else
			{
				window.Dispose();
				this.Close();
			}
		}
		private void transcribeBar_FormClosed(object sender, FormClosedEventArgs e)
		{
			Log.Output(Log.LogType.PERFORMANCE, "MainWindow", "transcribeBar_FormClosed", "Closeイベントが呼ばれました。");
			// The bar's location is written back into the option data in the same way.
			TranscribeBar window = (TranscribeBar)sender;
			UsrWcTranscribeBar wc = UtilDataManager.GetInstance().UserTranscribeBar;
			if (wc != null)
			{
				wc.uiPositionX = (uint)window.Location.X;
				wc.uiPositionY = (uint)window.Location.Y;
			}
			// When the bar asks to switch, a playback window replaces it and the field is cleared.
			// Otherwise the host closes.
			if (window.ShowPlaybackControlWindow == true)
			{
				CreatePlaybackControl();
				playBackControl.SetFootSwitchImg();
				playBackControl.Show();

				window.Dispose();
				transcribeBar = null;
			}
			else
			{
				this.Close();
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			// The license type is checked again here instead of reading CommonMethods.LicenseType.
			if (CommonMethods.LicenseCheck() == CommonMethods.LicenseCheckType.UDP)
			{
				UDPWrapper wrapper = CommonMethods.GetUDPWrapper();
				wrapper.EndLicense();
			}

			if (playButtonEvent != null)
			{
				playButtonEvent.Dispose();
			}

			// The singleton is fetched again, so it is disposed even when the field was never
			// used.
			DeviceController control = DeviceController.GetInstance();
			if (control != null)
			{
				control.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
