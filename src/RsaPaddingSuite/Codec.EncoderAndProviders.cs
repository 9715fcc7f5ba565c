using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Win32;

namespace RsaPaddingSuite
{
	internal sealed partial class Codec
	{
		/// <summary>
		/// A 64-bit hash of text (FNV-1a over its UTF-16 bytes), kept across Encode calls until
		/// Reset.
		/// </summary>
		internal static class Encoder
		{
			private static ulong state;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void Reset()
			{
				state = 14695981039346656037UL;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static byte[] Encode(string text)
			{
				byte[] bytes = Encoding.Unicode.GetBytes(text);
				for (int i = 0; i < bytes.Length; i++)
				{
					state = (state ^ bytes[i]) * 1099511628211UL;
				}
				return BitConverter.GetBytes(state);
			}
		}

		internal static class MachineGuidProvider
		{
			/// <summary>
			/// The machine GUID from the registry. A missing key or value throws, and
			/// Codec.GetMachineGuid falls back.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string GetMachineGuid()
			{
				using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
				{
					return key.GetValue("MachineGuid").ToString();
				}
			}
		}

		internal static class SystemInfoProvider
		{
			/// <summary>
			/// The address of the first working network adapter that is not a loopback, in upper
			/// case without separators, or "".
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static string GetAdapterAddress()
			{
				foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					string address = adapter.GetPhysicalAddress().ToString();
					if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Length > 0)
					{
						return address.ToUpper();
					}
				}
				return "";
			}
		}
	}
}
