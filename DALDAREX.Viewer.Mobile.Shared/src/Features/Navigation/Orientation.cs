/*
 * Two values naming portrait or landscape screen orientation for navigation.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Navigation
{
    public enum Orientation
    {
        Portrait, 
        Landscape
    }
}
