/*
 * The coupler as the extension and its tabs see it: the initial reads of mode and line
 * configurations, and the filter-table read that reports each group address and its progress.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Calrono.Models;

namespace lanleLor.Calrono.Device
{
    public interface ICalronoDevice
    {
        event EventHandler<GroupAddressThreeLevel> GroupAddressRead;

        event EventHandler<int> FilterTableReadingProgressChanged;

        CalronoMode CalronoMode { get; }

        CalronoLineConfiguration MainLineGroupCommunicationConfiguration { get; }

        CalronoLineConfiguration SubLineGroupCommunicationConfiguration { get; }

        CalronoLineConfiguration MainLineIndividuallyAddressedCommunicationConfiguration { get; }

        CalronoLineConfiguration SubLineIndividuallyAddressedCommunicationConfiguration { get; }

        IEnumerable<GroupAddressThreeLevel> ReadGroupAddresses { get; }

        IEnumerable<IOperation> CreateOperationsToReadInitially();

        void ScheduleFilterTableRead();
    }
}
