/*
 * Reports whether the device runs Android 5.0 (API 21) or later.
 */
using Android.OS;
using Build = Android.OS.Build;

namespace FenveRa {
	public static class VersionUtilAndroid {

		public static bool LollipopOrAbove() {
			return Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop;
		}
	}
}
