namespace ZENRETIA2.Shared;

/// <summary>
/// Checks on the page address (NavigationManager.Uri or BaseUri) that pick a site, a server or a
/// platform.
/// </summary>
public static class UriExtensions
{
    private static readonly string[] SelroRelRoots = ["https://selrorel.azurewebsites.net/", "https://www.selrorel.com/", "https://selrorel.com/"];

    /// <summary>
    /// The page is on one of the partner site's hosts.
    /// </summary>
    public static bool IsSelroRel(this string uri)
    {
        return SelroRelRoots.Any(root => uri.StartsWith(root, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The page is not one of the mobile pages, which live under /mobile/.
    /// </summary>
    public static bool IsNotMobile(this string uri)
    {
        return !uri.Contains("/mobile/", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The page is on the English site.
    /// </summary>
    public static bool IsMetaDuelist(this string uri)
    {
        return uri.Contains("metaduelist", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The base address is not the iOS app's web view, whose BaseUri starts with app://.
    /// </summary>
    public static bool IsNotIphone(this string uri)
    {
        return !uri.StartsWith("app://", StringComparison.OrdinalIgnoreCase);
    }
}
