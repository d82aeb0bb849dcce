/*
 * Shared base for report generators. It keeps the output file name and the bus controller service,
 * and offers helpers that read embedded resources and fetch missing names.
 * MakeSureAllDataIsAvailable requests and waits for the names of enabled devices and groups that
 * have none stored yet. It is meant to run before GenerateReport, which derived classes implement
 * to write the report and return its path.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using System.Reflection;

namespace Extension.DALI.Reports
{
	using global::Extension.DALI.Communication;
	using global::Extension.DALI.Interfaces;
	using global::Extension.DALI.Model;
	using global::Extension.DALI.Services;
	using System.IO;
	using System.Linq;

	public abstract class ReportGeneratorBase : IReportGenerator
	{
        private readonly ICommunicationControllerService _communicationControllerService;

        protected string OutputFileName { get; set; }

		protected ReportGeneratorBase(ICommunicationControllerService communicationControllerService, string outputFileName)
		{
            _communicationControllerService = communicationControllerService;
			OutputFileName = outputFileName;
		}

		public abstract string GenerateReport(LightDeviceDescription lightDeviceDescription, IDaliItemsDataManager daliItemsDataManager);

		public virtual void Cancel()
        { }

		protected string ReadTextTemplate(string resourceName)
		{
			// The resource name is the full manifest name, namespace plus file name, as the HTML
			// generator passes it.
			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				using (var reader = new StreamReader(stream))
				{
					return reader.ReadToEnd();
				}
			}
		}

		/// <summary>
		/// Copies the resource byte for byte into a reports folder beside the executing assembly,
		/// with the report name given the requested extension. File.Create overwrites an existing
		/// file, and the method returns the written path.
		/// </summary>
		protected string ExtractTemplateToFile(string resourceName, string reportName, string reportExtension)
		{
			var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			var dir = Path.Combine(location, "reports");

			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			var dstFilePath = Path.Combine(dir, Path.ChangeExtension(reportName, reportExtension));

			using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
			{
				using (var reader = new BinaryReader(stream))
				{
					using (var writer = new BinaryWriter(File.Create(dstFilePath), System.Text.Encoding.UTF8))
					{
						byte[] bytes;

						// Reads up to 1024 bytes at a time. ReadBytes returns an empty array only
						// at the end of the stream, which ends the loop.
						while ((bytes = reader.ReadBytes(1024)).Length != 0)
						{
							writer.Write(bytes);
						}
					}
				}
			}

			return dstFilePath;
		}

		public void MakeSureAllDataIsAvailable(LightDeviceDescription lightDeviceDescription, IDaliItemsDataManager daliItemsDataManager)
		{
			var propertiesGenerator = new PropertiesGenerator(lightDeviceDescription);

			for (byte ch = 0; ch < lightDeviceDescription.DaliParams.NumberOfOutputs; ch++)
			{
				// Each lambda captures its own copy of the channel rather than the shared loop
				// variable.
				var localCh = ch;

				// These queries are deferred and are evaluated when the scheduling call enumerates
				// them. Only items that still have no stored name at that moment are requested.
				var readEnabledSlavesNameOps = daliItemsDataManager.GetEnabledSlavesWithNotReadName(localCh).Select(slaveIndex => propertiesGenerator.CreateReadItemNameOperation(GroupOrDevice.Device,
																																			  slaveIndex,
																																			  localCh));
				var readEnabledGroupNameOps = daliItemsDataManager.GetEnabledGroupsWithNotReadName(localCh).Select(groupIndex => propertiesGenerator.CreateReadItemNameOperation(GroupOrDevice.Group,
																																				 groupIndex,
																																				 localCh));

				// Each call blocks until its operations have run. Slave-name reads therefore
				// finish before group-name reads are scheduled.
				_communicationControllerService.ControllerInstance.ScheduleAndWAitUntilAllExecuted(readEnabledSlavesNameOps.Select(op => new OperationRequest(op)), Priority.Normal);
				_communicationControllerService.ControllerInstance.ScheduleAndWAitUntilAllExecuted(readEnabledGroupNameOps.Select(op => new OperationRequest(op)), Priority.Normal);
			}
		}
	}
}
