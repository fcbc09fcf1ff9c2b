/*
 * Checks the two views over one dictation, which are the compact bar and the full window. These
 * tests cover the saved button order and screen clamping, switching between the views during
 * playback, saving each view's position, handing a file from a second launch to the running
 * instance, and closing on an external demand. Each test writes options with Start and drives the
 * UI through Run steps, one per tick.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DSS.App.PlaybackControl;
using DSS.GUIControlLib;
using DSS.UtilityLib;
using DSS.WorkflowLib;
using OptionManagement;
using Xunit;
using static PlaybackControl.Tests.Helpers;

namespace PlaybackControl.Tests
{
	public class ViewTests
	{
		[Fact]
		public void BarFollowsSavedOrderAndStaysOnScreen()
		{
			Start(o =>
			{
				// Display mode 1 must open the bar rather than the window.
				o.TranscribeBar.uiDisplayMode = 1;
				// These order values must put the view switch left of speed, and volume right of
				// speed.
				o.TranscribeBar.uiButtonCustomizationVolumeOrder = 8;
				o.TranscribeBar.uiButtonCustomizationSwitchViewModeOrder = 1;
				// A position of 5000 lies off a typical screen, and the bar is expected to be
				// pulled back into the working area.
				o.TranscribeBarWindow.uiPositionX = o.TranscribeBarWindow.uiPositionY = 5000;
			});
			MainWindow win = new MainWindow();
			win.CommandLines = new string[] { "PlaybackControl.exe", "-O", Wav("a.wav", 1000) };
			Run(win, () =>
			{
				TranscribeBar bar = Find<TranscribeBar>();
				Assert.Null(Find<PlaybackControlWindow>());
				Assert.True(bar.Controls["SWITCHVIEWMODE"].Left < bar.Controls["SPEED"].Left);
				Assert.True(bar.Controls["SPEED"].Left < bar.Controls["VOLUME"].Left);
				Assert.True(Screen.PrimaryScreen.WorkingArea.Contains(bar.Bounds));
				Assert.True(bar.Controls["Play"].Enabled);
				bar.Close();
			});
		}

		[Fact]
		public void SwitchingViewsKeepsPlayingAndSavesBothPositions()
		{
			Start();
			MainWindow win = new MainWindow();
			win.CommandLines = new string[] { "PlaybackControl.exe", Wav("a.wav", 5000) };
			// Without -O the clip auto-plays, and it is 5000 ms long so that it keeps playing
			// through both switches, which must not stop it.
			Run(win, () => ((Button)Find<PlaybackControlWindow>().Controls["Switch"]).PerformClick(), () =>
			{
				TranscribeBar bar = Find<TranscribeBar>();
				Assert.Equal("Transcribe Bar - a.wav", bar.Text);
				Assert.False(bar.Controls["Play"].Enabled);
				// The bar is moved before switching back, so its position is recorded when it
				// hides.
				bar.Location = new Point(40, 60);
				((Button)bar.Controls["SWITCHVIEWMODE"]).PerformClick();
			}, () =>
			{
				PlaybackControlWindow window = Find<PlaybackControlWindow>();
				Assert.Equal("a.wav", window.PlayDictationData.FileName);
				Assert.False(window.Controls["Play"].Enabled);
				window.Location = new Point(70, 80);
				window.Close();
			});
			// The options are written and then read back through a new OptionManager, so the bar's
			// X of 40 and the window's Y of 80 come from the file.
			UtilDataManager.GetInstance().WriteOptionData();
			OptionManager saved = new OptionManager();
			Assert.Equal(40u, saved.UserTranscribeBar.uiPositionX);
			Assert.Equal(80u, saved.UsrPlaybackControlWindow.uiPositionY);
		}

		[Fact]
		public void SecondLaunchHandsItsFileToTheRunningOne()
		{
			Start();
			// Holding the named mutex here makes the launched process find an instance already
			// running, and shareData is where the handed-over file arrives.
			using (ExecuteAuthorize held = ExecuteAuthorize.GetAuthorize("DSSPlayMutexPreventMultiRun"))
			using (PlaybackControlShareData shareData = new PlaybackControlShareData())
			{
				MainWindow win = new MainWindow();
				win.CommandLines = new string[] { "PlaybackControl.exe", "-O", Wav("a.wav", 1000) };
				win.ShareData = shareData;
				string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "PlaybackControl.exe");
				// The child gets up to 30 s to exit, and the empty step gives the running instance
				// a tick to load b.wav.
				Run(win, () => Assert.True(Process.Start("mono", "\"" + exe + "\" -O \"" + Wav("b.wav", 1000) + "\"").WaitForExit(30000)), () => { }, () =>
				{
					Assert.Equal("b.wav", win.PlayDictationData.FileName);
					Assert.Equal("b.wav", Find<PlaybackControlWindow>().PlayDictationData.FileName);
					Find<PlaybackControlWindow>().Close();
				});
			}
		}

		[Fact]
		public void ModuleDemandClosesTheWindow()
		{
			Start();
			MainWindow win = new MainWindow();
			win.CommandLines = new string[] { "PlaybackControl.exe", "-O", Wav("a.wav", 1000) };
			win.Connection = new ConnectionPlaybackControl();
			PlaybackControlWindow window = null;
			Run(win, () =>
			{
				window = Find<PlaybackControlWindow>();
				// Writing this file in the temp folder is the close demand; Run fails unless the
				// window closes within one tick.
				File.WriteAllText(Path.Combine(Path.GetTempPath(), "DSSPlayConnection.close"), "");
			}, () => { });
			Assert.True(window.IsDisposed);
		}
	}
}
