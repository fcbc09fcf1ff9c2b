/*
 * Holds run-wide helpers: a file lock that keeps a second instance from running, and one shared
 * holder of the module type and option data. UtilDataManager's instance is null until
 * CreateInstance. Its Cfg properties read straight through to the OptionManager made then.
 */
using System;
using System.IO;
using OptionManagement;

namespace DSS.UtilityLib
{
	public enum ModuleType { DICTATION, TRANSCRIPTION }

	public static class CommonData
	{
		public const string DefaultLanguage = "English";
	}

	/// <summary>
	/// One running instance: a lock on the first byte of &lt;temp&gt;/&lt;name&gt;.lock, held until
	/// Dispose or the end of the process.
	/// </summary>
	public class ExecuteAuthorize : IDisposable
	{
		private FileStream stream;

		public static ExecuteAuthorize GetAuthorize(string name)
		{
			FileStream fs = new FileStream(Path.Combine(Path.GetTempPath(), name + ".lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
			try
			{
				// While another process holds this byte the lock throws IOException; the stream is
				// then closed and null returned, meaning another holder exists.
				fs.Lock(0, 1);
			}
			catch (IOException)
			{
				fs.Dispose();
				return null;
			}
			ExecuteAuthorize authorize = new ExecuteAuthorize();
			authorize.stream = fs;
			return authorize;
		}

		public void Dispose()
		{
			stream.Unlock(0, 1);
			stream.Dispose();
		}
	}

	/// <summary>
	/// The module type and the option data of this run.
	/// </summary>
	public class UtilDataManager
	{
		private static UtilDataManager instance;

		public static void CreateInstance(ModuleType moduleType)
		{
			instance = new UtilDataManager();
			instance.ModuleType = moduleType;
			// Building the OptionManager reads the option file and may probe a server for up to
			// two seconds, so this call can block.
			instance.OptionManager = new OptionManager();
		}

		public static UtilDataManager GetInstance()
		{
			return instance;
		}

		public static void DestoryInstance()
		{
			instance = null;
		}

		public ModuleType ModuleType { get; private set; }
		public OptionManager OptionManager { get; private set; }
		public CfgUsGeneral CfgGeneral { get { return OptionManager.CfgGeneral; } }
		public CfgUsTranscribeBar CfgTranscribeBar { get { return OptionManager.CfgTranscribeBar; } }
		public UsrWcTranscribeBar UserTranscribeBar { get { return OptionManager.UserTranscribeBar; } }
		public UsrWcPlaybackControlWindow UsrPlaybackControlWindow { get { return OptionManager.UsrPlaybackControlWindow; } }

		public void WriteOptionData()
		{
			OptionManager.Save();
		}
	}
}
