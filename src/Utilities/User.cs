/*
 * Holds the app's session state behind static getters and setters. Simple values such as flags,
 * counts and ids go to the device preferences. Objects such as the account, profile, channels,
 * subscriptions, themes and coupon lists are stored as JSON files through FileTextStore and cached
 * in memory by name. The first load of a name reads its file, and save updates the cache and the
 * file together; a lock over the cache keeps the two in step. clearData logs out by dropping the
 * cache, some of the files and some preference keys.
 */
using System.Collections.Generic;
using System.IO;
using System.Reactive.Linq;
using DecoupledUtilities;
using Utilities.FileStore;

namespace Utilities
{
	/// <summary>
	/// The app's session: flags and counts in the device's preferences, objects as JSON files under
	/// the personal folder's "user" folder, so that both survive a restart.
	/// </summary>
	public static class User
	{
		/// <summary>
		/// TAG is the folder under the personal folder that holds every store file; the other
		/// constants are preference keys.
		/// </summary>
		const string TAG = "user", LOGGED_IN = "user_logged_in", PROFILE_COUNT = "user_profile_count", SITE_ID = "user_site_id",
			ORG_NAME = "user_organisation_name", ORG_ID = "user_organisation_id";

		/// <summary>
		/// Fixes the folder of every store to TAG, so only the file name changes.
		/// </summary>
		class Store<T> : FileTextStore<T>
		{
			public Store(string name) : base(TAG, name)
			{
			}
		}

		// Created first, so that the FileStore classes find the personal folder.
		static readonly string folder = PathUtil.personalFolder;
		/// <summary>
		/// An in-memory cache by file name. Once a name is cached, later loads skip the file until
		/// clearData empties the cache.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static FenveRa.PreferencesHelperAndroid prefs => FenveRa.PreferencesHelperAndroid.getInstance();

		/// <summary>
		/// Loads a stored object by name, reading its file only the first time.
		/// </summary>
		static T load<T>(string name) where T : class
		{
			lock (values)
			{
				// A missing file is cached as null, so later loads return null without checking
				// the disk again until the name is saved or the cache is cleared.
				if (!values.TryGetValue(name, out var value))
				{
					var store = new Store<T>(name);
					// Wait blocks until the file is read, so the first load of a name blocks its
					// caller.
					values[name] = value = store.exists() ? store.get().Wait() : null;
				}
				// The cast fails if the same name was saved earlier with an incompatible type.
				return (T)value;
			}
		}

		static void save<T>(string name, T value)
		{
			lock (values)
			{
				// The cache is set before the file is written, and both happen under the lock.
				// Another load of the name therefore never sees the old value.
				values[name] = value;
				new Store<T>(name).put(value);
			}
		}

		public static bool isLoggedIn
		{
			// A missing value, as after clearData, reads as not logged in, because only "True"
			// passes.
			get { return prefs.getString(LOGGED_IN) == bool.TrueString; }
			set { prefs.putString(LOGGED_IN, value.ToString()); }
		}

		/// <summary>
		/// Logs out: the account, profile, counts and coupon lists go; the channels stay.
		/// </summary>
		public static void clearData()
		{
			lock (values)
			{
				// All names are dropped from the cache, channels included. Channel files that stay
				// on disk are read again on their next load.
				values.Clear();
				if (Directory.Exists(Path.Combine(folder, TAG)))
				{
					// Only these files are deleted; channel, subscription and theme files stay.
					foreach (var name in new[] { "account", "account_number", "profile", "offers", "favourite_offers", "favourite_coupons", "filtered_cities" })
					{
						new Store<object>(name).evict();
					}
				}
			}
			foreach (var key in new[] { LOGGED_IN, PROFILE_COUNT, FenveRa.PreferencesHelperAndroid.CHANNEL_COUNT })
			{
				// Setting the keys to null makes isLoggedIn false and getProfileCount 0.
				prefs.putString(key, null);
			}
		}

		public static Account getAccount()
		{
			return load<Account>("account");
		}

		public static void setAccount(Account account)
		{
			save("account", account);
		}

		public static string getToken()
		{
			return getAccount()?.authToken;
		}

		public static string getUserId()
		{
			return getAccount()?.userId;
		}

		public static bool HasNorsaniaLoginDetail()
		{
			return getAccount()?.norsania != null;
		}

		public static AccountNumberModel getAccountNumberModel()
		{
			return load<AccountNumberModel>("account_number");
		}

		public static CurrentProfileSettings getCurrentProfile()
		{
			return load<CurrentProfileSettings>("profile");
		}

		public static string getCurrentProfileId()
		{
			return getCurrentProfile()?.id;
		}

