/*
 * Drives MainWindow through its command-line arguments and checks the Player's WAV parsing
 * directly. Each window test calls Start to write options and set up the singletons, builds a
 * MainWindow, and assigns CommandLines. Run then pumps the message loop and executes one step per
 * 600 ms tick, so an empty step only waits a tick. Dialogs counts and closes the message boxes
 * that error handling shows.
 */
using System;
using System.Threading;
using DSS.App.PlaybackControl;
using DSS.GUIControlLib;
using DSS.PlayerLib;
using Xunit;
using static PlaybackControl.Tests.Helpers;

namespace PlaybackControl.Tests
{
	public class PlaybackTests
	{
		[Fact]
		public void CommandLinePlaysWavInPlaybackWindow()
		{
			Start();
			MainWindow win = new MainWindow();
			// Wav returns a backslash path, and the test expects FileName to keep only the last
			// part.
			win.CommandLines = new string[] { "PlaybackControl.exe", "-P", Wav("a.wav", 1000) };
			Assert.Equal("a.wav", win.PlayDictationData.FileName);
			PlaybackControlWindow window = null;
			// With -P the clip starts playing at once, so Play is disabled on the first tick; the
			// empty step lets the third tick come at about 1800 ms, after the 1000 ms clip has
			// ended.
			Run(win, () =>
			{
				window = Find<PlaybackControlWindow>();
				Assert.False(window.Controls["Play"].Enabled);
			}, () => { }, () =>
			{
				Assert.Equal("00:01 / 00:01", window.Controls["Time"].Text);
				Assert.True(window.Controls["Play"].Enabled);
				window.Close();
			});
		}

		[Fact]
		public void CommandLineErrorsShowMessageAndSetNoDictation()
		{
			Start();
			string wav = Wav("a.wav", 1000);
			// The bad cases are no file, a wrong extension, a missing file, a path with forward
			// slashes, and -P with no file; each must show exactly one message and leave no
			// dictation.
			string[][] bad =
			{
				new string[] { "PlaybackControl.exe" },
				new string[] { "PlaybackControl.exe", wav.Replace(".wav", ".txt") },
				new string[] { "PlaybackControl.exe", wav.Replace("a.wav", "missing.wav") },
				new string[] { "PlaybackControl.exe", wav.Replace('\\', '/') },
				new string[] { "PlaybackControl.exe", "-P" },
			};
			foreach (string[] args in bad)
			{
				MainWindow win = new MainWindow();
				Assert.Equal(1, Dialogs(() => win.CommandLines = args));
				Assert.Null(win.PlayDictationData);
			}
			// Start clears this variable, so here the device list names only a pedal; plain
			// arguments auto-play, and the missing audio output is reported.
			Environment.SetEnvironmentVariable("DSS_DEVICES", "FOOT:Pedal");
			MainWindow noAudio = new MainWindow();
			Assert.Equal(1, Dialogs(() => noAudio.CommandLines = new string[] { "PlaybackControl.exe", wav }));
			Assert.Null(noAudio.PlayDictationData);
			MainWindow open = new MainWindow();
			// -O opens without playing, so no device is needed and no message appears.
			Assert.Equal(0, Dialogs(() => open.CommandLines = new string[] { "PlaybackControl.exe", "-O", wav }));
			Assert.NotNull(open.PlayDictationData);
			// A later -P turns auto-play on again, so the missing audio output is reported.
			Assert.Equal(1, Dialogs(() => open.CommandLines = new string[] { "PlaybackControl.exe", "-P", wav }));
		}

		[Fact]
		public void PlayerReadsLengthFromWaveHeaderOnly()
		{
			Player player = new Player();
			// 2500 ms gives 40000 data bytes at 16000 bytes per second; the test expects Length to
			// be derived from that header arithmetic.
			string wav = Wav("b.wav", 2500).Replace('\\', '/');
			Assert.Equal(PlayerResult.SUCCESS, player.Open(wav));
			Assert.Equal(2500, player.Length);
			byte[] bytes = System.IO.File.ReadAllBytes(wav);
			// Offset 8 holds the first letter of the WAVE tag, so changing it must make Open
			// reject the file.
			bytes[8] = (byte)'X';
			System.IO.File.WriteAllBytes(wav, bytes);
			Assert.Equal(PlayerResult.FORMAT_ERROR, player.Open(wav));
			System.IO.File.WriteAllBytes(wav, new byte[] { 0xFF, 0xFB, 0x90, 0x64, 0, 0, 0, 0, 0, 0, 0, 0 });
			Assert.Equal(PlayerResult.FORMAT_ERROR, player.Open(wav));
		}
	}
}
