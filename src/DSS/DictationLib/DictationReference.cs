namespace DSS.DictationLib
{
	/// <summary>
	/// A dictation file: its path, and its name after the last '\' or '/'.
	/// </summary>
	public class DictationReference
	{
		public DictationReference(string path)
		{
			FilePath = path;
			FileName = path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
		}

		public string FilePath { get; private set; }
		public string FileName { get; private set; }
	}
}
