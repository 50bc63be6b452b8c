/*
 * Renders the shared video player page on Android as a native layout with a video pane, a
 * scrolling strip of cameras and a pulsing Stream Shield banner. With no camera chosen, the pane
 * loops a bundled dashboard video. Picking a camera in the RecyclerView starts its stream URL and,
 * until the first frame renders, polls the camera's static image over HTTP into the background
 * ImageView. Orientation is steered by setting the activity's RequestedOrientation from navigation
 * events, MessagingCenter messages, size and configuration changes and the tablet fullscreen
 * button. Tablets swap pane order and weights between portrait and landscape, while phones in
 * landscape give the whole screen to the video.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using DALDAREX.Viewer.Common.Features.Cameras;
using DALDAREX.Viewer.Mobile.Droid.Features.Cameras;
using DALDAREX.Viewer.Mobile.Droid.HUD;
using DALDAREX.Viewer.Mobile.Shared;
using DALDAREX.Viewer.Mobile.Shared.Features.Alerts;
using DALDAREX.Viewer.Mobile.Shared.Features.Dashboard;
using DALDAREX.Viewer.Mobile.Shared.Features.Navigation;
using DALDAREX.Viewer.Mobile.Shared.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.Features.Video;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Button = Android.Widget.Button;
using Camera = DALDAREX.Viewer.Common.Features.Cameras.Camera;
using Color = Android.Graphics.Color;
using Environment = System.Environment;
using MainActivity = DALDAREX.Viewer.Mobile.Droid.Configuration.MainActivity;
using Orientation = Android.Widget.Orientation;
using ProgressBar = Android.Widget.ProgressBar;
using RelativeLayout = Android.Widget.RelativeLayout;
using Uri = Android.Net.Uri;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(VideoPlayerPageContentView), typeof(DALDAREX.Viewer.Mobile.Droid.Features.Video.VideoPlayerPageContentViewRenderer))]

namespace DALDAREX.Viewer.Mobile.Droid.Features.Video
{
    /// <summary>
    /// Native renderer whose fields are shared by the layout builders, the element and
    /// MessagingCenter handlers and the image polling loop. The view tree is built once, when
    /// OnElementChanged first finds Control null.
    /// </summary>
    public class VideoPlayerPageContentViewRenderer : ViewRenderer<VideoPlayerPageContentView, View>
    {
        #region Fields

        /// <summary>
        /// Null means no stream is chosen and the bundled dashboard video is looping. It is set by
        /// OnCameraSelected and cleared only by ResetOnSessionEnd.
        /// </summary>
        private Camera selectedCamera;
        private Android.App.Activity activity;

        private RecyclerView recyclerView;
        private RecyclerViewAdapter recyclerViewAdapter;
        private ImageView imgVideoPlayerBackground;
        private ImageView imgAvailableClassroomBackground;
        private VideoView videoView;
        private View loadingContainer;
        private ProgressBar loadingIndicator;
        private Button fullScreenTabletButton;
        /// <summary>
        /// Toggled by the tablet fullscreen button. While it is true, configuration and size
        /// changes are ignored so the forced landscape video-only layout stays in place.
        /// </summary>
        private bool tabletFullScreenActive;
        /// <summary>
        /// Keeps StartUpdatingCameraImage looping. It is cleared on pause, when the view goes Gone,
        /// on the stream's first rendered frame and at session end, which lets the loop exit after
        /// its current pass.
        /// </summary>
        private bool updateSelectedCameraImage;
        /// <summary>
        /// Set when the element navigates away and cleared on return. While it is set,
        /// OnSizeChanged does nothing, and the return handler knows to resume the suspended
        /// VideoView.
        /// </summary>
        private bool isNavigatingAway;
        /// <summary>
        /// Mirror of the support view's portrait lock toggle, consulted whenever orientation is
        /// requested again.
        /// </summary>
        private bool isPortraitLocked;
        private bool isLoadingIndicatorSet;

        private LinearLayout streamShieldLayout;
        private TextView lblStreamShield;
        private ObjectAnimator fadeAnimation;
        private ObjectAnimator fillAnimation;
        /// <summary>
        /// Counts completed fades of the banner; FadeAnimationCompleted uses it to cap the pulse.
        /// </summary>
        private int fadeCount = 1;

        private LinearLayout rootLayout;
        private RelativeLayout videoPlayerLayout;
        private RelativeLayout camerasLayout;

        /// <summary>
        /// Portrait and landscape parameter pairs are built once and swapped in when the tablet
        /// layout rotates or leaves fullscreen.
        /// </summary>
        private LinearLayout.LayoutParams camerasPortraitLayoutParams;
        private LinearLayout.LayoutParams camerasLandscapeLayoutParams;
        private LinearLayout.LayoutParams videoPlayerPortraitLayoutParams;
        private LinearLayout.LayoutParams videoPlayerLandscapeLayoutParams;

        #endregion

        #region Constructor

        public VideoPlayerPageContentViewRenderer(Context context) : base(context)
        {
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// On every call this moves the three element event subscriptions from the old element to
        /// the new one. It builds the native tree, installs it and subscribes to MessagingCenter
        /// only the first time, when no control exists yet.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<VideoPlayerPageContentView> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                e.OldElement.OnCamerasAdded -= HandleOnCamerasAdded;
                e.OldElement.OnNavigateAway -= HandleOnNavigateAway;
                e.OldElement.OnNavigateTo -= HandleOnNavigateTo;
            }

            if (e.NewElement != null)
            {
                e.NewElement.OnCamerasAdded += HandleOnCamerasAdded;
                e.NewElement.OnNavigateAway += HandleOnNavigateAway;
                e.NewElement.OnNavigateTo += HandleOnNavigateTo;
            }

            if (Control == null)
            {
                // The renderer's Context is cast to the activity so orientation, window flags and
                // the action bar can be driven from here.
                activity = Context as Activity;
                activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;

                // BuildLayoutsAndControls must run before InitializeVideoView, which reads
                // videoView, imgVideoPlayerBackground and streamShieldLayout created there.
                BuildLayoutsAndControls();

                InitializeVideoView();

                SetNativeControl(rootLayout);

                // Session end resets the page to its idle state. These four subscriptions are
                // removed again in Dispose.
                MessagingCenter.Subscribe<Shared.Features.Dashboard.DashboardPage>(this, MessageCenterKeys.SessionEnded, ResetOnSessionEnd);
                MessagingCenter.Subscribe<SupportView, bool>(this, MessageCenterKeys.TogglePortraitOrientationLock, (supportView, isPortraitLocked) =>
                {
                    this.isPortraitLocked = isPortraitLocked;
                    // Portrait is forced only when the lock is on and a camera is chosen. With no
                    // camera selected this requests Sensor even when the lock is on.
                    activity.RequestedOrientation = isPortraitLocked && selectedCamera != null ? Android.Content.PM.ScreenOrientation.Portrait : Android.Content.PM.ScreenOrientation.Sensor;
                });

                MessagingCenter.Subscribe<MainActivity>(this, MessageCenterKeys.AndroidOnPause, (mainActivity) =>
                {
                    // Clearing the flag ends the snapshot loop on its next check, and a playing
                    // stream is suspended while the app is paused.
                    updateSelectedCameraImage = false;

                    if (videoView.IsPlaying)
                    {
                        videoView.Suspend();
                    }
                });

                MessagingCenter.Subscribe<MainActivity>(this, MessageCenterKeys.AndroidOnResume, (mainActivity) =>
                {
                    // The VideoView is resumed only when a camera is chosen.
                    if (selectedCamera != null)
                    {
                        videoView.Resume();
                    }
                });

                // Inflating with attachToRoot true adds the loading view to videoPlayerLayout and
                // returns that root, so loadingContainer is videoPlayerLayout and FindViewById
                // searches the whole pane. Being added last, the indicator draws above the video
                // and the background image.
                loadingContainer = LayoutInflater.From(Context).Inflate(Resource.Layout.view_video_loading, videoPlayerLayout, true);
                loadingIndicator = loadingContainer.FindViewById<ProgressBar>(Resource.Id.loadingIndicator);
                loadingIndicator.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// On phones in landscape the normal pass is skipped, leaving OnSizeChanged's manual
        /// full-screen layout in place. Otherwise rootLayout is measured and laid out to exactly
        /// this view's size, for example 1080 by 1600 when r-l is 1080 and b-t is 1600.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Cancel layout if not on a tablet and the device is in landscape orientation
            if (Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape &&
                Device.Idiom != TargetIdiom.Tablet)
            {
                return;
            }

            base.OnLayout(changed, l, t, r, b);

            int widthSpec = MeasureSpec.MakeMeasureSpec((r - l), MeasureSpecMode.Exactly);
            int heightSpec = MeasureSpec.MakeMeasureSpec((b - t), MeasureSpecMode.Exactly);

            rootLayout.Measure(widthSpec, heightSpec);
            rootLayout.Layout(0, 0, r - l, b - t);
        }

        /// <summary>
        /// Ignored entirely while tablet fullscreen is active, so no OrientationChanged message is
        /// sent then. Tablets rebuild the pane order for the new orientation, while phones toggle
        /// the activity's fullscreen flag and action bar.
        /// </summary>
        protected override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {
            if (tabletFullScreenActive)
            {
                return;
            }

            base.OnConfigurationChanged(newConfig);

            // Reset layout if device is a tablet to ensure the tablet is optimized for horizontal and vertical orientations
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                // In landscape the fullscreen button joins the video pane and the cameras go to
                // the left of the video. In portrait the button is removed and the video sits
                // above the cameras.
                if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    // Change orientation of layout to landscape
                    videoPlayerLayout.AddView(fullScreenTabletButton);
                    rootLayout.Orientation = Orientation.Horizontal;

                    // Swap layouts and associated layout parameters
                    videoView.Suspend();
                    // Removing every child and adding both panes back with the other parameter
                    // objects applies the new weights. The suspend and resume around it keep
                    // playback paused while videoPlayerLayout is detached.
                    rootLayout.RemoveAllViews();
                    // Both landscape panes ask for MatchParent width, so LinearLayout shares the
                    // negative leftover by weight. On a width W, the cameras get W-0.75W = 0.25W
                    // and the video gets W-0.25W = 0.75W.
                    rootLayout.AddView(camerasLayout, camerasLandscapeLayoutParams);
                    rootLayout.AddView(videoPlayerLayout, videoPlayerLandscapeLayoutParams);
                    videoView.Resume();

                    // Change orientation of recyclerView
                    var recyclerViewLayoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
                    // The camera strip scrolls vertically beside the video in landscape and
                    // horizontally beneath it in portrait.
                    recyclerViewLayoutManager.Orientation = LinearLayoutManager.Vertical;
                }
                // Portrait orientation
                else
                {
                    // Change orientation of layout to portrait
                    videoPlayerLayout.RemoveView(fullScreenTabletButton);
                    rootLayout.Orientation = Orientation.Vertical;

                    // Swap layouts and associated layout parameters
                    videoView.Suspend();
                    rootLayout.RemoveAllViews();
                    rootLayout.AddView(videoPlayerLayout, videoPlayerPortraitLayoutParams);
                    rootLayout.AddView(camerasLayout, camerasPortraitLayoutParams);
                    videoView.Resume();

                    // Change orientation of recyclerView
                    var recyclerViewLayoutManager = (LinearLayoutManager)recyclerView.GetLayoutManager();
                    recyclerViewLayoutManager.Orientation = LinearLayoutManager.Horizontal;
                }
            }

            // Change Activity configuration
            else
            {
                // Landscape orientation
                if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
                {
                    // Phones in landscape hide the status bar and action bar so the video can
                    // cover the screen; portrait restores both.
                    activity.Window.AddFlags(WindowManagerFlags.Fullscreen);
                    activity.ActionBar.Hide();
                }
                else
                {
                    activity.Window.ClearFlags(WindowManagerFlags.Fullscreen);
                    activity.ActionBar.Show();
                }
            }

            // Reports to shared code the orientation now held in Resources.Configuration rather
            // than the one in newConfig.
            MessagingCenter.Send(Element, MessageCenterKeys.OrientationChanged, Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape ? Shared.Features.Navigation.Orientation.Landscape : Shared.Features.Navigation.Orientation.Portrait);
        }

        /// <summary>
        /// Becoming Gone stops the snapshot loop, and becoming Visible with a camera chosen
        /// restarts it if it was stopped. Because that restart is awaited, the Sensor request below
        /// then runs only after the loop ends; when the loop was already running, the request runs
        /// at once.
        /// </summary>
        protected override async void OnVisibilityChanged(View changedView, ViewStates visibility)
        {
            if (visibility == ViewStates.Gone)
            {
                updateSelectedCameraImage = false;
            }
            else if (visibility == ViewStates.Visible && selectedCamera != null)
            {
                if (!updateSelectedCameraImage)
                {
                    updateSelectedCameraImage = true;
                    await StartUpdatingCameraImage();
                }

                if (!isPortraitLocked)
                {
                    activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;
                }
            }
        }

        /// <summary>
        /// Skipped during tablet fullscreen or while navigating away. Until the PIN is entered and
        /// a camera is chosen, the activity is held in portrait and the base handler is not called.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            if (tabletFullScreenActive || isNavigatingAway)
            {
                return;
            }

            if (!App.IsPinEntered || selectedCamera == null)
            {
                activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                return;
            }

            activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;

            base.OnSizeChanged(w, h, oldw, oldh);

            DisplayMetrics displayMetrics = Resources.DisplayMetrics;

            // Phones get a manual layout in which every video layer is stretched to the display
            // metrics, for example 2340 by 1080 after rotating to landscape. The surface is fixed
            // to that size so the stream fills the screen.
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                // Layout remaining views and adjust VideoView size based off of the new device orientation
                rootLayout.Layout(0, 0, displayMetrics.WidthPixels, displayMetrics.HeightPixels);
                videoPlayerLayout.Layout(0, 0, displayMetrics.WidthPixels, displayMetrics.HeightPixels);
                imgVideoPlayerBackground.Layout(0, 0, displayMetrics.WidthPixels, displayMetrics.HeightPixels);
                videoView.Layout(0, 0, displayMetrics.WidthPixels, displayMetrics.HeightPixels);
                videoView.Holder.SetFixedSize(displayMetrics.WidthPixels, displayMetrics.HeightPixels);

                // The camera strip shows only in portrait; Invisible keeps it in the layout while
                // the video covers the display.
                camerasLayout.Visibility = Resources.Configuration.Orientation == Android.Content.Res.Orientation.Portrait ? ViewStates.Visible : ViewStates.Invisible;
            }
        }

        #endregion

        #region Layouts

        /// <summary>
        /// The root starts vertical, with the video pane over the camera pane to match the portrait
        /// arrangement. Each pane is added with the parameters its builder set on it.
        /// </summary>
        private void BuildLayoutsAndControls()
        {
            // Setup Root layout
            rootLayout = new LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Vertical,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            BuildVideoPlayerLayout();
            BuildAvailableCamerasLayout();

            rootLayout.AddView(videoPlayerLayout);
            rootLayout.AddView(camerasLayout);
        }

        /// <summary>
        /// Builds the video pane from a VideoView stretched to all four parent edges, with the
        /// background ImageView added after it. The image therefore draws on top and can mask the
        /// video until a stream frame arrives.
        /// </summary>
        private void BuildVideoPlayerLayout()
        {
            // The portrait weights, 0.535 for video and 0.465 for cameras, sum to 1, and so does
            // the landscape pair of 0.25 and 0.75.
            videoPlayerPortraitLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            {
                Weight = 0.535f
            };

            videoPlayerLandscapeLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            {
                Weight = 0.25f
            };

            // Setup videoPlayer layout
            videoPlayerLayout = new RelativeLayout(Context)
            {
                LayoutParameters = videoPlayerPortraitLayoutParams
            };

            var videoPlayerContentLayoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            videoPlayerContentLayoutParams.AddRule(LayoutRules.AlignParentLeft);
            videoPlayerContentLayoutParams.AddRule(LayoutRules.AlignParentRight);
            videoPlayerContentLayoutParams.AddRule(LayoutRules.AlignParentTop);
            videoPlayerContentLayoutParams.AddRule(LayoutRules.AlignParentBottom);

            videoView = new VideoView(Context)
            {
                LayoutParameters = videoPlayerContentLayoutParams
            };

            imgVideoPlayerBackground = new ImageView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            imgVideoPlayerBackground.SetScaleType(ImageView.ScaleType.FitXy);
            imgVideoPlayerBackground.SetImageResource(Resource.Drawable.background_01);

            videoPlayerLayout.AddView(videoView);
            videoPlayerLayout.AddView(imgVideoPlayerBackground);

            // The fullscreen button is created here but attached to the pane only by the tablet
            // landscape branch of OnConfigurationChanged.
            InitializeTabletFullscreenButton();
        }

        /// <summary>
        /// Builds the lower pane from a stretched background image, the Stream Shield banner and
        /// the camera RecyclerView. They are added in that order, so the list draws above the
        /// banner and the banner above the image.
        /// </summary>
        private void BuildAvailableCamerasLayout()
        {
            camerasPortraitLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 0.465f
            };

            camerasLandscapeLayoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                Weight = 0.75f
            };

            camerasLayout = new RelativeLayout(Context)
            {
                LayoutParameters = camerasPortraitLayoutParams
            };

            camerasLayout.SetGravity(GravityFlags.Center);

            imgAvailableClassroomBackground = new ImageView(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            imgAvailableClassroomBackground.SetScaleType(ImageView.ScaleType.FitXy);
            imgAvailableClassroomBackground.SetImageResource(Resource.Drawable.bg_available_classrooms);

            InitializeRecyclerView();


            // Setup Stream Shield
            streamShieldLayout = new LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Horizontal,
                LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
            };

            streamShieldLayout.SetGravity(GravityFlags.CenterHorizontal);

            // Screens taller than 600 give the banner 25 pixels of top padding.
            if (App.ScreenHeight > 600)
            {
                streamShieldLayout.SetPadding(streamShieldLayout.PaddingLeft, 25, streamShieldLayout.Right, streamShieldLayout.Bottom);
            }

            var boldStreamShieldText = new StyleSpan(Android.Graphics.TypefaceStyle.Bold);
            var streamShieldSpan = new SpannableStringBuilder("protected by Stream Shield Technology");
            // Index 13 is where the text after "protected by " begins, so the span covers "Stream
            // Shield Technology", 24 characters ending at the string's length of 37, and makes it
            // bold.
            streamShieldSpan.SetSpan(boldStreamShieldText, startIndex: 13, endIndex: 37 ,flags: SpanTypes.InclusiveInclusive);

            lblStreamShield = new TextView(Context)
            {
                TextSize = 16
            };
            lblStreamShield.SetText(streamShieldSpan, TextView.BufferType.Spannable);
            lblStreamShield.SetTextColor(Color.White);

            var imgStreamShield = new ImageView(Context);
            imgStreamShield.SetImageResource(Resource.Drawable.img_stream_shield);

            streamShieldLayout.AddView(lblStreamShield);
            streamShieldLayout.AddView(imgStreamShield);

            // Tapping the banner opens the Stream Shield information popup.
            streamShieldLayout.Click += StreamShieldClicked;

            camerasLayout.AddView(imgAvailableClassroomBackground);
            camerasLayout.AddView(streamShieldLayout);
            camerasLayout.AddView(recyclerView);
        }

        #endregion

        /// <summary>
        /// Creates a 75 by 75 pixel button pinned 25 pixels in from the bottom right of the video
        /// pane, whose click toggles a tablet fullscreen mode.
        /// </summary>
        private void InitializeTabletFullscreenButton()
        {
            fullScreenTabletButton = new Button(Context);
            fullScreenTabletButton.SetBackgroundResource(Resource.Drawable.ic_fullscreen);
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            {
                Width = 75,
                Height = 75,
                RightMargin = 25,
                BottomMargin = 25,
            };

            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            layoutParams.AddRule(LayoutRules.AlignParentRight);

            fullScreenTabletButton.LayoutParameters = layoutParams;

            fullScreenTabletButton.Click += (sender, e) =>
            {
                // Entering fullscreen locks landscape, leaves only the video pane in the root and
                // hides the system chrome. Leaving returns to the tablet landscape arrangement
                // with the cameras on the left and hands orientation back to the sensor.
                tabletFullScreenActive = !tabletFullScreenActive;

                if (tabletFullScreenActive)
                {
                    activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;

                    videoView.Suspend();
                    rootLayout.RemoveAllViews();
                    // As the only child, the video pane fills the whole root whatever its 0.535
                    // weight.
                    rootLayout.AddView(videoPlayerLayout, videoPlayerPortraitLayoutParams);
                    videoView.Resume();

                    activity.Window.AddFlags(WindowManagerFlags.Fullscreen);
                    activity.ActionBar.Hide();
                }
                else
                {
                    activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;

                    // The exit path rebuilds the landscape layout, because the button is attached
                    // only in that layout and configuration changes are ignored while fullscreen
                    // is on.
                    rootLayout.Orientation = Orientation.Horizontal;

                    // Swap layouts and associated layout parameters
                    videoView.Suspend();
                    rootLayout.RemoveAllViews();
                    rootLayout.AddView(camerasLayout, camerasLandscapeLayoutParams);
                    rootLayout.AddView(videoPlayerLayout, videoPlayerLandscapeLayoutParams);
                    videoView.Resume();

                    activity.Window.ClearFlags(WindowManagerFlags.Fullscreen);
                    activity.ActionBar.Show();
                }
            };
        }

        /// <summary>
        /// Each batch of cameras from the element replaces the list's contents.
        /// </summary>
        private void HandleOnCamerasAdded(List<Camera> cameras)
        {
            PopulateRecyclerView(cameras);
        }

        /// <summary>
        /// Returning to the page requests portrait when the lock is on or no camera is chosen, and
        /// Sensor otherwise. It also resumes a VideoView suspended by HandleOnNavigateAway.
        /// </summary>
        private void HandleOnNavigateTo(object sender, EventArgs e)
        {
            activity.RequestedOrientation = isPortraitLocked || selectedCamera == null ? Android.Content.PM.ScreenOrientation.Portrait : Android.Content.PM.ScreenOrientation.Sensor;

            if (isNavigatingAway)
            {
                videoView.Resume();
                isNavigatingAway = false;
            }
        }

        private void HandleOnNavigateAway(object sender, EventArgs e)
        {
            // Leaving the page forces portrait and suspends playback. The flag makes OnSizeChanged
            // ignore size changes until the page is shown again.
            activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;

            videoView.Suspend();
            isNavigatingAway = true;
        }

        /// <summary>
        /// Centers the list in its pane, starting horizontal for the portrait layout, with 75
        /// pixels of bottom padding.
        /// </summary>
        private void InitializeRecyclerView()
        {
            RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterInParent);

            recyclerView = new RecyclerView(Context)
            {
                LayoutParameters = layoutParams
            };

            LinearLayoutManager layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
            layoutManager.Orientation = LinearLayoutManager.Horizontal;

            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.HorizontalScrollBarEnabled = false;
            recyclerView.VerticalScrollBarEnabled = false;

            recyclerView.SetPadding(0, 0, 0, 75);
        }

        /// <summary>
        /// The first call creates the adapter and wires item clicks to OnCameraSelected. Later
        /// calls hand the same adapter the new list and redraw it, so the click handler is attached
        /// only once.
        /// </summary>
        private void PopulateRecyclerView(List<Camera> cameras)
        {
            if (recyclerViewAdapter == null)
            {
                recyclerViewAdapter = new RecyclerViewAdapter(Context, cameras);
                recyclerViewAdapter.ItemClick += OnCameraSelected;

                recyclerView.SetAdapter(recyclerViewAdapter);
            }
            else
            {
                recyclerViewAdapter.SetItems(cameras);
                recyclerViewAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Hides the media controller so no playback controls appear and starts the bundled
        /// dashboard video from the app's raw resources. It then wires the player events and the
        /// banner pulse.
        /// </summary>
        private void InitializeVideoView()
        {
            var mediaController = new MediaController(Context);
            mediaController.Visibility = ViewStates.Invisible;
            imgVideoPlayerBackground.Visibility = ViewStates.Invisible;

            mediaController.SetAnchorView(videoView);
            videoView.SetMediaController(mediaController);

            // Setup background video when no video stream is selected
            var dashboardVideoUrl = Uri.Parse("android.resource://" + Context.PackageName + "/" + Resource.Raw.dashboard_video);

            videoView.SetVideoURI(dashboardVideoUrl);
            videoView.Start();

            // The first rendered frame of a chosen stream swaps the snapshot image for the live
            // video and ends the polling loop. Frames of the dashboard video are ignored because
            // selectedCamera is null then.
            videoView.Info += (infoSender, infoArgs) =>
            {
                // First frame played
                if (infoArgs.What == MediaInfo.VideoRenderingStart && selectedCamera != null)
                {
                    videoView.Visibility = ViewStates.Visible;
                    imgVideoPlayerBackground.Visibility = ViewStates.Invisible;
                    updateSelectedCameraImage = false;
                }
            };

            // Playback errors are written to the console and to the app logger; this handler does
            // not restart playback.
            videoView.Error += (errorSender, errorArgs) =>
            {
                System.Console.WriteLine("Movie Player Error: " + errorArgs.What);
                App.Logger.LogError($"Android Video Player Error: {errorArgs.What}");
            };

            // Loops the dashboard video two seconds after it finishes. The condition is checked
            // again on the main thread after the delay, because a camera may have been picked
            // meanwhile and its stream must not be replaced.
            videoView.Completion += async (completionSender, completionArgs) =>
            {
                if (selectedCamera == null)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2));

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (selectedCamera == null && videoView != null)
                        {
                            videoView.StopPlayback();
                            videoView.SetVideoURI(dashboardVideoUrl);
                            videoView.Start();
                        }
                    });
                }
            };

            // Fade and fill alternate on streamShieldLayout's Alpha, each lasting 1000 ms. The
            // 8000 ms start delay is set only on the fade, so the banner stays fully shown for 8
            // seconds before each fade.
            fadeAnimation = ObjectAnimator.OfFloat(streamShieldLayout, "Alpha", 1f, 0f);
            fillAnimation = ObjectAnimator.OfFloat(streamShieldLayout, "Alpha", 0f, 1f);

            fadeAnimation.SetDuration(1000);
            fillAnimation.SetDuration(1000);

            fadeAnimation.StartDelay = 8000;
            fadeAnimation.AnimationEnd += FadeAnimationCompleted;
            fillAnimation.AnimationEnd += FillAnimationCompleted;

            fadeAnimation.Start();
        }

        /// <summary>
        /// With fadeCount starting at 1, each fade that ends at counts 1 through 10 bumps the count
        /// and starts a fill, which starts the fade again. The fade that ends at count 11 unhooks
        /// both handlers, disposes both animators and hides the banner, making eleven fades and ten
        /// fills in all.
        /// </summary>
        private void FadeAnimationCompleted(object sender, EventArgs e)
        {
            if (fadeCount <= 10)
            {
                fadeCount++;
                fillAnimation.Start();
            }
            else
            {
                fadeAnimation.AnimationEnd -= FadeAnimationCompleted;
                fillAnimation.AnimationEnd -= FillAnimationCompleted;

                fadeAnimation.Dispose();
                fillAnimation.Dispose();

                streamShieldLayout.Visibility = ViewStates.Gone;
            }
        }

        private void FillAnimationCompleted(object sender, EventArgs e)
        {
            fadeAnimation.Start();
        }

        /// <summary>
        /// Handles a tap in the camera list. The first pick ends the idle state by stopping the
        /// dashboard video, showing the background image and asking shared code to begin timing the
        /// session. Every pick then stores the camera, starts the snapshot loop without awaiting it
        /// if it is stopped, stops any playing stream, records the room name and starts the new
        /// stream URL.
        /// </summary>
        private void OnCameraSelected(object sender, Camera camera)
        {
            // Stop background video
            if (selectedCamera == null)
            {
                videoView.StopPlayback();
                HideVideoPlayerAndShowImage();
                MessagingCenter.Send(Element, MessageCenterKeys.BeginCountingSessionTime);
            }

            selectedCamera = camera;

            if (!updateSelectedCameraImage)
            {
                updateSelectedCameraImage = true;
                StartUpdatingCameraImage();
            }

            // When switching cameras the old stream is stopped and the image covers the pane until
            // the new stream's first frame.
            if (videoView.IsPlaying)
            {
                videoView.StopPlayback();
                HideVideoPlayerAndShowImage();
            }

            App.SelectedCamera = selectedCamera.RoomName;

            videoView.SetVideoURI(Uri.Parse(selectedCamera.StreamUrl));
            videoView.Start();
            // The VideoView is made visible at once but stays under the background image until the
            // Info handler hides the image.
            videoView.Visibility = ViewStates.Visible;

            activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Sensor;
        }

        private void HideVideoPlayerAndShowImage()
        {
            // Hide videoView until video stream buffers
            videoView.Visibility = ViewStates.Invisible;

            // Set background upon user select until video stream buffers
            imgVideoPlayerBackground.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Polls the selected camera's static image with a 67 ms pause, about 15 times a second
        /// plus request time, and decodes each non-empty response into the background image. It
        /// reads selectedCamera again on each pass, so a new pick changes the source without a
        /// restart. A failed request is logged and adds 5 seconds before the usual pause. Once the
        /// flag is cleared, the loop finishes its current pass, hides the loading indicator and
        /// restores the default background.
        /// </summary>
        private async Task StartUpdatingCameraImage()
        {
            loadingIndicator.Visibility = ViewStates.Visible;

            while (updateSelectedCameraImage)
            {
                try
                {
                    using (var httpClient = new HttpClient())
                    {
                        var imageBytes = await httpClient.GetByteArrayAsync(selectedCamera.StaticImageUrl);

                        // A null or empty response keeps the previous frame on screen.
                        if (imageBytes != null && imageBytes.Length > 0)
                        {
                            imgVideoPlayerBackground.SetImageBitmap(BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length));
                        }
                    }
                }
                catch (Exception ex)
                {
                    App.Logger.LogException(ex);
                    await Task.Delay(TimeSpan.FromSeconds(5));
                }

                await Task.Delay(TimeSpan.FromMilliseconds(67));
            }

            loadingIndicator.Visibility = ViewStates.Gone;

            // Reset to default image when ending CameraImage update
            imgVideoPlayerBackground.SetImageResource(Resource.Drawable.background_01);
        }

        /// <summary>
        /// Returns the page to its idle state on the main thread, with no camera, portrait
        /// orientation, the camera list visible, the dashboard video playing again and the snapshot
        /// loop told to stop.
        /// </summary>
        private void ResetOnSessionEnd(DashboardPage dashboardPage)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Reset to resting state
                selectedCamera = null;
                activity.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
                camerasLayout.Visibility = ViewStates.Visible;

                var dashboardVideoUrl = Uri.Parse("android.resource://" + Context.PackageName + "/" + Resource.Raw.dashboard_video);

                videoView.SetVideoURI(dashboardVideoUrl);
                videoView.Start();
                videoView.Visibility = ViewStates.Visible;

                imgVideoPlayerBackground.Visibility = ViewStates.Invisible;
                updateSelectedCameraImage = false;
            });
        }

        /// <summary>
        /// Shows the Stream Shield information popup through the popup navigation service.
        /// </summary>
        private async void StreamShieldClicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PushAsync(new StreamShieldInformationPopup());
        }

        /// <summary>
        /// Releases the MessagingCenter subscriptions and the banner handlers attached in
        /// OnElementChanged, BuildAvailableCamerasLayout and InitializeVideoView. Clearing
        /// videoView also makes a pending delayed dashboard restart skip its work.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            MessagingCenter.Unsubscribe<MainActivity>(this, MessageCenterKeys.AndroidOnPause);
            MessagingCenter.Unsubscribe<MainActivity>(this, MessageCenterKeys.AndroidOnResume);
            MessagingCenter.Unsubscribe<DashboardPage>(this, MessageCenterKeys.SessionEnded);
            MessagingCenter.Unsubscribe<SupportView, bool>(this, MessageCenterKeys.TogglePortraitOrientationLock);

            streamShieldLayout.Click -= StreamShieldClicked;
            fadeAnimation.AnimationEnd -= FadeAnimationCompleted;
            fillAnimation.AnimationEnd -= FillAnimationCompleted;

            videoView = null;
        }
    }
}
