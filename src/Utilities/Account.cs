/*
 * Holds account data for a signed-in user; the token and user id map to the JSON names in their
 * attributes, and the other fields map by field name.
 */
using Newtonsoft.Json;
using DecoupledUtilities;
using System.Net.Http;
using static System.Reactive.Linq.Observable;
using System.Reactive;

namespace Utilities
{
	public class Account
	{
		[JsonProperty(PropertyName = "token")]
		public string authToken;

		[JsonProperty(PropertyName = "user_id")]
		public string userId;

		public NorsaniaLoginDetail norsania;

		public string membershipNo;

		public string firstName;

		public string lastName;
	}
}
