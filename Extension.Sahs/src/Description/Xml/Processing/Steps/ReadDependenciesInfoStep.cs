/*
 * Attaches parsed dependency expressions to the dependencies already present on the deserialized
 * description. It opens a fresh stream on the device file and scans for dependency elements
 * between the opening and closing dependencies tags. Each one is matched by its id attribute, and
 * its DependencyInfo is filled, in document order, with operand and operator objects built by the
 * factories. Unknown ids and parse failures are recorded and clear CanContinue.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Description.Utils;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;

namespace Extension.Elvotix.Description.Xml.Processing.Steps {
    public class ReadDependenciesInfoStep : PipelineStepBase {

        private readonly IOperatorFactory _operatorFactory;
        private readonly IOperandFactory _operandFactory;

        public ReadDependenciesInfoStep(IXmlFileStreamProvider xmlInfoProvider, IOperatorFactory operatorFactory, IOperandFactory operandFactory)
         : base(xmlInfoProvider) {
            _operatorFactory = operatorFactory;
            _operandFactory = operandFactory;
        }



        public override DeviceDescription Process(DeviceDescription deviceDescription) {
            // Set before reading so that only the failure paths below can clear it.
            CanContinue = true;
           
            using (var deviceXmlStream = _xmlInfoProvider.ProvideDeviceFileStream())
            using (var xmlReader = XmlReader.Create(deviceXmlStream)) {
                return ReadDependencies(deviceDescription, xmlReader);
            }
        }

        private DeviceDescription ReadDependencies(DeviceDescription deviceDescription, XmlReader xmlReader) {

            xmlReader.MoveToContent();

            bool startSearch = true;

            while (xmlReader.Read()) {
                if (xmlReader.Name == "dependency") {
                    var dependencyId = xmlReader.GetAttribute("id");

                    // Relies on the preceding deserialization step having produced the
                    // description; Pipeline stops before this step when that step fails.
                    var dependency = deviceDescription.Dependencies.FirstOrDefault(x => x.Id == dependencyId);
                    if (dependency != null)
                        dependency.DependencyInfo = ReadDependency(xmlReader);
                    else {
                        // A closing dependency tag carries no attributes, so GetAttribute returns
                        // null and the id check keeps it from being reported.
                        if (dependencyId != null && (dependency == null)) {
                            CanContinue = false;
                            _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.IncorrectDependencyException));
                        }
                    }
                }

                if (xmlReader.Name == "dependencies") {
                    // The first dependencies node seen is the opening tag; the second, its closing
                    // tag, ends the scan.
                    if(startSearch)
                        startSearch = false;
                    else
                        break;
                }
                
            }
            return deviceDescription;
        }

        private DependencyInfo ReadDependency(XmlReader xmlReader) {
            try {
                var result = new DependencyInfo();
                // Reads the following nodes until the next node named dependency, normally the
                // closing tag, or until the end of the document.
                while (xmlReader.Read() && xmlReader.Name != "dependency") {
                    if (xmlReader.Name.Contains("operand")) {
                        result.DependencyObjects.Add(_operandFactory.Create(xmlReader));
                    }

                    if (xmlReader.Name.Contains("operator")) {
                        result.DependencyObjects.Add(_operatorFactory.Create(xmlReader));
                    }
                }

                return result;
            } catch (Exception ex) {
                CanContinue = false;
                _exceptions.Add(new PipelineStepException(PipelineStepExceptionType.ParseDependencyObjectException, ex));
                return null;
            }
        }
    }
}
