/*
 * Second start-up state: for each field strength part it schedules chip ID reads for chips with
 * non-zero strength, and after part 15 it moves the model to the initialized state.
 */
namespace lanleLor.EnOcean.Model.States
{
    using lanleLor.EnOcean.ViewModels;
    using lanleLor.Utils;

    using ArrayUtils = lanleLor.Utils.ArrayUtils;

    public class TelegramFieldStrengthInitializationState : ModelStateBase
    {
        public TelegramFieldStrengthInitializationState(IModel model)
            : base(model)
        {
            UpdateDescription();
        }

        public override IModelState Next(string propertyName, object value)
        {
            if (propertyName.StartsWith("TelegramFieldStrengthPart"))
            {
                var absoluelIndexesOfChipsWithNonZeroSignalStrength =
                    ParameterUtils.CalculateAbsoluteIndexesOfChipsWithNonZeroSignalStrengths(
                        propertyName,
                        ArrayUtils.ConvertToIntArray(value));
                Model.ScheduleReadChipIdOperations(absoluelIndexesOfChipsWithNonZeroSignalStrength);
                // Only the exact name TelegramFieldStrengthPart15 ends this state; every part that
                // arrives before it is processed, and a repeated part schedules its reads again.
                if (propertyName == "TelegramFieldStrengthPart" + 15)
                {
                    var nextModelState = new ModelInitializedState(Model);
                    Model.CurrentState = nextModelState;
                    return nextModelState;
                }
            }

            return this;
        }

        private void UpdateDescription()
        {
        }
    }
}
