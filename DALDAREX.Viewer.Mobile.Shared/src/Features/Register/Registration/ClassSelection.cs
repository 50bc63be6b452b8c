/*
 * Pairs a class ID with a kind string such as ClassType.Camera.
 */
namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration
{
    public class ClassSelection
    {
        public int ClassId { get; set; }

        public string ClassType { get; set; }
    }
}
