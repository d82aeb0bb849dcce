/*
 * Generates a text report of the device on a background task and lets the user open the file or
 * its folder. GenerateReport sets the in-progress flag, creates the generator for the chosen
 * output type, collects data, renders the file and records its path, updating Status between
 * steps. The in-progress setter also drives ReportIsReady and CanStartReportGeneration, so the
 * flags stay consistent for the view. Cancel and the open commands rely on the generator and path
 * kept from the last run. Property changes from the task are raised on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Reports;
using Extension.DALI.Reports.Generators;
using Action = System.Action;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
	public class ReportGenerationViewModel:ViewModelBase
	{
		private const string ReportFileNameBase = "DaliReport_{0}";

		public bool ReportGenerationIsInProgress
		{
			get { return _reportGenerationIsInProgress;}
			// Setting this always forces ReportIsReady to the opposite value, so code that needs
			// another ready state must assign ReportIsReady afterwards.
			private set
			{
				_reportGenerationIsInProgress = value;
				OnPropertyChanged(() => ReportGenerationIsInProgress);
				OnPropertyChanged(() => CanStartReportGeneration);
				ReportIsReady = !value;
			}
		}

		public bool ReportIsReady
		{
			get { return _reportIsReady; }
			private set
			{
				_reportIsReady = value;
				OnPropertyChanged(() => ReportIsReady);
			}
		}

		public bool CanStartReportGeneration
		{
			get { return !ReportGenerationIsInProgress; }
		}

		public ICommand GenerateReport { get; private set; }
		public ICommand CancelReportGeneration { get; private set; }
		public ICommand OpenFileReport { get; private set; }
		public ICommand OpenDirectoryWithReport { get; private set; }

		public string ReportFileName
		{
			get { return _reportFileName; }
			set
			{
				_reportFileName = value; 
				OnPropertyChanged(()=>ReportFileName);
			}
		}

		public IEnumerable<ReportOutputType> AvailableReportFileTypes { get; private set; }

		public ReportOutputType ReportOutputType
		{
			get { return _reportOutputType; }
			set
			{
				_reportOutputType = value; 
				OnPropertyChanged(()=>ReportOutputType);
			}
		}

		public string Status
		{
			get { return _status; }
			private set
			{
				_status = value; 
				OnPropertyChanged(()=>Status);
			}
		}

		private bool _reportGenerationIsInProgress;
		private bool _reportIsReady;

		private string _reportFileName;
		private string _status;
		private Extension.DALI.Reports.ReportOutputType _reportOutputType;
		private readonly ICommunicationControllerService _communicationControllerService;

		private string _pathToRecentlyGeneratedReport;
		private IReportGenerator _reportGenerator;

		public ReportGenerationViewModel(IDaliItemsDataManager daliItemsDataManager,
			LightDeviceDescription lightDeviceDescription,
			ICommunicationControllerService communicationControllerService)
		{
			_communicationControllerService = communicationControllerService;

			// Offers every value of the ReportOutputType enum for selection.
			AvailableReportFileTypes = Enum.GetValues(typeof (ReportOutputType)).
				Cast<ReportOutputType>();

			OpenFileReport = new DelegateBasedCommand(() =>
				{
					// Opens the last generated report with the program associated with its file
					// type.
					Process.Start(_pathToRecentlyGeneratedReport);
				});
			OpenDirectoryWithReport = new DelegateBasedCommand(() =>
			{
				Process.Start("explorer.exe",
					Path.GetDirectoryName(_pathToRecentlyGeneratedReport));
			});

			ReportOutputType = ReportOutputType.Txt;

			// Builds the default name from the current short date and time, then removes slashes,
			// colons and AM/PM markers and trims the ends. Other culture separators, such as dots
			// or the space between date and time parts, remain in the name.
			ReportFileName = string.Format(ReportFileNameBase, DateTime.Now.ToShortDateString() + '_' + DateTime.Now.ToShortTimeString()).
				 Replace("/",string.Empty).
				 Replace(":", string.Empty).
			     Replace("AM", string.Empty).
				 Replace("PM", string.Empty).
				 Trim();

			GenerateReport = new DelegateBasedCommand(() =>
				{
					var worker = new System.Threading.Tasks.Task(() =>
						{
							ReportGenerationIsInProgress = true;

							try
							{
							// A generator is created for Txt, and for any type when none exists yet.
							// Any other type reuses the generator an earlier run left.
							if (_reportOutputType == ReportOutputType.Txt || _reportGenerator == null)
							{
								_reportGenerator = new TxtReportGenerator(_communicationControllerService, ReportFileName);
							}

							Status = LocalizableStrings.Messages["CollectingData"].ToString();
							_reportGenerator.MakeSureAllDataIsAvailable(lightDeviceDescription, daliItemsDataManager);

							Status = LocalizableStrings.Messages["RenderingReport"].ToString();
							// The generator picked for the output type renders the report.
							_pathToRecentlyGeneratedReport = _reportGenerator.GenerateReport(lightDeviceDescription,
								daliItemsDataManager);

							// because it generates too quickly and indeterminate progress bar
							// does not spin
							System.Threading.Thread.Sleep(2000); 

							ReportGenerationIsInProgress = false;
							// Overrides the true value set by the in-progress setter just above,
							// so the report counts as ready only if the file actually exists.
							ReportIsReady = File.Exists(_pathToRecentlyGeneratedReport);
							}
							catch (Exception ex)
							{
								ReportGenerationIsInProgress = false;
								ReportIsReady = false;
								Status = ex.Message;
							}
						});
					worker.Start();
				}
			);

			// Clearing the in-progress flag sets ReportIsReady to true through its setter, so the
			// last line resets it to false after the generator is cancelled.
			CancelReportGeneration = new DelegateBasedCommand(() =>
			{
				ReportGenerationIsInProgress = false;
				_reportGenerator.Cancel();
				ReportIsReady = false;
			});
		}
	}
}
