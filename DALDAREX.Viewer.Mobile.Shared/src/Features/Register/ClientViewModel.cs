/*
 * Bindable client entry with a plain Id and a Name that passes through ConvertNullToEmptyString
 * and raises a change notification.
 */
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Envoc.Core.Common.Extensions;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class ClientViewModel : BaseViewModel
    {
        private string name = string.Empty;

        public ClientViewModel(IAsyncMediator mediator) : base(mediator)
        {
        }

        /// <summary>
        /// Not notified; it is read as set.
        /// </summary>
        public string Id { get; set; }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Name));
            }
        }
    }
}
