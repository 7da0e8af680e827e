/*
 * A plain container for login fields, named exactly as they appear.
 */
namespace DecoupledUtilities
{
    public class NorsaniaLoginDetail
    {
        public string username;
        public string clientSecret;
        public string uniqueId;
        public string roster;
        public string mycalendar;
        public string sitesecret;
    }
}
