/*
 * Calls the store's HTTP API for regions, categories, products, orders and favourites. Region,
 * category, product and product-detail lookups run a blocking RestClient GET inside
 * Observable.Create on subscription, deserialize the JSON with Json.NET and keep the result in a
 * static dictionary, so later subscriptions for the same key get the stored object without a
 * request. Each dictionary has its own lock, held across the request, so concurrent subscribers to
 * one cache wait for each other. Favourite and extra-info calls build a URL and hand it to ApiUtil
 * with an error-handling mode.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DecoupledUtilities;
using Newtonsoft.Json;

namespace Utilities
{
    public static class TalvevoApi
    {
        /// <summary>
        /// One lock per cache dictionary below; a lookup in one cache never waits on another
        /// cache's lock.
        /// </summary>
        private static readonly object categoryProductLock = new object();
        private static readonly object categoryLock = new object();
        private static readonly object productLock = new object();
        private static readonly object regionLock = new object();

        /// <summary>
        /// Nothing in this class removes entries, so a cached result lasts for the life of the
        /// process.
        /// </summary>
        private static readonly Dictionary<string, List<GbProduct>> categoryProductCache = new Dictionary<string, List<GbProduct>>();
        private static readonly Dictionary<string, List<GbCategory>> categoryCache = new Dictionary<string, List<GbCategory>>();
        private static readonly Dictionary<string, GbProduct> productCache = new Dictionary<string, GbProduct>();
        /// <summary>
        /// Regions are keyed by the pair of channel id and group id.
        /// </summary>
        private static readonly Dictionary<(string, string), List<LocatorRegion>> regionCache = new Dictionary<(string, string), List<LocatorRegion>>();

        public static IObservable<List<LocatorRegion>> getTalvevoStoresObs(string channelId, string paGroupId)
        {
            return Observable.Create<List<LocatorRegion>>(observer =>
            {
                try
                {
                    lock (regionLock)
                    {
                        // Check and add happen under the same lock, so two subscribers for one key
                        // cannot both fetch and Add, which would throw on the duplicate key.
                        if (!regionCache.ContainsKey((channelId, paGroupId)))
                        {
                            // If the request or parsing throws, nothing is added, so the next
                            // subscription tries again.
                            var response = getTalvevoStores(channelId, paGroupId);
                            regionCache.Add((channelId, paGroupId), response);
                        }
                        observer.OnNext(regionCache[(channelId, paGroupId)]);
                    }
                }
                catch (Exception e)
                {
                    // Failures go both to the app-wide error bus and to the subscriber.
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        /// <summary>
        /// A success status emits and completes, and any other status ends in OnError with a
        /// generic message. An exception while sending goes to the error bus and to OnError.
        /// </summary>
        public static IObservable<Unit> getOrderObs(GbOrder order)
        {
            return Observable.Create<Unit>(observer =>
            {
                try
                {
                    // The POST runs on every subscription, so subscribing twice sends the order
                    // twice.
                    var response = sendOrder(order);

                    if (response.IsSuccessStatusCode)
                    {
                        observer.OnNext(Unit.Default);
                        observer.OnCompleted();
                    } else

                    {
                        var errorMessage = response.Content.ReadAsStringAsync().Result;
                        observer.OnError(new Exception("Something went wrong"));
                    }
                } catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public static IObservable<GbProduct> getProductDetailObs(string productId)
        {
            return Observable.Create<GbProduct>(observer =>
            {
                try
                {
                    // Same fetch-once pattern as getTalvevoStoresObs, keyed by product id.
                    lock (productLock)
                    {
                        if (!productCache.ContainsKey(productId))
                        {
                            var response = getProductDetail(productId);
                            productCache.Add(productId, response);
                        }
                        observer.OnNext(productCache[productId]);
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public static IObservable<List<GbCategory>> getCategoryObs(string channelId)
        {
            return Observable.Create<List<GbCategory>>(observer =>
            {
                try
                {
                    // Same pattern, keyed by channel id.
                    lock (categoryLock)
                    {
                        if (!categoryCache.ContainsKey(channelId))
                        {
                            var response = getCategories(channelId);
                            categoryCache.Add(channelId, response);
                        }
                        observer.OnNext(categoryCache[channelId]);
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public static IObservable<List<GbProduct>> getProductObs(string categoryId)
        {
            return Observable.Create<List<GbProduct>>(observer =>
            {
                try
                {
                    // Same pattern, keyed by category id; the value is that category's product
                    // list.
                    lock (categoryProductLock)
                    {
                        if (!categoryProductCache.ContainsKey(categoryId))
                        {
                            var response = getProducts(categoryId);
                            categoryProductCache.Add(categoryId, response);
                        }
                        observer.OnNext(categoryProductCache[categoryId]);
                    }
                }
                catch (Exception e)
                {
                    ErrorBus.postEvent(e);
                    observer.OnError(e);
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public static IObservable<GbProduct> checkIfProductExists(string productId, List<GbProductAttribute> attributes)
        {
            return Observable.Create<GbProduct>(observer =>
            {
                try
                {
                    // No cache here: each subscription asks the server again.
                    var response = sCheckIfProductExists(productId, attributes);
                    observer.OnNext(response);

                } catch(Exception e)
                {
                    // Only a not-found ApiException reaches the subscriber as an error; every
                    // other exception goes to the error bus alone.
                    var apiException = e as ApiException;
                    if (apiException != null)
                    {
                        if(apiException.getStatusCode() == System.Net.HttpStatusCode.NotFound)
                        {
                            observer.OnError(apiException);
                        } else
                        {
                            ErrorBus.postEvent(e);
                        }
                    } else
                    {
                        ErrorBus.postEvent(e);
                    }
                }

                return System.Reactive.Disposables.Disposable.Empty;
            });
        }

        public static IObservable<List<AttributeNameId>> GetOrderExtraInfo(String channelId)
        {
            // The query fixes languageId=1 and the attribute type; only the channel id varies.
            String url = Constants.api + "/attribute?channelId=" + channelId + "&languageId=1&attributeTypeId=5004";
            return ApiUtil.GetApiCallListObservable<AttributeNameId>(url, ErrorHandleType.ToErrorBus);
        }

        public static IObservable<List<GbFavouriteProduct>> GetFavouriteProducts(string userId)
        {
            String url = Constants.api + "/favourite/" + userId;
            // Uses ErrorHandleType.Both, where the neighbouring calls use ToErrorBus.
            return ApiUtil.GetApiCallListObservable<GbFavouriteProduct>(url, ErrorHandleType.Both);
        }

        /// <summary>
        /// Posts an empty string as the body, since the store and partner ids travel in the URL;
        /// callers may choose the error mode, which defaults to ToErrorBus.
        /// </summary>
        public static IObservable<Unit> SaveFavouriteStore(String storeId, String channelParterId, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            String url = Constants.api + "/favourite/stores/" + storeId + "?channelPartnerId=" + channelParterId;
            return ApiUtil.PostApiCallObservable(url, "", type);
        }

        /// <summary>
        /// Same URL as SaveFavouriteStore, sent as a DELETE.
        /// </summary>
        public static IObservable<Unit> DeleteFavouriteStore(String storeId, String channelParterId, ErrorHandleType type = ErrorHandleType.ToErrorBus)
        {
            String url = Constants.api + "/favourite/stores/" + storeId + "?channelPartnerId=" + channelParterId;
            return ApiUtil.DeleteApiCallObservable(url, type);
        }

        /// <summary>
        /// Runs synchronously and blocks the calling thread until the request returns. A failure goes
        /// to the error bus and gives no favourites.
        /// </summary>
        public static List<FavouriteLocatorRegion> getTalvevoFavouriteStore(String channelParterId)
        {
            String url = Constants.api + "/favourite/stores?channelPartnerId="
                    + channelParterId ;

            try
            {
                var jsonObject = RestClient.GET(url, 4);
                return JsonConvert.DeserializeObject<List<FavouriteLocatorRegion>>(jsonObject);
            }
            catch (Exception e)
            {
                ErrorBus.postEvent(e);
                return new List<FavouriteLocatorRegion>();
            }
        }

        public static IObservable<AddFavouriteResult> AddProductIntoFavorite(String userId, String productId)
        {
            String url = Constants.api + "/favourite";
            // Anonymous object whose property names, userId and productId, form the body's fields.
            var body = new
            {
                userId = userId,
                productId = productId
            };
            return ApiUtil.PostApiCallObservable<AddFavouriteResult>(url, body, ErrorHandleType.ToErrorBus);
        }

        public static IObservable<Unit> RemoveProductFromFavorite(String favouriteId)
        {
            String url = Constants.api + "/favourite/" + favouriteId;
            return ApiUtil.DeleteApiCallObservable(url, ErrorHandleType.ToErrorBus);
        }

        private static GbProduct sCheckIfProductExists(string productId, List<GbProductAttribute> attributes)
        {
            // The attribute list travels as JSON inside the query string, so it is escaped; an
            // empty list serializes to [] and is sent as %5B%5D.
            var attr_str = JsonConvert.SerializeObject(attributes);
            attr_str = Uri.EscapeDataString(attr_str);

            var url = Constants.api + "/product/check-product?paProductId=" + productId + "&attributes=" + attr_str;
            var jsonObject = RestClient.GET(url, 4);
            return JsonConvert.DeserializeObject<GbProduct>(jsonObject);
        }


        /// <summary>
        /// This helper and those below build a URL from Constants.api, run a blocking GET and
        /// deserialize the JSON reply; their exceptions propagate to the Observable.Create wrappers
        /// above.
        /// </summary>
        private static List<LocatorRegion> getTalvevoStores(string channelId, string paGroupId)
        {
           String url = Constants.api + "/group?channelPartnerId="
                   + channelId + "&languageId=1&paGroupId=" + paGroupId;

            var jsonObject = RestClient.GET(url, 4);
            return JsonConvert.DeserializeObject<List<LocatorRegion>>(jsonObject);
        }

        private static HttpResponseMessage sendOrder(GbOrder order)
        {
            String url = Constants.api + "/order";

            // The raw HttpResponseMessage is returned so getOrderObs can check the status code.
            var orderStr = JsonConvert.SerializeObject(order);
            return RestClient.POST(url, orderStr);
        }

        private static List<GbProduct> getProducts(string categoryId)
        {
            String url = Constants.api + "/product/category/" + categoryId + "?languageId=1";
            var jsonObject = RestClient.GET(url, 4);
            return JsonConvert.DeserializeObject<List<GbProduct>>(jsonObject);
        }

        private static List<GbCategory> getCategories(string channelId)
        {
            String url = Constants.api + "/category?channelPartnerId="
                    + channelId + "&languageId=1";

            var jsonObject = RestClient.GET(url, 4);
            return JsonConvert.DeserializeObject<List<GbCategory>>(jsonObject);
        }

        private static GbProduct getProductDetail(string productId)
        {
            var url = Constants.api + "/product/detail/"
                    + productId + "?languageId=1";

            var jsonObject = RestClient.GET(url, 4);
            return JsonConvert.DeserializeObject<GbProduct>(jsonObject);
        }


    }
}
