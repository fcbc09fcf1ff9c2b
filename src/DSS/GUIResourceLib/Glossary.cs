/*
 * Loads one language's texts into a map from id to text and hands them out by id. Initialize fills
 * a fresh map and swaps it in only after every line parsed, so a failed load keeps the earlier
 * texts.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DSS.GUIResourceLib
{
	/// <summary>
	/// The texts of the program, read from Glossary/&lt;name&gt;_&lt;language&gt;.txt in the program's
	/// folder, one "&lt;id&gt;&lt;TAB&gt;&lt;text&gt;" a line.
	/// </summary>
	public static class Glossary
	{
		public enum GlossaryResult { SUCCESS, FILE_NOT_FOUND, READ_ERROR }

		private static Dictionary<int, string> strings = new Dictionary<int, string>();

		public static GlossaryResult Initialize(string name, string language)
		{
			string path = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Glossary"), name + "_" + language + ".txt");
			if (!File.Exists(path))
			{
				return GlossaryResult.FILE_NOT_FOUND;
			}
			Dictionary<int, string> read = new Dictionary<int, string>();
			try
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int tab = line.IndexOf('\t');
					// A line with no tab, or with the tab first, is skipped. A non-numeric id
					// throws and turns the whole load into READ_ERROR.
					if (tab > 0)
					{
						read[int.Parse(line.Substring(0, tab))] = line.Substring(tab + 1);
					}
				}
			}
			catch (Exception e)
			{
				DSSLogger.Log.Output(DSSLogger.Log.LogType.ERROR, "Glossary", "Initialize", "{0}", e.Message);
				return GlossaryResult.READ_ERROR;
			}
			strings = read;
			return GlossaryResult.SUCCESS;
		}

		public static string GetString(int id)
		{
			string text;
			return strings.TryGetValue(id, out text) ? text : "";
		}
	}
}
