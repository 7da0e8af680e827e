/// <summary>
/// Built to fit the model for a Graph user
/// </summary>
public class NewUser
{
    public string Id { get; set; }

    public string DisplayName { get; set; }

    public string GivenName { get; set; }

    public string Surname { get; set; }

    public string UserPrincipalName { get; set; }

    /// <summary>
    /// Token sits beside the Graph fields; Graph users carry no such property.
    /// </summary>
    public string Token { get; set; }
}
