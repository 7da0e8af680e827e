/*
 * Data shapes for JSON exchanged with a Norsania server, bound with Newtonsoft.Json. JsonProperty
 * attributes map wire names such as unique_id onto differently named fields, and fields without
 * one bind by their own name. A person item nests contact lists, note permissions, an address,
 * connections and alternates. It keeps custom fields as a raw JObject, so their keys need no fixed
 * class. Token refresh, authorisation, roster and workflow payloads sit alongside.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DecoupledUtilities;

namespace Utilities
{
	public class NorsaniaPersonList
    {
        public List<NorsaniaPersonItem> people;
        public NorsaniaPersonList() { }
	}

	public class NorsaniaPersonItem
    {
        [JsonProperty(PropertyName="unique_id")]
        public string id;

        public string title;

        public string firstname;

        public string middlename;

        public string lastname;

        public List<NorsaniaContactItem> phone;

        public List<NorsaniaContactItem> cell;

        public List<NorsaniaContactItem> email;

        public NorsaniaPersonNotePermission notes;

        public NorsaniaAddressItem address;

        [JsonProperty(PropertyName="person_custom_fields")]
        public JObject personCustomFields;

        public List<NorsaniaConnectedItem> connected;

        public List<NorsaniaAlternateItem> alternate;

        /// <summary>
        /// Uses the address's household name plus " Family" when that name has non-whitespace text,
        /// and otherwise the last name plus " Family". For a null item or a null last name the
        /// result is just " Family", because string concatenation treats null as empty. Example:
        /// householdname "Green" gives "Green Family", while a blank householdname with lastname
        /// "Green" gives the same.
        /// </summary>
        public static string GetHouseHoldName(NorsaniaPersonItem personItem)
        {
            if (!string.IsNullOrWhiteSpace(personItem?.address?.householdname))
                return personItem.address.householdname + " Family";
            else
                return personItem?.lastname + " Family";
        }
    }

    /// <summary>
    /// Adds nothing to NorsaniaTypeValue; the phone, cell and email lists all hold this type.
    /// </summary>
    public class NorsaniaContactItem : NorsaniaTypeValue
    {
        public NorsaniaContactItem() { }
    }

    public class NorsaniaNameId
    {
        [JsonProperty(PropertyName="unique_id")]
        public string id;

        public string name;

        public NorsaniaNameId() { }
    }

    /// <summary>
    /// Inherits the unique_id mapping and the name field, so connected people bind their id the
    /// same way as NorsaniaNameId.
    /// </summary>
    public class NorsaniaConnectedItem : NorsaniaNameId
    {
        public string type;

        public string gender;

        public NorsaniaConnectedItem() { }
    }

    public class NorsaniaAlternateItem : NorsaniaNameId
    {
        public string text;
    }

    public class NorsaniaPersonNotePermission {
        public string view;

        public string create;
    }

	public class NorsaniaAddressItem
    {
        public string organisation;

        public string householdname;

        public string addressline1;

        public string addressline2;

        public string area;

        public string formatted;

        public string city;

        public string postcode;

        public string phone;

        public string fax;

        public string country;

        [JsonProperty(PropertyName="phonelabel")]
        public string phoneLabel;

        [JsonProperty(PropertyName="houseid")]
        public string houseId;
    }

	public class RefreshAccount
	{
		[JsonProperty(PropertyName="access_token")]
		public string accessToken;

		/// <summary>
		/// Lifetime of the access token in seconds, as in the OAuth2 expires_in field. If the key
		/// is missing, the value stays 0.
		/// </summary>
		[JsonProperty(PropertyName="expires_in")]
		public int expiresIn;

		[JsonProperty(PropertyName="token_type")]
		public string tokenType;

		[JsonProperty(PropertyName="refresh_token")]
		public string refreshToken;
	}

	public class NorsaniaAuthoriseResponse
	{
		[JsonProperty(PropertyName="client_secret")]
		public string clientSecret;

		public NorsaniaAuthoriseUrl url;

		/// <summary>
		/// Unlike most fields here, unique_id and site_secret use the wire names as field names, so
		/// they need no JsonProperty.
		/// </summary>
		public int unique_id;

		public string site_secret;
	}

	public class NorsaniaAuthoriseUrl
	{
		public string roster;

		public string mycalendar;

		public int uniqueid;

		public string sitesecret;
	}

	public class NorsaniaRosteRequestPayload
	{
		public string pincode { get; set; }
	}

	public class NorsaniaRosterResponse
	{
		public string success;

		[JsonProperty(PropertyName="roster_url")]
		public string rosterUrl;

		[JsonProperty(PropertyName="calendar_url")]
		public string myCalendar;

		[JsonProperty(PropertyName="unique_id")]
		public int uniqueid;

		[JsonProperty(PropertyName="site_secret")]
		public string sitesecret;
	}


	public class NorsaniaFamilyValue
	{
        public List<NorsaniaNameId> connectee;

        public NorsaniaNameId connector;
	}


	public class NorsaniaWorkflow
	{
		[JsonProperty(PropertyName="queue_id")]
		public int queueId;
		[JsonProperty(PropertyName="queue_name")]
		public string queueName;
		[JsonProperty(PropertyName="queue_purpose")]
		public string queuePurpose;
		[JsonProperty(PropertyName="workflow_id")]
		public int workflowId;
		[JsonProperty(PropertyName="workflow_name")]
		public string workflowName;
	}

	public class NorsaniaWorkflowList
	{
		[JsonProperty(PropertyName="work_queues")]
		public List<NorsaniaWorkflow> workQueues;
	}

	/// <summary>
	/// These properties use the snake_case keys as their names, so they bind to those JSON keys
	/// without attributes.
	/// </summary>
	public class NorsaniaWorkflowPerson
	{
		public int queue_id { get; set; }
		public int workflow_id { get; set; }
		public int unique_id { get; set; }
	}

	public class NorsaniaResponse
	{
		public string success;
		public string message;
	}
}
