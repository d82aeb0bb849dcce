/*
 * Contract for narrowing the refreshable properties by a caller-supplied predicate over
 * DeviceInfoProperty.
 */
using lanleLor.Base;
using System;

namespace lanleLor.Communication.Interfaces
{
    public interface ICommunicationFilterService
    {
        void FilterRefreshableProperties(Func<DeviceInfoProperty, bool> predicate);

        void FilterRefreshablePropertiesAndResetQueueImmediately(Func<DeviceInfoProperty, bool> predicate);
    }
}
