/*
 * Holds one child's name entry. Name and the placeholder number both pass through
 * ConvertNullToEmptyString before storage and raise change notifications.
 */
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using Envoc.Core.Common.Extensions;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Register
{
    public class ChildViewModel : BaseViewModel
    {
        private string _name = string.Empty;
        private string _placeholder;        

        public ChildViewModel(IAsyncMediator mediator) : base(mediator)
        {
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Name));
            }
        }

        public string Placeholder
        {
            get
            {
                // Wraps the stored value: setting "2" reads back as "Child #2: First and Last
                // name". Before any set, the field is null and interpolates as empty, giving
                // "Child #: First and Last name".
                return $"Child #{this._placeholder}: First and Last name";
            }
            set
            {
                this._placeholder = value.ConvertNullToEmptyString();
                this.OnPropertyChanged(nameof(this.Placeholder));
            }
        }
    }
}
