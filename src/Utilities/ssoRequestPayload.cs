/*
 * Data shapes for a single sign-on exchange: a request payload, the user's profile and the
 * returned tokens, with snake_case member names kept as the serialized names.
 */
namespace Utilities
{
    public class ssoRequestPayload
    {
        public string client_id { get; set; }
        public string code { get; set; }
        public string grant_type { get; set; }
        public string redirect_uri { get; set; }
        public string refresh_token { get; set; }

    }

    public class AccountSso
    {
        public string sub;
        public string email_verified;
        public string name;
        public string given_name;
        public string family_name;
        public string email;
        public string username;
    }

    public class ssoToken
    {
        public string id_token;
        public string access_token;
        public string refresh_token;
        /// <summary>
        /// The token lifetime is held as a whole number.
        /// </summary>
        public int expires_in;
        public string token_type;
    }
}
