/*
 * Enums for code-analysis annotations describing implicit use, assertion conditions and collection
 * access; the flag values are single bits, so they combine.
 */
using System;

#pragma warning disable 1591

namespace lanleLor.GUI.Annotations {
    [Flags]
    public enum ImplicitUseKindFlags {
        /// <summary>
        /// Combines the three bits below, value 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags {
        Default = Itself,
        Itself = 1,
        Members = 2,
        WithMembers = Itself | Members
    }

    public enum AssertionConditionType {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    [Flags]
    public enum CollectionAccessType {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        /// <summary>
        /// Includes the ModifyExistingContent bit, so its value is 6.
        /// </summary>
        UpdatedContent = ModifyExistingContent | 4
    }
}
