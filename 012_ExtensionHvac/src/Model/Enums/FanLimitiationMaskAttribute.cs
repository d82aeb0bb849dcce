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

        public FanLimitiationMaskAttribute(bool offEnabled, bool stage1Enabled, bool stage2Enabled, bool stage3Enabled)
        {
            this.OffEnabled = offEnabled;
            this.Stage1Enabled = stage1Enabled;
            this.Stage2Enabled = stage2Enabled;
            this.Stage3Enabled = stage3Enabled;
        }
    }
}
