/*
 * Pipeline step that attaches external channel metadata to each channel of a DeviceDescription by
 * matching Id values. A channel with no match is recorded as IncorrectChannelIdException and the
 * step keeps going. Any exception, from fetching the infos or from matching, is recorded as
 * IncorrectChannelFileException, CanContinue is set to false and null is returned in place of the
 * description.
 */
using System;
using System.Collections.Generic;
using Extension.Elvotix.Description.Models;
using System.Linq;
using Extension.Elvotix.Description.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Steps
{
    public class ReadChannelsInfoStep : PipelineStepBase
    {
        private readonly IExternalDataProvider _externalDataProvider;

        public ReadChannelsInfoStep(IXmlFileStreamProvider xmlInfoProvider, IExternalDataProvider externalDataProvider) : base(xmlInfoProvider)
        {
            _externalDataProvider = externalDataProvider;
        }

        public override DeviceDescription Process(DeviceDescription deviceDescription)
        {
            // Reset on every call, so only this run decides whether the pipeline may go on.
            CanContinue = true;
            try
            {
                var channelsInfo = _externalDataProvider.ProvideChannelInfos();
                ReadChannelData(deviceDescription, channelsInfo);
                return deviceDescription;
            }
            catch (Exception ex)
            {
                _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectChannelFileException, ex));
                CanContinue = false;
                return null;
            }
        }

        /// <summary>
        /// The infos are searched once per channel and the first entry with an equal Id wins when
        /// Ids repeat. A missing match leaves ChannelInfo unchanged and does not affect
        /// CanContinue.
        /// </summary>
        private void ReadChannelData(DeviceDescription deviceDescription, IEnumerable<Models.Info.ChannelInfo> channelsInfo)
        {
            foreach (var channel in deviceDescription.Channels)
            {
                var channelInfo = channelsInfo.FirstOrDefault(x => x.Id == channel.Id);
                if (channelInfo != null)
                    channel.ChannelInfo = channelInfo;
                else
                    _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectChannelIdException));
            }
        }
    }
}
