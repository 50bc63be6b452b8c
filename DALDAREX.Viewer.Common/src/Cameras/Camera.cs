/*
 * Camera record where ThumbnailUrl, StreamUrl and StaticImageUrl read and write ThumbnailPath,
 * Url1 and Url2, in that order.
 */
namespace DALDAREX.Viewer.Common.Features.Cameras
{
    public class Camera 
    {
        public string Id { get; set; }

        public string RoomName { get; set; }


        /// <summary>
        /// Each alias pair shares one value, so setting StreamUrl also changes Url1.
        /// </summary>
        public string ThumbnailUrl { get => ThumbnailPath; set => ThumbnailPath = value; }
        public string StreamUrl { get => Url1; set => Url1 = value; }
        public string StaticImageUrl { get => Url2; set => Url2 = value; }

        public string ThumbnailPath { get; set; }
        public string Url1 { get; set; }
        public string Url2 { get; set; }
    }
}
