/*
 * Flags for the all-view features of an application.
 */
using System;

namespace Extension.DALI.Model
{
    public class AllViewParams
    {
        public AllViewParams()
        {
            // The default predicate answers false for every version, so callers can invoke it
            // without a null check.
            HasEditablePropertiesInConfigurationMode = _ => false;
        }

        public bool HasGroupName { get; set; }
        public bool HasSequence { get; set; }
        public bool HasLightController { get; set; }
        public bool SupportsNewProperties { get; set; }

        public Func<Version, bool> HasEditablePropertiesInConfigurationMode { get; set; }
    }
}
