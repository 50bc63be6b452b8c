/*
 * Registration user kinds, where Parent is 0 and Relative is 1.
 */
namespace DALDAREX.Viewer.Common.Features.Registration
{
    public enum RegisterUserType
    {
        Parent,
        Relative
    }
}
