/*
 * Attribute placed on enum fields to state which fan states are permitted: off, and stages 1 to 3.
 */
namespace Extension.Hvac.Model.Enums
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class FanLimitiationMaskAttribute : Attribute
    {
        public bool OffEnabled { get; }
        public bool Stage1Enabled { get; }
        public bool Stage2Enabled { get; }
        public bool Stage3Enabled { get; }

        /// <summary>
        /// The arguments map by position: one to off, two to stage 1, three to stage 2 and four to
        /// stage 3.
        /// </summary>
        public FanLimitiationMaskAttribute(bool one, bool two, bool three, bool four)
        {
            this.OffEnabled = one;
            this.Stage1Enabled = two;
            this.Stage2Enabled = three;
            this.Stage3Enabled = four;
        }
    }
}
