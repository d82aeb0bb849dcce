/*
 * Contract shared by the text and spreadsheet generators. The implementations shown return from
 * GenerateReport the full path of the file they wrote.
 */
using Extension.DALI.Model;

namespace Extension.DALI.Interfaces
{
    public interface IReportGenerator
    {
        void MakeSureAllDataIsAvailable(LightDeviceDescription lightDeviceDescription, IDaliItemsDataManager daliItemsDataManager);
        string GenerateReport(LightDeviceDescription lightDeviceDescription, IDaliItemsDataManager daliItemsDataManager);

        void Cancel();
    }
}
