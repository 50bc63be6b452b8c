/*
 * Kinds of support request passed to the throttle contract's methods.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public enum SupportRequestType
    {
        SupportTicket, 
        RoomRequest
    }
}
