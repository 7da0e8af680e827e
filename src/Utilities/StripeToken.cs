/*
 * Plain JSON shapes for a card token, its card and a transaction result, deserialised with
 * Newtonsoft.Json. JsonProperty attributes map the snake_case keys onto the camelCase fields, and
 * fields without an attribute bind by their own names.
 */
using Newtonsoft.Json;

namespace Utilities
{
    public class StripeToken
    {
        public string id;
        public StripeCard card;
        [JsonProperty(PropertyName = "client_ip")]
        public string clientIp;
        public string type;
    }

    public class StripeCard
    {
        public string id;
        [JsonProperty(PropertyName = "address_city")]
        public string addressCity;
        [JsonProperty(PropertyName = "address_country")]
        public string addressCountry;
        [JsonProperty(PropertyName = "address_line1")]
        public string addressLine1;
        [JsonProperty(PropertyName = "address_line1_check")]
        public string addressLine1Check;
        [JsonProperty(PropertyName = "address_line2")]
        public string addressLine2;
        [JsonProperty(PropertyName = "address_state")]
        public string addressState;
        [JsonProperty(PropertyName = "address_zip")]
        public string addressZip;
        [JsonProperty(PropertyName = "address_zip_check")]
        public string addressZipCheck;
        [JsonProperty(PropertyName = "brand")]
        public string brand;
        [JsonProperty(PropertyName = "country")]
        public string country;
        /// <summary>
        /// The "last4" key holds the card's last four digits and binds to lastFour.
        /// </summary>
        [JsonProperty(PropertyName = "last4")]
        public string lastFour;
    }

    /// <summary>
    /// Carries the code, message and documentation link of a transaction result.
    /// </summary>
    public class StripeTransactionResult
    {
        public string code;
        [JsonProperty(PropertyName = "doc_url")]
        public string docUrl;
        public string message;
    }
}
