/*
 * Command with a requester's name, email, center and selected cameras; the camera list starts
 * empty rather than null.
 */
using Envoc.Core.Common.Commands;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Cameras;

public class RequestCameraAccessCommand : ICommand
{
    public List<Camera> SelectedCameras { get; set; } = new List<Camera>();
    public string Name { get; set; }
    public string Email { get; set; }
    public string Center { get; set; }
}