		public static void saveCurrentProfileSettings(ProfilesData profile)
		{
			// Only these fields are kept. The profile picture is stored as displayPictureUrl, and
			// the admin flag goes through ToBool.
			save("profile", new CurrentProfileSettings
			{
				id = profile.id,
				firstName = profile.firstName,
				lastName = profile.lastName,
				displayPictureUrl = profile.profilePicture,
				canAdmin = profile.canAdministrateAccount.ToBool()
			});
		}

		public static int getProfileCount()
		{
			// A missing or unreadable count gives 0.
			return int.TryParse(prefs.getString(PROFILE_COUNT), out var count) ? count : 0;
		}

		public static void saveProfileCount(int count)
		{
			prefs.putString(PROFILE_COUNT, count.ToString());
		}

		public static void saveChannelCount(int count)
		{
			prefs.putString(FenveRa.PreferencesHelperAndroid.CHANNEL_COUNT, count.ToString());
		}

		public static string getSiteId()
		{
			return prefs.getString(SITE_ID);
		}

		public static void saveSiteId(string siteId)
		{
			prefs.putString(SITE_ID, siteId);
		}

		public static void saveOrganisationPrefs(string name, string id)
		{
			prefs.putString(ORG_NAME, name);
			prefs.putString(ORG_ID, id);
		}

		public static Channel getCurrentChannel()
		{
			return load<Channel>("current_channel");
		}

		public static string GetCurrentChannelId()
		{
			return getCurrentChannel()?.id;
		}

		/// <summary>
		/// Each channel saved as current is also kept by its id, so that the organisation's own channel (the one
		/// ChannelInitializer.init records) is found again after a tab of another channel became the current one.
		/// </summary>
		public static void saveCurrentChannel(Channel channel)
		{
			// The id copy is written as well, so getOrganisationChannel can find it later.
			save("current_channel", channel);
			save("channel_" + channel.id, channel);
		}

		public static Channel getOrganisationChannel()
		{
			// Returns null when no organisation id was saved, or when no channel with that id was
			// ever saved through saveCurrentChannel.
			return prefs.getString(ORG_ID) == null ? null : load<Channel>("channel_" + prefs.getString(ORG_ID));
		}

		public static void saveMasterChannel(Channel channel)
		{
			save("master_channel", channel);
		}

		public static Channel getSecondChannel()
		{
			return load<Channel>("second_channel");
		}

		public static void saveSecondChannel(Channel channel)
		{
			save("second_channel", channel);
		}

		public static void saveChildChannel(Channel channel)
		{
			save("child_channel", channel);
		}

		public static ChannelSubscription getCurrentSubcription()
		{
			return load<ChannelSubscription>("current_subscription");
		}

		public static void saveCurrentSubscription(ChannelSubscription subscription)
		{
			save("current_subscription", subscription);
		}

		public static void saveMasterSubscription(ChannelSubscription subscription)
		{
			save("master_subscription", subscription);
		}

		public static ChannelSubscription getSecondSubcription()
		{
			return load<ChannelSubscription>("second_subscription");
		}

		public static void saveSecondSubscription(ChannelSubscription subscription)
		{
			save("second_subscription", subscription);
		}

		public static ThemeModel getCurrentTheme()
		{
			return load<ThemeModel>("current_theme");
		}

		public static void saveCurrentTheme(ThemeModel theme)
		{
			save("current_theme", theme);
		}

		public static void saveMasterTheme(ThemeModel theme)
		{
			save("master_theme", theme);
		}

		public static void saveSecondTheme(ThemeModel theme)
		{
			save("second_theme", theme);
		}

		public static List<GarvanexGalraRoCouponOffers> getAllOffers()
		{
			// Never returns null: with no saved offers it returns a new empty list, which is not
			// stored.
			return load<List<GarvanexGalraRoCouponOffers>>("offers") ?? new List<GarvanexGalraRoCouponOffers>();
		}

		public static void saveAllOffers(List<GarvanexGalraRoCouponOffers> offers)
		{
			save("offers", offers);
		}

		public static List<GarvanexGalraRoCouponOffers> getFavouriteOffers()
		{
			// Unlike getAllOffers, this returns null when nothing was saved.
			return load<List<GarvanexGalraRoCouponOffers>>("favourite_offers");
		}

		public static void saveFavouriteOffers(List<GarvanexGalraRoCouponOffers> offers)
		{
			save("favourite_offers", offers);
		}

		public static List<GarvanexCouponModel> getFavouriteCoupons()
		{
			return load<List<GarvanexCouponModel>>("favourite_coupons");
		}

		public static void saveFavouriteCoupons(List<GarvanexCouponModel> coupons)
		{
			save("favourite_coupons", coupons);
		}

		/// <summary>
		/// No setter is shown here, but clearData still deletes its file.
		/// </summary>
		public static List<string> getFilteredCities()
		{
			return load<List<string>>("filtered_cities");
		}
	}
}
