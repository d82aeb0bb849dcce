/*
 * Contract for an energy item shown in the UI: index and name, observable intermediate meter
 * periods, total energy and power, current and power series of a requested length, and preparation
 * and visibility flags. The Visibility property ties implementers to the WPF System.Windows types.
 */
namespace Extension.Elvotix.Model
{
    using System.Collections.Generic;
    using System.Windows;

    public interface IEnergyItem
    {
        byte Index { get; }

        string Name { get; }

        System.Collections.ObjectModel.ObservableCollection<IntermediateMeterPeriod> IntermediateMeterPeriods { get; }

        double GetTotalEnergy();

        double GetPower();

        IEnumerable<double> GetCurrent(int numberOfEntries);

        IEnumerable<double> GetPower(int numberOfEntries);

        bool IsReadPowerFromMeterPrepared { get; set; }

        bool IsReadIntermediateMeterPrepared { get; set; }

        Visibility IsIntermediateMeterGridVisibility { get; set; }

        IEnumerable<double> ReadPowerFromMeter(Meter meter, int numberOfEntries);

        void StartMonitoring();

        void RefreshTotalEnergyMeter();

        void RefreshIntermediateMeter();
    }
}
