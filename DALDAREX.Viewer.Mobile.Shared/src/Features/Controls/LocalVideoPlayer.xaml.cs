/*
 * Defines a ContentView whose state is six bindable properties: two strings for a video's URL and
 * file name, and four flags for controls, muting, looping and aspect-fill resizing. Each CLR
 * property is a thin wrapper over GetValue and SetValue on its static BindableProperty, so code,
 * bindings, styles and XAML setters all read and write the same stored value. Every property
 * defaults to TwoWay binding, so a value changed on the control is pushed back to a bound source.
 * No change callbacks are registered, so acting on new values is left to whatever reads these
 * properties.
 */
using DALDAREX.Viewer.Mobile.Shared.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Controls
{
    public partial class LocalVideoPlayer : ContentView
    {
        /// <summary>
        /// Defaults to an empty string, so a reader gets "" and not null when nothing has been set
        /// or bound.
        /// </summary>
        public static readonly BindableProperty VideoUrlProperty = BindableProperty.Create(
            propertyName: nameof(VideoUrl),
            returnType: typeof(string),
            declaringType: typeof(LocalVideoPlayer),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty VideoFileNameProperty = BindableProperty.Create(
            propertyName: nameof(VideoFileName),
            returnType: typeof(string),
            declaringType: typeof(LocalVideoPlayer),
            defaultValue: string.Empty,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// All four flags start as false until they are set or bound.
        /// </summary>
        public static readonly BindableProperty ShouldHaveControlsProperty = BindableProperty.Create(
            propertyName: nameof(ShouldHaveControls),
            returnType: typeof(bool),
            declaringType: typeof(LocalVideoPlayer),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ShouldMuteProperty = BindableProperty.Create(
            propertyName: nameof(ShouldMute),
            returnType: typeof(bool),
            declaringType: typeof(LocalVideoPlayer),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ShouldLoopProperty = BindableProperty.Create(
            propertyName: nameof(ShouldLoop),
            returnType: typeof(bool),
            declaringType: typeof(LocalVideoPlayer),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ShouldResizeAspectFillProperty = BindableProperty.Create(
            propertyName: nameof(ShouldResizeAspectFill),
            returnType: typeof(bool),
            declaringType: typeof(LocalVideoPlayer),
            defaultValue: false,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Loading the XAML here is the only construction step; the bindable properties already
        /// hold their defaults before it runs.
        /// </summary>
        public LocalVideoPlayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BindableProperty.Create takes its name from nameof on this wrapper, so renaming the
        /// wrapper renames the bindable property and breaks any XAML or binding that uses the old
        /// name.
        /// </summary>
        public string VideoUrl
        {
            get { return (string)GetValue(VideoUrlProperty); }
            set { SetValue(VideoUrlProperty, value); }
        }

        public string VideoFileName
        {
            get { return (string)GetValue(VideoFileNameProperty); }
            set { SetValue(VideoFileNameProperty, value); }
        }

        public bool ShouldHaveControls
        {
            get { return (bool)GetValue(ShouldHaveControlsProperty); }
            set { SetValue(ShouldHaveControlsProperty, value); }
        }

        public bool ShouldMute
        {
            get { return (bool)GetValue(ShouldMuteProperty); }
            set { SetValue(ShouldMuteProperty, value); }
        }

        public bool ShouldLoop
        {
            get { return (bool)GetValue(ShouldLoopProperty); }
            set { SetValue(ShouldLoopProperty, value); }
        }

        public bool ShouldResizeAspectFill
        {
            get { return (bool)GetValue(ShouldResizeAspectFillProperty); }
            set { SetValue(ShouldResizeAspectFillProperty, value); }
        }
    }
}
