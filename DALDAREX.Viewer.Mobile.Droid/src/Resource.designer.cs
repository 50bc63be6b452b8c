#pragma warning disable 1591

namespace DALDAREX.Viewer.Mobile.Droid {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.0.0.73")]
    public partial class Resource {
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }

        public partial class Drawable {
            // aapt resource value: 0x7F020000
            public const int background_01 = 2130837504;
            // aapt resource value: 0x7F020001
            public const int bg_available_classrooms = 2130837505;
            // aapt resource value: 0x7F020002
            public const int ic_fullscreen = 2130837506;
            // aapt resource value: 0x7F020003
            public const int img_stream_shield = 2130837507;

            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Drawable() {
            }
        }

        public partial class Id {
            // aapt resource value: 0x7F0A0000
            public const int cameraNameTextView = 2131361792;
            // aapt resource value: 0x7F0A0001
            public const int cameraThumbnailImageView = 2131361793;
            // aapt resource value: 0x7F0A0002
            public const int loadingIndicator = 2131361794;

            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Id() {
            }
        }

        public partial class Layout {
            // aapt resource value: 0x7F030000
            public const int camera_list_item = 2130903040;
            // aapt resource value: 0x7F030001
            public const int view_video_loading = 2130903041;

            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout() {
            }
        }

        public partial class Raw {
            // aapt resource value: 0x7F060000
            public const int dashboard_video = 2131099648;

            static Raw() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Raw() {
            }
        }

        public partial class Style {
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Style() {
            }
        }
    }
}
#pragma warning restore 1591
