/*
 * Reports a user email and a session length in seconds; answered with a string.
 */
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Common.Features.SessionTime;

public class SubmitSessionTimeCommand : ICommand<string>
{
    public string UserEmail { get; set; }
    public int SessionSeconds { get; set; }
}
