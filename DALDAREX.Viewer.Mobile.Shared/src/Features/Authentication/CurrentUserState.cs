/*
 * Extends the shared user record with login flags and session status kept on the device.
 */
using System;
using Newtonsoft.Json;
using DALDAREX.Viewer.Common.Features.Users;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Authentication {
	public class CurrentUserState : User {
		public string LastSessionResult { get; set; }
		public bool IsBiometricAuthEnabled { get; set; }
		public bool HasOfferedTouchId { get; set; }
		public int? UserId { get; set; }

		/// <summary>
		/// Not serialized; true only for that exact result text.
		/// </summary>
		[JsonIgnore]
		public bool LastSessionCounted => !String.IsNullOrEmpty(LastSessionResult) && LastSessionResult == "Received - Session Added";
	}
}
