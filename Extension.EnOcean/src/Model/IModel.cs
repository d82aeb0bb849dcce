/*
 * Contract the start-up states use to reach the model: read and replace the current state,
 * schedule chip ID reads, and reach the channels, device info and refreshable property names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using lanleLor.EnOcean.Model.States;

namespace lanleLor.EnOcean.Model
{
    public interface IModel : IDisposable, INotifyPropertyChanged
    {
        IModelState CurrentState { get; set; }

        ChannelsManager ChannelsManager { get; }

        byte[] RawDeviceInfoData { get; }

        ObservableCollection<string> RefreshableProperties { get; }
        void ScheduleReadChipIdOperations(IEnumerable<int> absoluteChipIndexes);
    }
}
