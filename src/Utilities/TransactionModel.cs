/*
 * JSON models for transaction tokens, giving references, transaction rows and API messages; every
 * value, including amounts and dates, is kept as a string.
 */
using Newtonsoft.Json;

namespace Utilities
{
	public class TransactionToken
	{
        public string token;
	}

    public class GivingReference
    {
        public string givingNumber;
    }

	public class TransactionModel
	{
        public string subscription_id;
		public string appeals_id;
		public string cards_brand;
		public string cards_last4;
		public string captured_date;
		/// <summary>
		/// The amount arrives under tra_amount and is treated as cents when displayed.
		/// </summary>
		[JsonProperty(PropertyName = "tra_amount")]
		public string amount;
		public string interval;
		public string appeal_name;
		public string expected_date;
	}

	public class MessageModel
	{
        [JsonProperty(PropertyName = "data")]
        public string apiMessage;
	}
}
