/*
 * Shows an alert by laying its content over a parent RelativeLayout, stretched to fill it, on a
 * half-transparent black background. Show and ShowError fill in the header, message and button
 * text before adding the overlay. Dismissing runs any stored callback and then removes the
 * parent's last child, which expects the overlay to be the child added last.
 */
using System;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class StyledAlertView : ContentView, IAlertView
    {
        private readonly RelativeLayout parentContent;
        private Action cancelAction;
        public StyledAlertView(View parentContent)
        {
            // Only a RelativeLayout parent is kept, and any other view leaves this field null.
            this.parentContent = parentContent as RelativeLayout;
            InitializeComponent();

            DoneButton.Clicked += DoneButton_Clicked;
            this.Background.BackgroundColor = new Color(r: 0, b: 0, g: 0, a: 0.5);
        }

        private void DoneButton_Clicked(object sender, EventArgs e)
        {
            // The callback is cleared after it runs, so a later ShowError, which sets none, cannot
            // run it again.
            this.cancelAction?.Invoke();
            this.cancelAction = null;
            this.parentContent.Children.RemoveAt(this.parentContent.Children.Count - 1);
        }

        public void Show(string title, string message, string cancelTitle = "OK", Action cancelAction = null)
        {
            this.HeaderLabel.Text = title;
            MessageLabel.Text = message;
            DoneButton.Text = cancelTitle;
            this.cancelAction = cancelAction;
            AddToParent();
        }

        public void ShowError(string message, string cancelTitle = "OK")
        {
            this.HeaderLabel.Text = "Oops";
            MessageLabel.Text = message;
            DoneButton.Text = cancelTitle;
            AddToParent();
        }

        private void AddToParent()
        {
            // Pinned at the origin and sized to the parent's width and height, the overlay covers
            // the whole parent.
            this.parentContent.Children.Add(this.Content, xConstraint: Constraint.Constant(0), yConstraint: Constraint.Constant(0), widthConstraint: Constraint.RelativeToParent((parent) => parent.Width), heightConstraint: Constraint.RelativeToParent((parent) => parent.Height));
        }
    }
}
