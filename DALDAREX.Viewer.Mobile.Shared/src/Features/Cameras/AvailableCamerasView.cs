/*
 * Content view holding a settable camera list that starts empty rather than null.
 */
using DALDAREX.Viewer.Common.Features.Cameras;
using Xamarin.Forms;
using System.Collections.Generic;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Cameras {
	public class AvailableCamerasView : ContentView {
		public AvailableCamerasView() {
			Cameras = new List<Camera>();
		}

		public List<Camera> Cameras { get; set; }
	}
}
