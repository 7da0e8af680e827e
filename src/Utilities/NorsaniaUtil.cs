/*
 * Shared Norsania helpers for token-checked execution of API tasks and for parsing person custom
 * fields and connected-person lists. CheckTokenBeforeTask runs a task directly while the stored
 * access-token expiration is still in the future. Otherwise it goes through RefreshTokenAndInvoke,
 * which requests a new token for the store's first account, saves the new account and expiration,
 * and then runs the task. The non-generic pair reports a rejected refresh through a login
 * callback, while the generic pair returns the result type's default instead.
 */
using DecoupledUtilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Auth;

namespace Utilities
{
    public static class NorsaniaUtil
    {
        /// <summary>
        /// Fire-and-forget for the caller: the task is awaited here, so a failure of the refresh or
        /// of the task, even after its first await, is caught and shown through ErrorBus.
        /// </summary>
        public static async void CheckTokenBeforeTask(string baseUrl, NorsaniaAccountStoreInterface accountStoreInterface, IPreferenceHelper prefHelper, Func<Task> func, Action loginAction)
        {
            try
            {
                // The stored expiration is set 60 seconds before the real one, so a token due to
                // expire within that last minute is already refreshed.
                if (prefHelper.getAccessTokenExpiration() <= DateTime.Now)
                {
                    await RefreshTokenAndInvoke(accountStoreInterface, baseUrl, prefHelper, func, loginAction);
                }
                else
                {
                    await func.Invoke();
                }
            }
            catch (Exception e)
            {
                ErrorBus.PostThirdPartyError(e);
            }
        }
        /// <summary>
        /// Unlike the void overload, nothing is caught here. Failures reach the awaiting caller,
        /// and a refresh that does not return OK yields default(TResult) without running func.
        /// </summary>
        public static async Task<TResult> CheckTokenBeforeTask<TResult>(string baseUrl, NorsaniaAccountStoreInterface accountStoreInterface, IPreferenceHelper prefHelper, Func<Task<TResult>> func)
        {
            if (prefHelper.getAccessTokenExpiration() <= DateTime.Now)
            {
                return await RefreshTokenAndInvoke(accountStoreInterface, baseUrl, prefHelper, func);
            }
            else
            {
                return await func.Invoke();
            }
        }

        /// <summary>
        /// First() throws when the store holds no account. On OK, the new tokens are saved as an
        /// account with an empty username. On BadRequest only loginAction runs, and any other
        /// status runs neither func nor loginAction.
        /// </summary>
        public static async Task RefreshTokenAndInvoke(NorsaniaAccountStoreInterface accountStore, string baseUrl, IPreferenceHelper prefHelper, Func<Task> func, Action loginAction)
        {
            var response = await NorsaniaApi.getRefreshTokenRequest(accountStore.getAccounts().First(), baseUrl, prefHelper).GetResponseAsync();

            if (response.StatusCode == HttpStatusCode.OK)
            {
                RefreshAccount refreshAccount = JsonConvert.DeserializeObject<RefreshAccount>(response.GetResponseText());
                var dict = new Dictionary<string, string>
                    {
                    { "access_token", refreshAccount.accessToken },
                    { "expires_in", refreshAccount.expiresIn.ToString() },
                    { "token_type", refreshAccount.tokenType },
                    { "refresh_token", refreshAccount.refreshToken }
                    };
                var account = new Xamarin.Auth.Account("", dict);
                accountStore.saveAccount(account);
                // For example, an expiresIn of 3600 stores an expiration 3540 seconds from now.
                DateTime dateTime = DateTime.Now.AddSeconds(refreshAccount.expiresIn - 60); //60 secs buffer
                prefHelper.saveAccessTokenExpiration(dateTime);
                await func.Invoke();
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                loginAction.Invoke();
            }
        }

