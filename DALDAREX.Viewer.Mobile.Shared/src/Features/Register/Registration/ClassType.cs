/*
 * Defines the two kind strings, Camera and Group, used to tag class selections.
 */
using Envoc.Core.Common.Commands;
using DALDAREX.Viewer.Common.Features.Registration;
using DALDAREX.Viewer.Mobile.Shared.Extensions;
using DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration;
using DALDAREX.Viewer.Mobile.Shared.Network;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register.Registration
{
    public static class ClassType
    {
        public const string Camera = "Camera";
        public const string Group = "Group";

        /// <summary>
        /// A new array is built on each read, so changing a returned copy leaves the constants and
        /// later reads untouched.
        /// </summary>
        public static string[] Values
        {
            get
            {
                return new string[] { Camera, Group };
            }
        }
    }
}
