/*
 * Named group of cameras.
 */
using System.Collections.Generic;

namespace DALDAREX.Viewer.Common.Features.Cameras
{
    public class Facility
    {
        public Facility()
        {
            // The list starts empty, so callers can add cameras without a null check.
            Cameras = new List<Camera>();
        }

        public string Name { get; set; }
        public List<Camera> Cameras { get; set; }
    }
}