        public static async Task<TResult> RefreshTokenAndInvoke<TResult>(NorsaniaAccountStoreInterface accountStore, string baseUrl, IPreferenceHelper prefHelper, Func<Task<TResult>> func)
        {
            var response = await NorsaniaApi.getRefreshTokenRequest(accountStore.getAccounts().First(), baseUrl, prefHelper).GetResponseAsync();

            if (response.StatusCode == HttpStatusCode.OK)
            {
                RefreshAccount refreshAccount = JsonConvert.DeserializeObject<RefreshAccount>(response.GetResponseText());
                var dict = new Dictionary<string, string>
                    {
                    { "access_token", refreshAccount.accessToken },
                    { "expires_in", refreshAccount.expiresIn.ToString() },
                    { "token_type", refreshAccount.tokenType },
                    { "refresh_token", refreshAccount.refreshToken }
                    };
                var account = new Xamarin.Auth.Account("", dict);
                accountStore.saveAccount(account);
                DateTime dateTime = DateTime.Now.AddSeconds(refreshAccount.expiresIn - 60); //60 secs buffer
                prefHelper.saveAccessTokenExpiration(dateTime);
                return await func.Invoke();
            }
            else
            {
                return default(TResult);
            }
        }

        /// <summary>
        /// Each top-level property becomes one NorsaniaPersonCustomField named after it, with
        /// values taken from its child objects. Children typed "P" (compared case-insensitively)
        /// expand into person fields, and other children become fields kept only when their value
        /// is non-blank. Child values that are not JSON objects are skipped, and a null input
        /// returns null rather than an empty list.
        /// </summary>
        public static List<NorsaniaPersonCustomField> ParsePersonCustomField(JObject personCustomFields)
        {
            if (personCustomFields == null)
            {
                return null;
            }

            var rst = personCustomFields.Properties().Select(delegate (JProperty property)
            {
                var fieldItems = property.Value as JObject;
                var valueList = new List<NorsaniaCustomField>(fieldItems.Properties().Count());
                foreach (var item in fieldItems.Properties())
                {
                    var fieldItem = item.Value as JObject;
                    if (fieldItem != null)
                    {
                        if (StringExtension.EqualIgnoreCase("P", fieldItem["type"].ToString()))
                        {
                            ParsePTypeField(valueList, item.Name, fieldItem);
                            continue;
                        }
                        var fieldVal = JsonUtil.ParseFromJObject<NorsaniaRawCustomField>(fieldItem);
                        var customField = NorsaniaCustomField.FromRaw(item.Name, fieldVal);
                        if (!string.IsNullOrWhiteSpace(customField.value))
                        {
                            valueList.Add(customField);
                        }
                    }
                }
                return new NorsaniaPersonCustomField
                {
                    fieldName = property.Name,
                    fieldValues = valueList,
                };
            }).ToList();
            // Remove custom fields which have no values in it
            rst.RemoveAll((customField) => { return customField.fieldValues.IsNullOrEmpty(); });
            return rst;
        }

        /// <summary>
        /// Connected entries come first, then alternates. Each alternate's name is overwritten with
        /// its text on the original item before it is added.
        /// </summary>
        public static List<NorsaniaNameId> ParseConnectedList(NorsaniaPersonItem personItem)
        {
            var connectedList = new List<NorsaniaNameId>();
            var alternateList = personItem.alternate;
            // concat connected list and alternate list
            connectedList.AddRange(personItem.connected.OrEmpty());
            foreach (var item in alternateList.OrEmpty())
            {
                item.name = item.text;
                connectedList.Add(item);
            }
            
            return connectedList;
        }

        /// <summary>
        /// Adds one "P" field for each connectee with a non-blank name, then one for the connector
        /// if present. The connector is added even when its name is blank.
        /// </summary>
        private static void ParsePTypeField(List<NorsaniaCustomField> list, string propName, JObject pTypeObject)
        {
            var ptypeVal = JsonUtil.ParseFromJObject<NorsaniaFamilyValue>(pTypeObject["value"] as JObject);
            foreach (var item in ptypeVal.connectee.OrEmpty())
            {
                if (!string.IsNullOrWhiteSpace(item.name))
                {
                    var customField = new NorsaniaCustomField()
                    {
                        fieldName = propName,
                        value = item.name,
                        personId = item.id,
                        type = "P"
                    };
                    list.Add(customField);
                }
            }
            var connector = ptypeVal.connector;
            if (connector != null)
            {
                var customField = new NorsaniaCustomField()
                {
                    fieldName = propName,
                    value = connector.name,
                    personId = connector.id,
                    type = "P"
                };
                list.Add(customField);
            }
        }
    }


}
