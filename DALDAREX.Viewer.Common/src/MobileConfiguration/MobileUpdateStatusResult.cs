/*
 * Reply saying whether a forced update is required, with a message.
 */
namespace DALDAREX.Viewer.Common.Features.MobileConfiguration
{
    public class MobileUpdateStatusResult
    {
        public bool ForcedUpdateRequired { get; set; }

        public string Message { get; set; }
    }
}
