/*
 * Lets the user name a report, choose TXT, HTML or both, and generate the reports from the DALI
 * device on a background task, then open a file or its folder. Each selected format passes through
 * GenerateReportLogic, which collects the device data, renders into a "reports" folder beside the
 * executing assembly, and returns the path that the open commands use. The setters for the
 * progress flag, the name validity and the two format flags each also raise a change for
 * CanStartReportGeneration, which is derived from all of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using IReportGenerator = Extension.Dali.Interfaces.IReportGenerator;
using Extension.DALI.Reports;
using Extension.Dali.Reports.Generators;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels;

public class ReportGenerationViewModel : ViewModelBase
{
	/// <summary>
	/// Generators are added on every run and are not removed in this class, so Cancel also reaches
	/// generators from earlier runs.
	/// </summary>
	private readonly List<IReportGenerator> _activeReportGenerators = new List<IReportGenerator>();

	private bool _reportGenerationIsInProgress;

	private bool _reportIsReady;

	private bool _htmlSelected;

	private bool _txtSelected;

	private bool _reportNameIsValid;

	private string _reportFileName;

	private string _status;

	private ReportOutputType _reportOutputType;

	private string _pathToLastTxtReport;

	private string _pathToLastHtmlReport;

	private IReportGenerator _currentReportGenerator;

	private Visibility _openTxtReportVisibility;

	private Visibility _openHtmlReportVisibility;

	public bool ReportGenerationIsInProgress
	{
		get
		{
			return _reportGenerationIsInProgress;
		}
		private set
		{
			_reportGenerationIsInProgress = value;
			OnPropertyChanged("ReportGenerationIsInProgress");
			OnPropertyChanged("CanStartReportGeneration");
			// Starting a run clears ReportIsReady, and ending or cancelling a run sets it to true.
			// Callers that need it false afterwards must set it again.
			ReportIsReady = !value;
		}
	}

	public bool ReportIsReady
	{
		get
		{
			return _reportIsReady;
		}
		private set
		{
			_reportIsReady = value;
			OnPropertyChanged("ReportIsReady");
		}
	}

	/// <summary>
	/// For example, with a valid name but neither format chosen, this is false, and a non-empty
	/// name is required in every case.
	/// </summary>
	public bool CanStartReportGeneration => !ReportGenerationIsInProgress && ReportNameIsValid && (TxtSelected || HtmlSelected);

	public bool ReportNameIsValid
	{
		get
		{
			return _reportNameIsValid;
		}
		private set
		{
			_reportNameIsValid = value;
			OnPropertyChanged("ReportNameIsValid");
			OnPropertyChanged("CanStartReportGeneration");
		}
	}

	public Visibility OpenTxtReportVisibility
	{
		get
		{
			return _openTxtReportVisibility;
		}
		set
		{
			_openTxtReportVisibility = value;
			OnPropertyChanged("OpenTxtReportVisibility");
		}
	}

	public Visibility OpenHtmlReportVisibility
	{
		get
		{
			return _openHtmlReportVisibility;
		}
		set
		{
			_openHtmlReportVisibility = value;
			OnPropertyChanged("OpenHtmlReportVisibility");
		}
	}

	public ICommand GenerateReport { get; }

	public ICommand CancelReportGeneration { get; }

	public ICommand OpenHtmlFileReport { get; }

	public ICommand OpenTxtFileReport { get; }

	public ICommand OpenDirectoryWithReport { get; }

	public IReportGenerator CurrentReportGenerator
	{
		get
		{
			return _currentReportGenerator;
		}
		private set
		{
			_currentReportGenerator = value;
			OnPropertyChanged("CurrentReportGenerator");
		}
	}

	public string ReportFileName
	{
		get
		{
			return _reportFileName;
		}
		set
		{
			_reportFileName = value;
			OnPropertyChanged("ReportFileName");
			// A null or empty name makes ReportNameIsValid false, which blocks starting a run.
			ReportNameIsValid = !string.IsNullOrEmpty(_reportFileName);
		}
	}

	public ReportOutputType ReportOutputType
	{
		get
		{
			return _reportOutputType;
		}
		set
		{
			_reportOutputType = value;
			OnPropertyChanged("ReportOutputType");
		}
	}

	public string Status
	{
		get
		{
			return _status;
		}
		private set
		{
			_status = value;
			OnPropertyChanged("Status");
		}
	}

	public bool HtmlSelected
	{
		get
		{
			return _htmlSelected;
		}
		set
		{
			_htmlSelected = value;
			OnPropertyChanged("HtmlSelected");
			OnPropertyChanged("CanStartReportGeneration");
		}
	}

	public bool TxtSelected
	{
		get
		{
			return _txtSelected;
		}
		set
		{
			_txtSelected = value;
			OnPropertyChanged("TxtSelected");
			OnPropertyChanged("CanStartReportGeneration");
		}
	}

	public ReportGenerationViewModel(IDaliDevice daliDevice, IBranding branding)
	{
		// HTML is the format selected by default.
		HtmlSelected = true;
		OpenHtmlFileReport = new DelegateBasedCommand(delegate
		{
			System.Diagnostics.Process.Start(_pathToLastHtmlReport);
		});
		OpenTxtFileReport = new DelegateBasedCommand(delegate
		{
			System.Diagnostics.Process.Start(_pathToLastTxtReport);
		});
		OpenDirectoryWithReport = new DelegateBasedCommand(delegate
		{
			string text = null;
			// When both reports exist, the TXT report's folder is opened. Both are written to the
			// same folder.
			if (File.Exists(_pathToLastTxtReport))
			{
				text = Path.GetDirectoryName(_pathToLastTxtReport);
			}
			else if (File.Exists(_pathToLastHtmlReport))
			{
				text = Path.GetDirectoryName(_pathToLastHtmlReport);
			}
			if (text != null && Directory.Exists(text))
			{
				System.Diagnostics.Process.Start("explorer.exe", text);
			}
		});
		ReportOutputType = ReportOutputType.Html;
		DateTime now = DateTime.Now;
		// The default name follows the pattern DaliReport_year_month_day_hour_minute_second, with
		// every field after the year zero-padded to two digits.
		ReportFileName = $"DaliReport_{now.Year}_{now.Month:00}_{now.Day:00}_{now.Hour:00}_{now.Minute:00}_{now.Second:00}";
		ILocalizedStringProvider lsp = new LocalizedStringProvider();
		GenerateReport = new DelegateBasedCommand(delegate
		{
			// The task is started explicitly on the thread pool, so every property set inside it,
			// including Status, runs off the UI thread.
			Task task = new Task(delegate
			{
				ReportGenerationIsInProgress = true;
				OpenTxtReportVisibility = Visibility.Hidden;
				OpenHtmlReportVisibility = Visibility.Hidden;
				// Removing "../" and then CleanFileName leave a bare file name. For example,
				// "../rep:1" becomes "rep:1" and then "rep1", because ':' is an invalid file-name
				// character on Windows.
				string text = ReportFileName.Replace("../", "").Replace("../", "");
				text = CleanFileName(text);
				if (TxtSelected)
				{
					_pathToLastTxtReport = GenerateReportLogic(new TxtReportGenerator(text), daliDevice, lsp);
					OpenTxtReportVisibility = Visibility.Visible;
				}
				if (HtmlSelected)
				{
					_pathToLastHtmlReport = GenerateReportLogic(new HtmlReportGenerator(text, branding.CurrentBranding == BrandingMode.B2B), daliDevice, lsp);
					OpenHtmlReportVisibility = Visibility.Visible;
				}
				// Waits a fixed two seconds after the reports are written before restarting the
				// device's cyclic refresh of general data.
				Thread.Sleep(2000);
				daliDevice.ScheduleCyclicRefreshOfGeneralData();
				// Clearing the progress flag already sets ReportIsReady through its setter, and
				// the next line sets it again.
				ReportGenerationIsInProgress = false;
				ReportIsReady = true;
			});
			task.Start();
		});
		CancelReportGeneration = new DelegateBasedCommand(delegate
		{
			// Clearing the flag sets ReportIsReady to true through the setter, so the last line of
			// this handler resets it to false after the generators are told to cancel.
			ReportGenerationIsInProgress = false;
			foreach (IReportGenerator activeReportGenerator in _activeReportGenerators)
			{
				activeReportGenerator.Cancel();
			}
			ReportIsReady = false;
		});
	}

	private string GenerateReportLogic(IReportGenerator reportGenerator, IReportableDaliDevice daliDevice, ILocalizedStringProvider lsp)
	{
		Status = LocalizableStrings.Messages["CollectingData"].ToString();
		// The generator is registered before data collection begins, so Cancel can reach it while
		// MakeSureAllDataIsAvailable is running.
		_activeReportGenerators.Add(reportGenerator);
		CurrentReportGenerator = reportGenerator;
		reportGenerator.MakeSureAllDataIsAvailable(daliDevice);
		Status = LocalizableStrings.Messages["RenderingReport"].ToString();
		// Reports are written under a "reports" subfolder of the directory holding the executing
		// assembly. The generator returns the final file path.
		string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
		string reportFilePath = Path.Combine(directoryName, "reports");
		return reportGenerator.GenerateReport(daliDevice, lsp, reportFilePath);
	}

	private string CleanFileName(string input)
	{
		// Splits on every invalid file-name character and joins the pieces, which drops those
		// characters. GetFileName then keeps only the last path component.
		return Path.GetFileName(string.Concat(input.Split(Path.GetInvalidFileNameChars())));
	}
}
