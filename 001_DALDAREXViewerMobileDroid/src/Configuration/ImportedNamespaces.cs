// The video renderer imports this namespace of the common library, which declares no types in it.
namespace DALDAREX.Viewer.Common.Settings
{
}
