/// <summary>
/// Holds the names used to send and subscribe to MessagingCenter messages, plus the keys for stored
/// values. Every value equals its own field name except ToggleButtonToggled.
/// </summary>
public static class MessageCenterKeys
{
    public static string DoLogout = nameof(DoLogout);
    public static string CameraSelectedForPlayback = nameof(CameraSelectedForPlayback);
    /// <summary>
    /// The value "ToggleButtons" differs from the field name, so senders and subscribers must both
    /// use this field, not a typed string.
    /// </summary>
    public static string ToggleButtonToggled = "ToggleButtons";
    public static string ClientSelected = nameof(ClientSelected);
    public static string CameraSelectionChanged = nameof(CameraSelectionChanged);
    public static string RoomSelectionChanged = nameof(RoomSelectionChanged);
    public static string OpenSupportMenu = nameof(OpenSupportMenu);
    public static string SessionTimeDecremented = nameof(SessionTimeDecremented);
    public static string ShowAlertView = nameof(ShowAlertView);
    public static string OrientationChanged = nameof(OrientationChanged);
    public static string AndroidOnResume = nameof(AndroidOnResume);
    public static string AndroidOnPause = nameof(AndroidOnPause);
    public static string TogglePortraitOrientationLock = nameof(TogglePortraitOrientationLock);
    public static string BeginCountingSessionTime = nameof(BeginCountingSessionTime);
    public static string SessionEnded = nameof(SessionEnded);
    public static string AppResumed = nameof(AppResumed);
    public static string SubmitSessionTime = nameof(SubmitSessionTime);
    public static string UpdateUserLoginCount = nameof(UpdateUserLoginCount);
}

public static class StorageKeys
{
    /// <summary>
    /// These are const, unlike the static fields above, so their values are fixed when compiled.
    /// </summary>
    public const string CurrentUser = nameof(CurrentUser);
    public const string PinUser = nameof(PinUser);
    public const string RememberMe = nameof(RememberMe);
    public const string LastSupportTicketSubmission = nameof(LastSupportTicketSubmission);
    public const string LastRoomRequestSubmission = nameof(LastRoomRequestSubmission);

    /// <summary>
    /// Gives one PIN entry per username: "user1" gives "PinUser-user1". A null username gives
    /// "PinUser-".
    /// </summary>
    public static string GetPinKey(string username)
    {
        return $"{PinUser}-{username}";
    }
}
