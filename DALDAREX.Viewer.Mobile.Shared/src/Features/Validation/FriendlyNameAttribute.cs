using System;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Validation
{
    /// <summary>
    /// The name validation messages use for a property instead of its split-up member name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string friendlyName)
        {
            FriendlyName = friendlyName;
        }

        public string FriendlyName { get; }
    }
}
