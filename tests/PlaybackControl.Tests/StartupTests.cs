/*
 * Checks the startup pieces that run before the main window: option loading with the OAT server
 * probe, glossary loading, and the licence type read from the registry.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using DSS.GUIControlLib;
using DSS.GUIResourceLib;
using DSS.UtilityLib;
using Microsoft.Win32;
using OptionManagement;
using Xunit;
using static PlaybackControl.Tests.Helpers;

namespace PlaybackControl.Tests
{
	public class StartupTests
	{
		[Fact]
		public void OptionManagerReportsRepositoryAndOatServer()
		{
			// The option file is malformed XML; the manager must report failure yet still fall
			// back to English.
			File.WriteAllText(OptionFile, "<broken");
			OptionManager broken = new OptionManager();
			Assert.False(broken.RepositorySuccess);
			Assert.Equal("English", broken.CfgGeneral.strLanguageSelectionLanguage);
			// Port 0 makes the system pick a free port, and the server string is built from the
			// one assigned.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			string server = "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			Start(o => o.OATServer = server);
			Assert.True(UtilDataManager.GetInstance().OptionManager.OATServerSuccess);
			// With the listener stopped, the next probe is refused, so only OATServerSuccess turns
			// false.
			listener.Stop();
			Start(o => o.OATServer = server);
			Assert.True(UtilDataManager.GetInstance().OptionManager.RepositorySuccess);
			Assert.False(UtilDataManager.GetInstance().OptionManager.OATServerSuccess);
		}

		[Fact]
		public void GlossaryOfMissingLanguageStopsStart()
		{
			Glossary.GlossaryResult result = Glossary.Initialize("app", "Klingon");
			Assert.Equal(Glossary.GlossaryResult.FILE_NOT_FOUND, result);
			// A failed glossary result must show exactly one message and return false.
			Assert.Equal(1, Dialogs(() => Assert.False(CommonMethods.GlossaryInitializeResult(result))));
		}

		[Fact]
		public void LicenseCheckReadsRegistryType()
		{
			// The test needs write access to HKLM; with no Type value the check yields STANDALONE.
			const string path = @"SOFTWARE\Minoza\ODMSR6\License";
			try
			{
				Assert.Equal(CommonMethods.LicenseCheckType.STANDALONE, CommonMethods.LicenseCheck());
				Registry.LocalMachine.CreateSubKey(path).SetValue("Type", "UDP");
				Assert.Equal(CommonMethods.LicenseCheckType.UDP, CommonMethods.LicenseCheck());
				Registry.LocalMachine.CreateSubKey(path).SetValue("Type", "LM");
				Assert.Equal(CommonMethods.LicenseCheckType.LM, CommonMethods.LicenseCheck());
			}
			finally
			{
				// false stops the delete from throwing when the key was never created.
				Registry.LocalMachine.DeleteSubKeyTree(path, false);
			}
		}
	}
}
