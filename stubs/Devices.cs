// Stand-in for the USB dictation devices (foot switches, recorders) and the sound card, which
// are not on this machine. The devices come from the environment variable DSS_DEVICES,
// comma-separated KIND:Name with KIND = AUDIO, FOOT or RECORDER; unset means "AUDIO:Speakers".
// No sound leaves the machine.
using System;
using System.Collections.Generic;

namespace DSS.DeviceOperation
{
	public enum DeviceTypeKind { DEV_NONE, FOOT, RECORDER }

	public class Device
	{
		private DeviceTypeKind kind;

		internal Device(DeviceTypeKind kind, string name)
		{
			this.kind = kind;
			Name = name;
		}

		public string Name { get; private set; }

		public void GetType(out DeviceTypeKind kind)
		{
			kind = this.kind;
		}

		/// <summary>
		/// The DSS_DEVICES entries as {KIND, Name}, in list order.
		/// </summary>
		internal static List<string[]> Entries()
		{
			List<string[]> entries = new List<string[]>();
			foreach (string entry in (Environment.GetEnvironmentVariable("DSS_DEVICES") ?? "AUDIO:Speakers").Split(','))
			{
				string[] parts = entry.Split(new char[] { ':' }, 2);
				if (parts.Length == 2)
				{
					entries.Add(new string[] { parts[0].Trim().ToUpper(), parts[1].Trim() });
				}
			}
			return entries;
		}
	}

	public static class SoundCard
	{
		public static string[] GetOutputs()
		{
			List<string> names = new List<string>();
			foreach (string[] entry in Device.Entries())
			{
				if (entry[0] == "AUDIO")
				{
					names.Add(entry[1]);
				}
			}
			return names.ToArray();
		}
	}

	public class DeviceController : IDisposable
	{
		private static DeviceController instance;

		public static DeviceController GetInstance()
		{
			if (instance == null)
			{
				instance = new DeviceController();
			}
			return instance;
		}

		public void StartDeviceNotify()
		{
			// Devices here do not come and go while the program runs.
		}

		public void GetDeviceList(out Device[] devices)
		{
			List<Device> list = new List<Device>();
			foreach (string[] entry in Device.Entries())
			{
				DeviceTypeKind kind;
				if (entry[0] != "AUDIO" && Enum.TryParse(entry[0], out kind) && kind != DeviceTypeKind.DEV_NONE)
				{
					list.Add(new Device(kind, entry[1]));
				}
			}
			devices = list.ToArray();
		}

		public void Dispose()
		{
			instance = null;
		}
	}

	public class AutoCriticalSection : IDisposable
	{
		public AutoCriticalSection(Device device)
		{
		}

		public bool IsEnable()
		{
			return true;
		}

		public void Dispose()
		{
		}
	}

	public class DeviceButtonEventConverter
	{
		private static DeviceButtonEventConverter instance = new DeviceButtonEventConverter();

		public static DeviceButtonEventConverter GetInstance()
		{
			return instance;
		}
	}
}
