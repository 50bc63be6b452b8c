namespace DALDAREX.Viewer.Mobile.Shared.Network
{
    /// <summary>
    /// The API service bound to the Web API base address.
    /// </summary>
    public interface IWebApiService : IApiService
    {
    }
}
