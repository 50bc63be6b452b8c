/*
 * Holds the four Classroom Hero form fields and prefills name, email and preschool from
 * App.CurrentUserState each time the page appears. The submit command registers a not-empty rule
 * for every field and hands the actual submission to the validator's ValidateAndExecute. The
 * submission sends the fields through the mediator as a SubmitClassroomHeroCommand and shows a
 * loading dialog around the call. When the call finishes, it raises ShowSuccessMessage, which the
 * page uses to navigate back.
 */
using DALDAREX.Viewer.Common.Features.ClassroomHero;
using DALDAREX.Viewer.Mobile.Shared.Features.Authentication;
using DALDAREX.Viewer.Mobile.Shared.Features.Validation;
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using DALDAREX.Viewer.Mobile.Shared.Mediator;
using System;
using System.Threading.Tasks;
using Envoc.Core.Common.Extensions;
using Xamarin.Forms;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Dashboard
{
    public class ClassroomHeroViewModel : BaseViewModel
    {
        /// <summary>
        /// The backing fields start as empty strings, so the getters never return null before
        /// OnAppearing runs.
        /// </summary>
        private string name = string.Empty;
        private string email = string.Empty;        
        private string preschool = string.Empty;
        private string myHeroStory = string.Empty;

        public ClassroomHeroViewModel(IAsyncMediator mediator) : base(mediator)
        {
            // The command goes through validation first. SubmitClassroomHero is reached only from
            // the lambda passed to ValidateAndExecute.
            SubmitMyHeroCommand = new Command(ValidateMyHeroStory);
        }
        /// <summary>
        /// This is raised with null event args, so handlers must not read the args.
        /// </summary>
        public event EventHandler ShowSuccessMessage;
        public Command SubmitMyHeroCommand { get; set; }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value.ConvertNullToEmptyString();
                // Every setter raises OnPropertyChanged, so bound controls pick up both prefilled
                // values and user edits.
                OnPropertyChanged(nameof(Name));
            }
        }

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(Email));
            }
        }    

        public string Preschool
        {
            get
            {
                return preschool;
            }
            set
            {
                preschool = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(Preschool));
            }
        }

        public string MyHeroStory
        {
            get
            {
                return myHeroStory;
            }
            set
            {
                myHeroStory = value.ConvertNullToEmptyString();
                OnPropertyChanged(nameof(MyHeroStory));
            }
        }
        /// <summary>
        /// This overwrites Name, Email and Preschool on every appearance. Edits the user made to
        /// those three fields are replaced when the page shows again, while MyHeroStory is kept.
        /// </summary>
        public void OnAppearing()
        {
            CurrentUserState userState = App.CurrentUserState;
            this.Name = userState.Name;
            this.Email = userState.Email;
            // A null Center becomes an empty Preschool. The user must then enter one, or the
            // not-empty rule stops the submission.
            this.Preschool = userState.Center != null ? userState.Center : string.Empty;
        }

        private void ValidateMyHeroStory()
        {
            var validator = new Validator<ClassroomHeroViewModel>(this);

            validator.ShouldNotBeEmpty(x => x.Name);
            validator.ShouldNotBeEmpty(x => x.Email);
            validator.ShouldNotBeEmpty(x => x.Preschool);            
            validator.ShouldNotBeEmpty(x => x.MyHeroStory);        

            validator.ValidateAndExecute(async () =>
            {
                await SubmitClassroomHero();
            });            
        }

        private async Task SubmitClassroomHero()
        {
            // IsBusy and the loading dialog are set before the await and cleared after it,
            // covering only the mediator call.
            IsBusy = true;
            DialogService.ShowLoading("Submitting...");

            await Mediator.ExecuteAsync(new SubmitClassroomHeroCommand
            {
                Name = this.Name,
                Email = this.Email,
                Preschool = this.Preschool,
                MyHeroStory = this.MyHeroStory
            });

            DialogService.HideLoading();
            IsBusy = false;

            // This fires after the mediator call completes. The page then pops itself and shows
            // the success popup.
            ShowSuccessMessage?.Invoke(this, null);           
        }
    }
}
