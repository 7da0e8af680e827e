/*
 * Chooses the build flavour at start-up from environment variables: product type, channel partner
 * and build type, each falling back to a default when unset or unreadable. A server override
 * rewrites base URLs. The static constructor applies it to the Bible API URL, and onServer is
 * public so other URLs can use it too. BuildConfigUtil turns the chosen flavour into ids, names
 * and yes-or-no checks for the rest of the app.
 */
using System;

namespace Utilities
{
	/// <summary>
	/// Each value is the partner's channel id.
	/// </summary>
	public enum ChannelPartner
	{
		/// <summary>
		/// The numbers are sent as ids, through BuildConfigUtil.getChannelPartnerId, so changing
		/// one changes the id the app sends.
		/// </summary>
		CRC = 20,
		BusinessMarket = 21,
		ElimNZ = 22,
		FocusOnTheFamily = 23,
		Norsania = 24,
		ZenteTra = 25,
		MiriLix = 1486,
		Resonate = 241931
	}

	public static class AppTypeConfig
	{
		public static string getAppType()
		{
			// Appended to every API URL as a query pair, after "?" or "&".
			return "appType=android";
		}
	}

	/// <summary>
	/// The build's flavour, from FENVERA_PRODUCT_TYPE, FENVERA_CHANNEL_PARTNER and FENVERA_BUILD_TYPE,
	/// and the server every base URL goes to when FENVERA_SERVER is set.
	/// </summary>
	public static class BuildConfig
	{
		// Not readonly, so that a test can start another flavour.
		public static ProductType productType = setting("FENVERA_PRODUCT_TYPE", ProductType.VOD);
		/// <summary>
		/// Defaults to CRC when the variable is unset.
		/// </summary>
		public static ChannelPartner channelPartner = setting("FENVERA_CHANNEL_PARTNER", ChannelPartner.CRC);
		public static BuildType buildType = setting("FENVERA_BUILD_TYPE", BuildType.ChannelPartner);
		/// <summary>
		/// Read once; null or empty means no override, and onServer returns URLs unchanged.
		/// </summary>
		public static readonly string server = Environment.GetEnvironmentVariable("FENVERA_SERVER");

		/// <summary>
		/// Static field initializers run before this body, so server is already set when the Bible
		/// URL is rewritten.
		/// </summary>
		static BuildConfig()
		{
			BibleApiUrl.BASE_URL = onServer(BibleApiUrl.BASE_URL);
		}

		static T setting<T>(string name, T fallback) where T : struct
		{
			// Matching ignores case, and a number also parses. For example, "norsania" and "24"
			// both give Norsania.
			return Enum.TryParse(Environment.GetEnvironmentVariable(name), true, out T value) ? value : fallback;
		}

		public static string onServer(string url)
		{
			if (string.IsNullOrEmpty(server))
			{
				return url;
			}
			// Keeps the URL's path and query and swaps its scheme and host for the server's. A
			// trailing slash on the server is trimmed so the join has a single slash.
			return server.TrimEnd('/') + new Uri(url).PathAndQuery;
		}
	}

	public static class BuildConfigUtil
	{
		public static string getChannelPartnerId()
		{
			// The numeric value as text, so Norsania gives "24".
			return ((int)BuildConfig.channelPartner).ToString();
		}

		public static string getChannelName()
		{
			// The enum member's name, not its id.
			return BuildConfig.channelPartner.ToString();
		}

		public static bool IsProductApp()
		{
			return BuildConfig.productType == ProductType.Product;
		}

		public static bool IsNorsania()
		{
			return BuildConfig.channelPartner == ChannelPartner.Norsania;
		}

		public static bool isEzyChurch()
		{
			return BuildConfig.buildType == BuildType.EzyChurch;
		}

		public static bool isEzyConnect()
		{
			return BuildConfig.buildType == BuildType.EzyConnect;
		}

		public static bool isEzyRewards()
		{
			return BuildConfig.buildType == BuildType.EzyRewards;
		}

		public static bool isMasterChannelType()
		{
			// Both master channel partner build types count as master.
			return BuildConfig.buildType == BuildType.MasterChannelPartner || BuildConfig.buildType == BuildType.MasterChannelPartnerHomepage;
		}

		public static bool isChannelGroupApp()
		{
			// True for any of the three Ezy build types or either master type.
			return isEzyChurch() || isEzyConnect() || isEzyRewards() || isMasterChannelType();
		}

		public static bool isGalraRoGroup()
		{
			// True when either the build type or the product type is GARVANEX.
			return BuildConfig.buildType == BuildType.GARVANEX || BuildConfig.productType == ProductType.GARVANEX;
		}
	}
}
