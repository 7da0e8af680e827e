/*
 * Lists the settings the app keeps on the device between runs, each read or written through a get
 * or save pair. They cover client credentials, the access token's expiry, the auth result,
 * Norsania details, the favourite store and the notification helper flag.
 */
using System;

namespace Utilities
{
	/// <summary>
	/// Small settings kept on the device between runs.
	/// </summary>
	public interface IPreferenceHelper
	{
		string getClientId();
		string getClientSecret();
		void saveClientId(string clientId);
		void saveClientSecret(string clientSecret);
		/// <summary>
		/// Read together with saveAccessTokenExpiration to tell whether a stored token has run out.
		/// </summary>
		DateTime getAccessTokenExpiration();
		void saveAccessTokenExpiration(DateTime expiration);
		bool GetAuthResult();
		void SaveAuthResult(bool isAuthenticated);
		void deleteNorsaniaDetails();
		void saveRosterUrl(string url);
		void saveMycalendar(string token);
		void saveUniqueId(string uniqueId);
		void saveSiteSecret(string siteSecret);
		(LocatorResult, LocatorRegion) getFavouriteStore();
		/// <summary>
		/// Stores the store and its region as a pair, and getFavouriteStore returns them together.
		/// </summary>
		void setFavouriteStore(LocatorResult store, LocatorRegion region);
		bool hasNotificationHelperBeenShown();
		void updateNotificationHelperShown(bool shown);
		int getChannelCount();
	}
}
