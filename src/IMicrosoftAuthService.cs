using Android.OS;
using Utilities;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Android.App;
using Android.Content;

using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Android.Runtime;
using Java.Security;

/// <summary>
/// Call Initialize once before signing in or out.
/// </summary>
public interface IMicrosoftAuthService
{
    void Initialize();
    Task<NewUser> OnSignInAsync();
    Task OnSignOutAsync();

}
