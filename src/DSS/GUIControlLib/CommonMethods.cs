/*
 * Gathers process-wide GUI helpers around licence, glossary and screen state. LicenseCheck reads
 * the licence type from the registry, while GetUDPWrapper hands out the one shared wrapper.
 * CreateErrorMessages fills the map that the play error path reads, so it must run before a play
 * can fail. AjustVisibleShowPosition fits a window into the primary screen's working area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using DSS.GUIResourceLib;
using DSS.PlayerLib;

namespace DSS.GUIControlLib
{
	public enum TranscribeBarDisplayMode { PLAYBACK, TRANSCRIBEBAR }

	public static class CommonMethods
	{
		public enum LicenseCheckType { STANDALONE, UDP, LM }

		private static UDPWrapper udpWrapper = new UDPWrapper();

		/// <summary>
		/// The glossary id of the message shown for each failing player result.
		/// </summary>
		internal static Dictionary<PlayerResult, int> errorMessages = new Dictionary<PlayerResult, int>();

		public static LicenseCheckType LicenseType { get; set; }

		public static string[] GetCommandLines()
		{
			return Environment.GetCommandLineArgs();
		}

		public static bool GlossaryInitializeResult(Glossary.GlossaryResult result)
		{
			if (result == Glossary.GlossaryResult.SUCCESS)
			{
				return true;
			}
			DSSLogger.Log.Output(DSSLogger.Log.LogType.ERROR, "CommonMethods", "GlossaryInitializeResult", "{0}", result);
			// The text is literal English because GetString has no texts after a failed first
			// load.
			MessageBox.Show("The glossary of the selected language could not be read (" + result + ").", "Playback Control", MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}

		/// <summary>
		/// The licence type under HKLM\SOFTWARE\Minoza\ODMSR6\License (value Type: "UDP" or "LM").
		/// </summary>
		public static LicenseCheckType LicenseCheck()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Minoza\ODMSR6\License"))
			{
				// A missing key or a value that is not a string gives null, which falls through to
				// STANDALONE.
				string type = key == null ? null : key.GetValue("Type") as string;
				if (type == "UDP")
				{
					return LicenseCheckType.UDP;
				}
				return type == "LM" ? LicenseCheckType.LM : LicenseCheckType.STANDALONE;
			}
		}

		public static UDPWrapper GetUDPWrapper()
		{
			return udpWrapper;
		}

		public static void CreateErrorMessages()
		{
			// These cover both failing PlayerResult values; the play error path indexes this map
			// directly, so a new failing result needs an entry here.
			errorMessages[PlayerResult.FORMAT_ERROR] = 2828;
			errorMessages[PlayerResult.NO_AUDIO_DEVICE] = 2829;
		}
	}

	public static class ScreenInformation
	{
		public static void GetVisibleShowRectangle(out Rectangle rect)
		{
			rect = Screen.PrimaryScreen.WorkingArea;
		}

		/// <summary>
		/// Cuts the size to the visible area and moves the point so the whole rectangle lies in it.
		/// </summary>
		public static void AjustVisibleShowPosition(Point point, Size size, out Point newPoint, out Size newSize)
		{
			Rectangle area;
			GetVisibleShowRectangle(out area);
			newSize = new Size(Math.Min(size.Width, area.Width), Math.Min(size.Height, area.Height));
			// The size is cut first and the point then clamped between the area's start and its
			// end minus that size. Example: an area of 0,0 1920x1040, size 400x300 at (1700, -20)
			// gives X = max(0, min(1700, 1520)) = 1520 and Y = max(0, min(-20, 740)) = 0.
			newPoint = new Point(Math.Max(area.Left, Math.Min(point.X, area.Right - newSize.Width)), Math.Max(area.Top, Math.Min(point.Y, area.Bottom - newSize.Height)));
		}
	}
}
