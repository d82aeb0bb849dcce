/*
 * Initial start-up state: it waits for the first field strength part, schedules chip ID reads for
 * the chips with non-zero strength in that part, then hands over to the field strength
 * initialization state.
 */
namespace lanleLor.EnOcean.Model.States
{
    using System;

    using lanleLor.EnOcean.Localization;
    using lanleLor.EnOcean.ViewModels;
    using lanleLor.Utils;

    using ArrayUtils = lanleLor.Utils.ArrayUtils;

    public class CommunicationStartedState : ModelStateBase
    {
        public CommunicationStartedState(IModel model, ILocalizableStrings localizableStrings)
            : base(model)
        {
            // The description text is looked up using the class name as key.
            Description = localizableStrings.GetMessage(typeof(CommunicationStartedState).Name);
        }

        /// <summary>
        /// Any other property leaves the state unchanged; the transition sets Model.CurrentState
        /// itself, so callers need not use the return value.
        /// </summary>
        public override IModelState Next(string propertyName, object value)
        {
            if (propertyName.StartsWith("TelegramFieldStrengthPart"))
            {
                var absolueIndexesOfChipsWithNonZeroSignalStrength =
                    ParameterUtils.CalculateAbsoluteIndexesOfChipsWithNonZeroSignalStrengths(
                        propertyName,
                        ArrayUtils.ConvertToIntArray(value));
                Model.ScheduleReadChipIdOperations(absolueIndexesOfChipsWithNonZeroSignalStrength);
                var nextModelState = new TelegramFieldStrengthInitializationState(Model);
                Model.CurrentState = nextModelState;
                return nextModelState;
            }

            return this;
        }
    }
}
