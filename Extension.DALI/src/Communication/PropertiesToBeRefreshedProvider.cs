/*
 * Supplies the operations to run for one DALI channel. Each list is built by a PropertiesGenerator
 * configured with the generation and communication-model flags passed to the constructor. The full
 * refresh reads addresses, failures, compare, lamp failures, conflicts and group membership. The
 * same full list is reused after new addressing. After a ballast reset, only the conflicts request
 * is run.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;
using Extension.DALI.Interfaces;

namespace Extension.DALI.Communication
{
    public class PropertiesToBeRefreshedProvider: IPropertiesToBeRefreshedProvider
    {
        readonly PropertiesGenerator _propertiesGenerator;
        readonly bool _isNewDaliGeneration;
        readonly bool _isOldCommunicationModel;

        public PropertiesToBeRefreshedProvider(bool isNewDaliGeneration, bool isOldCommunicationModel)
        {
            _isNewDaliGeneration = isNewDaliGeneration;
            _isOldCommunicationModel = isOldCommunicationModel;
            _propertiesGenerator = new PropertiesGenerator(_isNewDaliGeneration, _isOldCommunicationModel);
        }

        public IEnumerable<IOperation> GetAllToBeRefreshed(byte channel)
        {
            var propertiesToBeExecuted = new List<IOperation>();

            // A fresh generator with the constructor's flags is created on each call, while the
            // reset path reuses the field instance.
            var propertiesGenerator = new PropertiesGenerator(_isNewDaliGeneration, _isOldCommunicationModel);

            propertiesToBeExecuted.Add(propertiesGenerator.CreateReadUsedAddresses(channel));
            propertiesToBeExecuted.Add(propertiesGenerator.CreateRequestSlaveFailures(channel));
            propertiesToBeExecuted.Add(propertiesGenerator.CreateRequestSlaveCompare(channel));
            propertiesToBeExecuted.Add(propertiesGenerator.CreateRequestLampFailures(channel));
            propertiesToBeExecuted.Add(propertiesGenerator.CreateRequestSlaveConflictsProperty(channel));
            // Appends the membership reads for 16 groups after the five single reads, so the
            // result holds those five plus whatever this call yields.
            propertiesToBeExecuted.AddRange(propertiesGenerator.CreateReadAllGroupMembershipProperties(channel, 16));
            return propertiesToBeExecuted;
        }

        public IEnumerable<IOperationRequest> GetOperationsToBeExecutedAfterResettingBallast(byte channel)
        {
            // The iterator is lazy, so the request is created only when the caller enumerates the
            // result.
            yield return new lanleLor.Communication.Operations.OperationRequest(_propertiesGenerator.CreateRequestSlaveConflictsProperty(channel));
        }

        public IEnumerable<IOperation> GetOperationsToBeExecutedAfterNewDaliAddressing(byte channel)
        {
            return GetAllToBeRefreshed(channel);
        }
    }
}
