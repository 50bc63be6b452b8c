/*
 * Unit tests for the once-a-day throttle on support requests. Each test gets a fresh in-memory
 * store. CanSendRequest both checks the limit and records the send, so a second call for the same
 * type fails on the same day. Each request type keeps its own slot.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DALDAREX.Viewer.Mobile.Shared.Features.Support;
using DALDAREX.Viewer.Mobile.Shared.PlatformServices;
using Xunit;

namespace DALDAREX.Viewer.Tests
{
    public class SupportThrottleTests
    {
        readonly MemoryStorage storage = new MemoryStorage();
        readonly SupportRequestThrottleService throttle;

        public SupportThrottleTests()
        {
            throttle = new SupportRequestThrottleService(storage);
        }

        [Fact]
        public void OneRequestOfEachTypeADay()
        {
            Assert.True(throttle.CanSendRequest(SupportRequestType.SupportTicket));
            Assert.False(throttle.CanSendRequest(SupportRequestType.SupportTicket));
            Assert.True(throttle.CanSendRequest(SupportRequestType.RoomRequest));
        }

        [Fact]
        public void ResetGivesTheDaysSlotBack()
        {
            throttle.CanSendRequest(SupportRequestType.SupportTicket);
            // Resetting clears the record made by the previous call, so the same type can be sent
            // again at once.
            throttle.ResetThrottle(SupportRequestType.SupportTicket);

            Assert.True(throttle.CanSendRequest(SupportRequestType.SupportTicket));
        }

        [Fact]
        public void ARequestYesterdayAllowsOneToday()
        {
            // Seeds a room-request submission dated yesterday, in invariant short-date form, to
            // show that an older date still allows one send today.
            storage.Store("LastRoomRequestSubmission", DateTime.Now.AddDays(-1).ToString("d", CultureInfo.InvariantCulture));

            Assert.True(throttle.CanSendRequest(SupportRequestType.RoomRequest));
            Assert.False(throttle.CanSendRequest(SupportRequestType.RoomRequest));
        }

        /// <summary>
        /// A dictionary-backed store. Missing keys read as null, Store overwrites, and deleting an
        /// absent key does nothing.
        /// </summary>
        class MemoryStorage : IKeyValueStorageService
        {
            readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public string GetByKey(string key) => values.TryGetValue(key, out var value) ? value : null;

            public void Store(string key, string value) => values[key] = value;

            public void Delete(string key) => values.Remove(key);
        }
    }
}
