/*
 * Singleton wrapper that forwards password-reset requests to ProductPasswordResetApi: one call
 * asks for a reset email for an address within a channel, the other sets a new password using a
 * security code.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive;
using Utilities.Api;
using Newtonsoft.Json;

namespace Utilities
{
    public class PasswordResetRepository : IPasswordResetRepository
    {

        private static PasswordResetRepository instance;

        public static PasswordResetRepository Instance {
            get
            {
                if (instance == null)
                {
                    instance = new PasswordResetRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get one.
        /// </summary>
        private PasswordResetRepository()
        {
        }

        public IObservable<Unit> requestPasswordResetEmail(String email, String channelId) 
        {
            // Every arm of the switch, the default included, calls the same API, so the product
            // type does not change the request.
            return (BuildConfig.productType switch
            {
                ProductType.VOD => ProductPasswordResetApi.requestPasswordResetEmail(email, channelId),
                ProductType.Product => ProductPasswordResetApi.requestPasswordResetEmail(email, channelId),
                _ => ProductPasswordResetApi.requestPasswordResetEmail(email, channelId),
            });
        }

        public IObservable<Unit> resetPasswordWithCode(String email, String password, String securityCode) 
        {
            return ProductPasswordResetApi.resetPasswordWithCode(email, password, securityCode);
        }
    }

}
