/*
 * Shared base for the report generators. It holds the output file name, a cancellation flag and a
 * Progress string that raises PropertyChanged, and it offers helpers that read embedded text
 * resources or copy them into a reports folder. MakeSureAllDataIsAvailable is a blocking pass that
 * reads every group and ballast name from the device, stores the group names that both report
 * formats later print, and updates Progress after each item. Cancel only sets the flag. The pass
 * checks the flag after each item, and both this pass and the derived GenerateReport methods clear
 * it again.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Extension.DALI.Model;
using Extension.Dali.Interfaces;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using lanleLor.GUI.Annotations;
using IReportGenerator = Extension.Dali.Interfaces.IReportGenerator;

namespace Extension.Dali.Reports
{
    public abstract class ReportGeneratorBase : IReportGenerator, INotifyPropertyChanged
    {
        private string _progress;
        /// <summary>
        /// Set by Cancel and checked after each item in MakeSureAllDataIsAvailable. It is cleared
        /// when that pass ends and again when a report starts.
        /// </summary>
        protected bool IsCancelled;

        #region Constructors

        protected ReportGeneratorBase(string outputFileName)
        {
            OutputFileName = outputFileName;
        }

        #endregion

        #region Methods

        public abstract string GenerateReport(IReportableDaliDevice daliDevice, ILocalizedStringProvider localizedStringProvider, string reportsFolder);
        /// <summary>
        /// Only raises the flag. Work in progress stops at its next check, and a report started
        /// afterwards clears the flag again.
        /// </summary>
        public virtual void Cancel()
        {
            IsCancelled = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the filename of the report that was generated
        /// </summary>
        protected string OutputFileName { get; set; }

        /// <summary>
        /// Gets the type of the report generator
        /// </summary>
        public string ReportGeneratorType { get; protected set; }

        /// <summary>
        /// Gets the progress that was made while generating report
        /// </summary>
        public string Progress
        {
            get => _progress;
            // Every assignment raises PropertyChanged on the thread that sets it, even when the
            // text is unchanged, so bindings see each percentage step.
            set
            {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        #endregion

        #region Private helper functions

        /// <summary>
        /// Reads a text template from a specific embedded resource
        /// </summary>
        protected string ReadTextTemplate(string resourceName)
        {
            // GetManifestResourceStream returns null for an unknown name, and the StreamReader
            // constructor then throws ArgumentNullException. Names are namespace-qualified, as in
            // Extension.DALI.Reports.Generators.DaliReport.html.
            var assets = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);

            using (var sr = new StreamReader(assets))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Extracts a file template from a specific embedded resource into a 
        /// file in the executing directory under a "reports" subfolder.
        /// </summary>
        protected string ExtractTemplateToFile(string resourceName, string reportName, string reportExtension)
        {
            // create a reports folder under the running binary
            string reportsFolder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "reports");
            if (!Directory.Exists(reportsFolder))
                Directory.CreateDirectory(reportsFolder);

            // ChangeExtension adds or replaces the extension, so reportName "Summary" with "html"
            // becomes reports\Summary.html. File.Create below overwrites an existing file of that
            // name.
            string fileName = Path.Combine(reportsFolder, Path.ChangeExtension(reportName, reportExtension));

            var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            using (BinaryReader reader = new BinaryReader(resource))
            {
                // create / overwrite the file
                using (FileStream fs = File.Create(fileName))
                {
                    // copy from binary reader to binary writer
                    using (BinaryWriter writer = new BinaryWriter(fs, System.Text.Encoding.UTF8))
                    {
                        byte[] byteArray;
                        // ReadBytes returns an empty array only at the end of the stream, so this
                        // loop copies full 1024-byte chunks and then one shorter final chunk.
                        while ((byteArray = reader.ReadBytes(1024)).Length != 0)
                        {
                            writer.Write(byteArray);
                        }
                    }
                }
            }

            return fileName;
        }

        /// <summary>
        /// Make sure that all types of data from IDaliDevice are read and populated.
        /// </summary>
        /// <remarks>This call is blocking. Current thread will be stopped until data refresh operations are completed</remarks>
        public void MakeSureAllDataIsAvailable(IReportableDaliDevice daliDevice)
        {
            // start by clearing the state of the scheduler
            daliDevice.Clear();
            daliDevice.ScheduleAllDataReadOperationsNeededForReportGeneration();

            // Denominator for the percentage. For example, 2 outputs × (64 ballasts + 16 groups) =
            // 160 items, so after 40 items Progress reads "TXT 25%". It reaches 100% only if every
            // output yields exactly that many groups and slaves. With zero outputs the loop never
            // runs and nothing is divided.
            int totalItems = daliDevice.NumberOfDaliOutputs * (daliDevice.NumberOfBallastsPerOutput + daliDevice.NumberOfGroupsPerOutput);
            int processedItems = 0;

            for (byte channel = 0; channel < daliDevice.NumberOfDaliOutputs; channel++)
            {
                byte outputCopy = channel;

                foreach (var group in daliDevice.Outputs.ElementAt(channel).DaliGroups)
                {
                    // The name read here is stored in the group's configuration, which is where
                    // both report formats take the group name from.
                    group.GroupConfiguration.Name = daliDevice.GetName(outputCopy, group.GroupIndex, GroupOrDevice.Group, true, true);
                    processedItems++;

                    // ReSharper disable once ExplicitCallerInfoArgument
                    Progress = $"{ReportGeneratorType} {100.0 * processedItems / totalItems:F0}%";

                    // This break only leaves the group loop; the check after each inner loop
                    // carries the stop out to the channel loop.
                    if (IsCancelled)
                        break;
                }

                if (IsCancelled)
                    break;

                // Enabled and failed ballasts are joined, and Distinct ensures one that is both is
                // read and counted only once.
                var allSlaves = daliDevice.GetEnabledSlaves(channel).Concat(daliDevice.GetSlaveFailures(channel)).Distinct();
                foreach (var slaveIndex in allSlaves)
                {
                    // The returned name is discarded; the reports call GetName again for device
                    // names.
                    daliDevice.GetName(outputCopy, (byte)slaveIndex, GroupOrDevice.Device, true, true);
                    processedItems++;

                    // ReSharper disable once ExplicitCallerInfoArgument
                    Progress = $"{ReportGeneratorType} {100.0 * processedItems / totalItems:F0}%";

                    if (IsCancelled)
                        break;
                }

                if (IsCancelled)
                    break;
            }

            // Cleared so that a Cancel during this pass does not carry into the next run.
            IsCancelled = false;


            // clear out the cycles, because after we read all available data
            // we might not want to start again, at least for the requests which take a lot of time (e.g. operating hours)
            daliDevice.Clear();
            daliDevice.ScheduleCyclicRefreshOfGeneralData();
        }
        #endregion

        #region Events (INotifyPropertyChanged)

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
