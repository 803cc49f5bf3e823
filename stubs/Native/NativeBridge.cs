/*
 * Stand-in for the device's native bridge, which this machine lacks. Here it only reports the
 * operating system version (the Android API level, as text), a setting that a host or test can
 * change: the environment variable NATIVE_OS_VERSION when set, else "30".
 */
using System;

namespace GalviBex {
	public class NativeBridge {
		public static string DefaultOperatingSystemVersion	= Environment.GetEnvironmentVariable("NATIVE_OS_VERSION") ?? "30";

		public string OperatingSystemVersion {
			get { return DefaultOperatingSystemVersion; }
		}
	}
}
