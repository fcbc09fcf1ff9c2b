// Stand-in for the network licence clients (UDP licence server, licence manager). There is no
// licence server here, so every request is refused: turning a check on shows a message and ends
// the process with exit code 1.
using System;
using System.Windows.Forms;

namespace DSS.GUIControlLib
{
	public class UDPWrapper
	{
		public static bool InitCheck { get; set; }

		public void SetLicenseCheck(bool check)
		{
			if (check)
			{
				LicenseRefusal.Refuse();
			}
		}

		public void EndLicense()
		{
		}
	}

	public static class LMwrapper
	{
		public static bool LicenseCheck
		{
			get
			{
				return false;
			}
			set
			{
				if (value)
				{
					LicenseRefusal.Refuse();
				}
			}
		}
	}

	internal static class LicenseRefusal
	{
		internal static void Refuse()
		{
			DSSLogger.Log.Output(DSSLogger.Log.LogType.ERROR, "LicenseRefusal", "Refuse", "No licence server answered.");
			MessageBox.Show("No licence server answered. The licence check is refused.", "Licence", MessageBoxButtons.OK, MessageBoxIcon.Error);
			Environment.Exit(1);
		}
	}
}
