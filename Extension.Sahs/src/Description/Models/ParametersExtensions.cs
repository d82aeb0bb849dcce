/* All parameters of a function or of the device, whatever their kind. */
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Description.Models
{
    /// <summary>
    /// Flattens the separately typed parameter lists of a Parameters object into one sequence of
    /// IParameter.
    /// </summary>
    public static class ParametersExtensions
    {
        /// <summary>
        /// Items come out list by list, in the order the Concat calls name them. The result is
        /// lazy, so items added to a list before enumeration still appear.
        /// </summary>
        public static IEnumerable<IParameter> All(this Parameters parameters)
        {
            // A null argument gives an empty sequence instead of throwing, so callers can
            // enumerate the result without a null check.
            if (parameters == null)
                return Enumerable.Empty<IParameter>();

            // Seeding with an empty IEnumerable<IParameter> fixes the element type, so each typed
            // list can be appended. A null list is swapped for an empty one and adds nothing.
            return Enumerable.Empty<IParameter>()
                .Concat(parameters.ParameterEnumLongs ?? new List<ParameterEnumLong>())
                .Concat(parameters.ParameterValueLongs ?? new List<ParameterValueLong>())
                .Concat(parameters.EnumParameters ?? new List<EnumParameter>())
                .Concat(parameters.ParameterValueShorts ?? new List<ParameterValueShort>())
                .Concat(parameters.ParameterEnumBytes ?? new List<ParameterEnumByte>())
                .Concat(parameters.ParameterValueBytes ?? new List<ParameterValueByte>())
                .Concat(parameters.ParameterArrays ?? new List<ParameterArray>());
        }
    }
}
