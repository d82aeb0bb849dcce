/*
 * First pipeline step: it deserializes the device file with XmlSerializer into a
 * Models.Description wrapper and returns its DeviceDescription, ignoring the description passed
 * in.
 */
using System.IO;
using System.Xml.Serialization;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Utils;

namespace Extension.Elvotix.Description.Xml.Processing.Steps {

    public class ReadDeviceDescriptionFileStep : PipelineStepBase {

        public ReadDeviceDescriptionFileStep(IXmlFileStreamProvider xmlInfoProvider) : base(xmlInfoProvider) {}
        

        public override DeviceDescription Process(DeviceDescription deviceDescription) {
            // Getting the stream happens outside the try, so a provider failure propagates instead
            // of being recorded as a step exception.
            var deviceXmlStream = _xmlInfoProvider.ProvideDeviceFileStream();
            try {
                var result = DeserializeDeviceDescriptionFromFile(deviceXmlStream);
                CanContinue = true;
                return result;
            } catch (System.Exception ex) {
                // On failure null is returned, and Pipeline throws right after because CanContinue
                // is false.
                CanContinue = false;
                _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.SerializationDeviceFileException, ex));
                return null;
            }
            
        }

        private DeviceDescription DeserializeDeviceDescriptionFromFile(Stream deviceFileStream) {
            // Disposing the StreamReader also disposes the provider's stream.
            using (TextReader reader = new StreamReader(deviceFileStream)) {
                var serializer = new XmlSerializer(typeof (Models.Description));
                var descriptionWrapper = (Models.Description) serializer.Deserialize(reader);

                return descriptionWrapper.DeviceDescription;
            }
        }
    }
}
