namespace DALDAREX.Viewer.Common.Features.Clients
{
    /// <summary>
    /// A preschool center; Id is the center's number as a string.
    /// </summary>
    public class Client
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
