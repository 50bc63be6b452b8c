/*
 * Plain data pairing a menu title and icon source with a target Type.
 */
using System;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public class MenuItem
    {
        public string Title { get; set; }

        public string IconSource { get; set; }


        public Type TargetType { get; set; }
    }
}
