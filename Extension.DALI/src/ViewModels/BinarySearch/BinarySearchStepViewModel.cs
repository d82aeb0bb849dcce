/*
 * Models one round of an interactive binary search over device indices: each instance holds one
 * step's index range, shown as text, and collects the user's yes/no answer. Activate fills in the
 * range and, after a two-second delay, reveals the decision buttons. Pressing Yes or No records
 * the answer, hides the buttons again and passes the answer to the executor, which drives the next
 * step.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Localization;
using Extension.DALI.Model;

namespace Extension.DALI.ViewModels.BinarySearch
{
	public class BinarySearchStepViewModel : ViewModelBase
	{
		private int _lowerSelectionIndex;
		private int _upperSelectionIndex;

		private bool _isLampOn;
		private string _selectedRange;
		private string _result;

		public int StepIndex { get; }
		/// <summary>
		/// StepIndex is zero-based and StepNumber adds one for display, so index 0 is shown as step
		/// 1.
		/// </summary>
		public int StepNumber { get; }

		public ICommand Yes { get; }
		public ICommand No { get; }

		private Visibility _decisionButonsVisiblity = Visibility.Hidden;

		public int LowerSelectionIndex
		{
			get
			{
				return _lowerSelectionIndex;
			}
			internal set
			{
				// Each bound setter rebuilds SelectedRange from both bounds. In Activate the lower
				// bound is set first, so it is briefly paired with the old upper bound until the
				// upper setter runs; for example, Activate(0, 63) ends with "0..63".
				_lowerSelectionIndex = value; OnPropertyChanged();
				SelectedRange = $"{LowerSelectionIndex}..{UpperSelectionIndex}";
			}
		}

		public int UpperSelectionIndex
		{
			get
			{
				return _upperSelectionIndex;
			}
			internal set
			{
				_upperSelectionIndex = value; OnPropertyChanged();
				SelectedRange = $"{LowerSelectionIndex}..{UpperSelectionIndex}";
			}
		}

		public Visibility DecisionButtonsVisibility
		{
			get
			{
				return _decisionButonsVisiblity;
			}

			private set
			{
				_decisionButonsVisiblity = value;
				OnPropertyChanged();
			}
		}

		public string SelectedRange
		{
			get
			{
				return _selectedRange;
			}

			private set
			{
				_selectedRange = value;
				OnPropertyChanged();
			}
		}

		public bool IsLampOn
		{
			get
			{
				return _isLampOn;
			}

			private set
			{
				_isLampOn = value;
				OnPropertyChanged();
				// Result mirrors the lamp state as the localized "Yes" or "No" text, so setting
				// IsLampOn also updates the displayed answer.
				Result = value ? LocalizableStrings.Instance["Yes"] : LocalizableStrings.Instance["No"];
			}
		}

		public string Result
		{
			get
			{
				return _result;
			}

			private set
			{
				_result = value;
				OnPropertyChanged();
			}
		}

		public BinarySearchStepViewModel(int stepIndex, IBinarySearchExecutor executor)
		{
			StepIndex = stepIndex;
			StepNumber = stepIndex + 1;

			Yes = new DelegateBasedCommand(() =>
			{
				IsLampOn = true;
				// The buttons are hidden before the executor is called, so the answered step no
				// longer offers a choice.
				DecisionButtonsVisibility = Visibility.Hidden;
				executor.ExecuteNextBinarySearchStep(true);
			});

			No = new DelegateBasedCommand(() =>
			{
				IsLampOn = false;
				DecisionButtonsVisibility = Visibility.Hidden;
				executor.ExecuteNextBinarySearchStep(false);
			});
		}

		public void Activate(int startIndex, int endIndex)
		{
			LowerSelectionIndex = startIndex;
			UpperSelectionIndex = endIndex;

			Task.Run(async () => { await Task.Delay(2000); DecisionButtonsVisibility = Visibility.Visible; });
		}
	}
}
