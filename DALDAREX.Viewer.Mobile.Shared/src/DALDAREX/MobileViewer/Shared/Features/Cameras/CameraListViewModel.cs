/*
 * Declares an empty camera list view model class that has no members.
 */
namespace DALDAREX.MobileViewer.Shared.Features.Cameras
{
    public class CameraListViewModel
    {
    }
}
