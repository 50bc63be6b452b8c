/*
 * Allows one request of each support type per calendar day by storing the date of the last allowed
 * request under a key for that type. CanSendRequest both checks and claims the slot: when it
 * returns true, it has already stored today's date. ResetThrottle deletes the stored date, so the
 * next check passes. Callers use it to give the slot back after a failed send.
 */
using System;
using System.Globalization;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;

namespace DALDAREX.Viewer.Mobile.Shared.Features.Support
{
    public class SupportRequestThrottleService : ISupportRequestThrottleService
    {
        private readonly IKeyValueStorageService storageService;

        public SupportRequestThrottleService(IKeyValueStorageService storageService)
        {
            this.storageService = storageService;
        }

        public bool CanSendRequest(SupportRequestType supportRequestType)
        {
            // This type-to-key mapping is repeated in ResetThrottle, and the two must stay the
            // same so a reset clears the key that was checked.
            string storageKey = string.Empty;

            switch (supportRequestType)
            {
                case SupportRequestType.SupportTicket:
                    storageKey = StorageKeys.LastSupportTicketSubmission;
                    break;
                case SupportRequestType.RoomRequest:
                    storageKey = StorageKeys.LastRoomRequestSubmission;
                    break;
            }

            var submissionDate = storageService.GetByKey(storageKey);
            if (string.IsNullOrEmpty(submissionDate))
            {
                // The short date is written and read in the invariant culture, so a change of the
                // device's locale does not change how it parses.
                submissionDate = DateTime.Now.ToString("d", CultureInfo.InvariantCulture);
                storageService.Store(storageKey, submissionDate);
                return true;
            }

            var storedDate = DateTime.Parse(submissionDate, CultureInfo.InvariantCulture);
            // Only the date parts are compared, so the time of day does not matter. A request
            // stored yesterday gives true, and a second request today gives false, as does a
            // stored date later than today.
            var isNextDay = storedDate.Date < DateTime.Now.Date;
            if (isNextDay)
            {
                submissionDate = DateTime.Now.ToString("d", CultureInfo.InvariantCulture);
                // Today's date is stored again so the slot is claimed for the rest of the day.
                storageService.Store(storageKey, submissionDate);
            }
            return isNextDay;
        }

        public void ResetThrottle(SupportRequestType supportRequestType)
        {
            string storageKey = string.Empty;

            switch (supportRequestType)
            {
                case SupportRequestType.SupportTicket:
                    storageKey = StorageKeys.LastSupportTicketSubmission;
                    break;
                case SupportRequestType.RoomRequest:
                    storageKey = StorageKeys.LastRoomRequestSubmission;
                    break;
            }

            // With the key gone, the next CanSendRequest takes the empty-value branch and returns
            // true.
            storageService.Delete(storageKey);
        }
    }
}
