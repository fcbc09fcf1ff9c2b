using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using DSS.DeviceOperation;

namespace DSS.PlayerLib
{
	public enum DeviceType { AUDIO }

	public enum PlayerResult { SUCCESS, FORMAT_ERROR, NO_AUDIO_DEVICE }

	/// <summary>
	/// Plays RIFF/WAVE files on the sound card. The length comes from the header (data size /
	/// byte rate), the position from the time played. No codec for DSS, DS2, WMA or MP3 is here.
	/// </summary>
	public class Player
	{
		private Stopwatch clock = new Stopwatch();
		private long start;

		public string FilePath { get; private set; }
		public long Length { get; private set; }

		public PlayerResult Open(string path)
		{
			Close();
			try
			{
				using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
				{
					if (Tag(reader) != "RIFF" || reader.ReadInt32() < 4 || Tag(reader) != "WAVE")
					{
						return PlayerResult.FORMAT_ERROR;
					}
					long byteRate = 0;
					while (true)
					{
						string tag = Tag(reader);
						long size = reader.ReadUInt32();
						if (tag == "fmt " && size >= 16)
						{
							reader.ReadBytes(8);
							byteRate = reader.ReadUInt32();
							size -= 12;
						}
						else if (tag == "data" && byteRate > 0)
						{
							Length = size * 1000 / byteRate;
							FilePath = path;
							return PlayerResult.SUCCESS;
						}
						reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
					}
				}
			}
			catch (Exception e)
			{
				DSSLogger.Log.Output(DSSLogger.Log.LogType.ERROR, "Player", "Open", "{0}", e.Message);
				return PlayerResult.FORMAT_ERROR;
			}
		}

		private static string Tag(BinaryReader reader)
		{
			return Encoding.ASCII.GetString(reader.ReadBytes(4));
		}

		public bool Playing
		{
			get
			{
				if (clock.IsRunning && start + clock.ElapsedMilliseconds >= Length)
				{
					Stop();
				}
				return clock.IsRunning;
			}
		}

		/// <summary>
		/// Milliseconds played, up to the length.
		/// </summary>
		public long Position
		{
			get
			{
				return Math.Min(start + clock.ElapsedMilliseconds, Length);
			}
		}

		public PlayerResult Play()
		{
			if (SoundCard.GetOutputs().Length == 0)
			{
				return PlayerResult.NO_AUDIO_DEVICE;
			}
			if (!Playing)
			{
				// At the end, play again from the start.
				start = Position < Length ? Position : 0;
				clock.Restart();
			}
			return PlayerResult.SUCCESS;
		}

		public void Stop()
		{
			start = Position;
			clock.Reset();
		}

		public void Close()
		{
			clock.Reset();
			start = 0;
			Length = 0;
			FilePath = null;
		}
	}
}
