/*
 * Room entry with an id, a name and a thumbnail URL, all strings.
 */
namespace DALDAREX.Viewer.Common.Features.Support
{
    public class AvailableRoom
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ThumbnailUrl { get; set; }
    }
}
