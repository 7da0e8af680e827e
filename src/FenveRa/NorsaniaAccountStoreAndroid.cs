/*
 * Stores one account's properties as a string dictionary in a file store. Saving overwrites the
 * file, so getAccounts yields at most one account, rebuilt with an empty user name and the stored
 * properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Android.Content;
using Utilities;
using Utilities.FileStore;

namespace FenveRa
{
    /// <summary>
    /// Keeps the one church-management account (its token properties) in a file on the device;
    /// saving replaces it.
    /// </summary>
    public class NorsaniaAccountStoreAndroid : NorsaniaAccountStoreInterface
    {
        private class Store : FileTextStore<Dictionary<string, string>>
        {
            public Store() : base("norsania", "account")
            {
            }
        }

        private readonly Store store = new Store();

        public NorsaniaAccountStoreAndroid(Context context)
        {
        }

        public void saveAccount(Xamarin.Auth.Account acc)
        {
            // The properties are copied into a new dictionary before they are stored.
            store.put(new Dictionary<string, string>(acc.Properties));
        }

        public IEnumerable<Xamarin.Auth.Account> getAccounts()
        {
            // Wait blocks the calling thread until the stored dictionary has been read.
            return store.exists() ? new[] { new Xamarin.Auth.Account("", store.get().Wait()) } : Enumerable.Empty<Xamarin.Auth.Account>();
        }

        public Xamarin.Auth.Account GetAccount()
        {
            return getAccounts().FirstOrDefault();
        }

        public void deleteAccount()
        {
            store.evict();
        }
    }
}
