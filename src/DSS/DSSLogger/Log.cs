/*
 * Writes timestamped lines to an append-mode log file in the temp folder, named after the
 * component. CreateInstance opens one shared writer, Output writes through it and
 * LogManager.ReleaseLogger disposes it; both of the latter lock the same type object.
 */
using System;
using System.IO;

namespace DSS.DSSLogger
{
	public enum ComponentType { PlaybackControl }

	/// <summary>
	/// Appends one line per call to &lt;temp&gt;/&lt;component&gt;.log.
	/// </summary>
	public static class Log
	{
		public enum LogType { PERFORMANCE, WARN, ERROR }

		internal static StreamWriter writer;

		public static void CreateInstance(ComponentType component)
		{
			try
			{
				writer = new StreamWriter(Path.Combine(Path.GetTempPath(), component + ".log"), true);
				writer.AutoFlush = true;
			}
			catch (IOException)
			{
				// A failed open leaves logging off without throwing; Output then skips every line
				// until a later open succeeds.
				writer = null;
			}
		}

		public static void Output(LogType type, string className, string method, string format, params object[] args)
		{
			lock (typeof(Log))
			{
				if (writer != null)
				{
					writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}.{3} {4}", DateTime.Now, type, className, method, string.Format(format, args));
				}
			}
		}
	}

	public static class LogManager
	{
		public static void ReleaseLogger()
		{
			lock (typeof(Log))
			{
				if (Log.writer != null)
				{
					Log.writer.Dispose();
					Log.writer = null;
				}
			}
		}
	}
}
