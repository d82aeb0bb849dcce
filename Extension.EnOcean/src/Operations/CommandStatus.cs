/*
 * Device status codes for resource item reads and for starting or stopping diagnostic mode, each
 * split into accepted, denied and busy results.
 */
namespace lanleLor.EnOcean.Operations
{
    public enum CommandStatus : byte
    {
        ReadResourceItemOkDataAccepted = 35,
        ReadResourceItemNokDataDenied = 163,
        ReadResourceItemBusyOngoing = 99,
        StartStopDiagnosticModeOkDataAccepted = 38,
        StartStopDiagnosticModeNokDataDenied = 166,
        StartStopDiagnosticModeBusyOngoing = 102
    }
}
