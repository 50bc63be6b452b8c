/*
 * Describes an alert: title, message, dismiss text that defaults to OK, and an optional action
 * paired with it.
 */
using System;
using Envoc.Core.Common.Commands;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Alerts
{
    public class ShowAlertViewCommand : ICommand
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string CancelTitle { get; set; } = "OK";
        public Action CancelAction { get; set; }
    }
}
