/*
 * Receives an error string from a JSON error response.
 */
using Newtonsoft.Json;

namespace DecoupledUtilities
{
    public class NorsaniaErrorMessage
    {
        public string error;
    }
}
