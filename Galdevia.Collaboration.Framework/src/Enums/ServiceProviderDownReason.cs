namespace Galdevia.Collaboration.Framework.Enums
{
    /// <summary>
    /// Why a service provider cannot serve a request; carried by ServiceProviderDownException.
    /// </summary>
    public enum ServiceProviderDownReason
    {
        Unknown = 0,
        CONTACT_DIR_SERVICE_NOT_IN_DOMAIN,
        CONTACT_DIR_SERVICE_ERROR_COMMUNICATING
    }
}
