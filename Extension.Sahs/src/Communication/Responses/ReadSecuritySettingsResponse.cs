/*
 * Decodes the alarm activation flags of a security settings reply from fixed byte positions, each
 * nonzero byte meaning activated; the reply needs at least 39 bytes or indexing throws.
 */
using System;

namespace Extension.Elvotix.Communication.Responses
{
    public class ReadSecuritySettingsResponse : ResponseBase
    {
        #region security

        public bool SecurityAlarm1Activated { get; }
        public bool SecurityAlarm2Activated { get; }
        public bool SecurityAlarm3Activated { get; }

        #endregion

        #region wind

        public bool WindAlarm1Activated { get; }
        public bool WindAlarm2Activated { get; }
        public bool WindAlarm3Activated { get; }

        #endregion

        #region weather

        public bool RainAlarmActivated { get; }
        public bool FrostAlarmActivated { get; }

        #endregion

        public ReadSecuritySettingsResponse(byte[] rawData) : base(rawData)
        {
            #region security

            // The three security alarm flags sit five bytes apart, at 7, 12 and 17.
            SecurityAlarm1Activated = Convert.ToBoolean(rawData[7]);
            SecurityAlarm2Activated = Convert.ToBoolean(rawData[12]);
            SecurityAlarm3Activated = Convert.ToBoolean(rawData[17]);

            #endregion

            #region wind

            // The wind alarm flags sit two bytes apart, at 24, 26 and 28.
            WindAlarm1Activated = Convert.ToBoolean(rawData[24]);
            WindAlarm2Activated = Convert.ToBoolean(rawData[26]);
            WindAlarm3Activated = Convert.ToBoolean(rawData[28]);

            #endregion

            #region weather

            // Bytes between the listed positions are not read into any property.
            RainAlarmActivated = Convert.ToBoolean(rawData[33]);
            FrostAlarmActivated = Convert.ToBoolean(rawData[38]);

            #endregion
        }
    }
}
