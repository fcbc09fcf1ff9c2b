using System;
using System.IO;
using DSS.DictationLib;

namespace DSS.FileOperationLib
{
	public enum DSSLicenseIDCheck { DO_NOT }

	public static class FileOperation
	{
		/// <summary>
		/// The dictation of a file, or null when the file can't be opened for reading.
		/// </summary>
		public static void GetDictationFromPath(string path, out DictationReference dictation, DSSLicenseIDCheck check)
		{
			dictation = null;
			try
			{
				File.OpenRead(path).Dispose();
				dictation = new DictationReference(path);
			}
			catch (Exception e)
			{
				DSSLogger.Log.Output(DSSLogger.Log.LogType.ERROR, "FileOperation", "GetDictationFromPath", "{0}", e.Message);
			}
		}
	}
}
