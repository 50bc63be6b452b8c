/*
 * Contract that gates sending support requests per type and clears that gate.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public interface ISupportRequestThrottleService
    {
        bool CanSendRequest(SupportRequestType supportRequestType);
        void ResetThrottle(SupportRequestType supportRequestType);
    }
}
