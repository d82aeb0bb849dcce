/*
 * Lists the report file formats a caller can choose from.
 */
namespace Extension.DALI.Reports
{
    public enum ReportOutputType
    {
        Txt, 
        Xls,
        Html
    }
}
