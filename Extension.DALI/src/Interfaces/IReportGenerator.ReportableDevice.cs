/*
 * Contract for report generators: MakeSureAllDataIsAvailable fills in the device's names,
 * GenerateReport returns the written file's path, and Cancel stops the fill pass while Progress
 * reports how far it got.
 */
using System;
using Extension.DALI.Interfaces;

namespace Extension.Dali.Interfaces
{
    public interface IReportGenerator
    {
        void MakeSureAllDataIsAvailable(IReportableDaliDevice daliDevice);

        string GenerateReport(IReportableDaliDevice daliDevice, ILocalizedStringProvider localizedStringProvider, string reportsFolder);
        void Cancel();

        /// <summary>
        /// Gets the type identifier of the report
        /// </summary>
        string ReportGeneratorType { get; }

        /// <summary>
        /// Gets the progress of generating a report (only applicable if implementation supports it)
        /// </summary>
        string Progress { get; }
    }
}
