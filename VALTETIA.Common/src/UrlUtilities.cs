namespace VALTETIA.Common
{
    /// <summary>
    /// URL helpers handed to the service installer.
    /// </summary>
    public class UrlUtilities
    {
    }
}
