/*
 * OnSignInAsync completes with a NewUser, OnSignOutAsync with no value; Initialize is a separate
 * call.
 */
using Utilities;
using System.Threading.Tasks;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;

public interface IMicrosoftAuthService
{
    void Initialize();
    Task<NewUser> OnSignInAsync();
    Task OnSignOutAsync();

}
