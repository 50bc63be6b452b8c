namespace DALDAREX.Viewer.Mobile.Shared.Network
{
    /// <summary>
    /// The API service bound to the SOAP-style base address.
    /// </summary>
    public interface ISoapApiService : IApiService
    {
    }
}
