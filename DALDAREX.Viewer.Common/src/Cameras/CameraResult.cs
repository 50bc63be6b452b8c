/*
 * Wraps a camera list, which stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Cameras
{
    public class CameraResult
    {
        public List<Camera> Cameras { get; set; }
    }
}
