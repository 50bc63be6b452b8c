/*
 * Request giving an app version and platform, both as plain strings.
 */
namespace DALDAREX.Viewer.Common.Features.MobileConfiguration
{
    public class MobileUpdateStatusRequest
    {
        public string Version { get; set; }

        public string Platform { get; set; }
    }
}
