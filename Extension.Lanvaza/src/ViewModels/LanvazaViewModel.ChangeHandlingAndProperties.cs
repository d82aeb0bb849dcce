/*
 * Routes device data change notifications by property name to handlers, then keeps the read data
 * in step after scene or preset writes, and exposes bindable state and move commands. The sender
 * is passed on as dynamic, so each handler is bound at run time against whatever object raised the
 * change. After a write completes, the read data is used as a string-keyed dictionary, and its
 * scene number and numbered position entries are rewritten. Every settable property with a backing
 * field raises a change notification on each set, even when the value is unchanged.
 */
namespace lanleLor.Lanvaza.ViewModels
{
	#region usings

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Input;
	using Base;
	using Base.Interfaces;
	using Base.ViewModels;
	using lanleLor.Base.Logger;

	#endregion

	internal sealed partial class LanvazaViewModel : ViewModelBase
	{
		/// <summary>
		/// Any exception from a handler is logged with the property name and swallowed, so one
		/// failing update never reaches the notifying object. This includes run-time binding
		/// failures of the dynamic call. Property names not listed are ignored.
		/// </summary>
		private void LanvazaViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			dynamic dynamicSender = sender;
			try
			{
				switch (e.PropertyName)
				{
					case "PositionSlat" :
						ProcessPositionSlat(dynamicSender);
						break;

					case "SlatTurnTime" :
						ProcessSlatTurnTime(dynamicSender);
						break;

					case "SlatSteps" :
						ProcessSlatSteps(dynamicSender);
						break;

					case "PositionHeight" :
						ProcessPositionHeight(dynamicSender);
						break;

					case "MotorInMotion" :
						ProcessMotorInMotion(dynamicSender);
						break;

					// Any of these three flags re-runs the same combined handler.
					case "PresencesActive" :
					case "AutomaticEnabled" :
					case "HeatingCoolingEnabled" :
						ProcessPresencesActiveAutomaticEnabledHeatingCoolingEnabled(dynamicSender);
						break;

					case "Mode" :
						ProcessMode(dynamicSender);
						break;

					case "ScenesEnabled" :
						ProcessScenesEnabled(dynamicSender);
						break;

					case "LockObjectEnabled" :
						ProcessLockObjectEnabled(dynamicSender);
						break;

					case "TravelDetectionEnabled" :
						ProcessTravelDetectionEnabled(dynamicSender);
						break;

					case "ParameterAndObjectsPos1_4Enabled" :
						ProcessParameterAndObjectsPos1_4Enabled(dynamicSender);
						break;

					case "LimitedTravelRangeByObjectEnabled" :
						ProcessLimitedTravelRangeByObjectEnabled(dynamicSender);
						break;
				}
			}
			catch (Exception exception)
			{
				_logger.LogError(exception, "Error when updating {0} property", e.PropertyName);
			}
		}

		/// <summary>
		/// Needs the read data to be an IDictionary&lt;string, object&gt;; otherwise the cast
		/// throws. Names that are neither the scene call nor a preset call change nothing.
		/// </summary>
		private void ConnectionWrapperWriteOperationExecuted(string propertyName)
		{
			var dataInstances = (IDictionary<string, object>)_dataExtension.Data.Read;

			if (propertyName == CallScenePropertyName)
			{
				// Write must hold a boxed int. The shown scene number is one higher, so a written
				// 0 shows as 1.
				dataInstances[SceneNumberPropertyName] = (int)_dataExtension.Data.Write + 1;
				// The scene branch passes a fixed count of 4, whereas the preset branch uses
				// NumberOfInputChannels.
				LanvazaExtensionBase.SetValueOnAllProperties("Position", 4, 0, dataInstances);
			}
			else if (propertyName.StartsWith(CallPresetPositionPropertyName))
			{
				// Only the last character is parsed. A name ending in "3" gives 3 and marks
				// "Position3". A non-digit last character makes int.Parse throw.
				var positionNumber = int.Parse(propertyName.Substring(propertyName.Length - 1, 1));
				LanvazaExtensionBase.SetValueOnAllProperties("Position", NumberOfInputChannels, 0, dataInstances);
				// This runs after the reset, so only the called preset's entry holds 1.
				dataInstances["Position" + positionNumber] = 1;
				// The scene number becomes the string "-" rather than a number.
				dataInstances[SceneNumberPropertyName] = "-";
			}
		}

		public int DesiredPositionHeight
		{
			get { return _desiredPositionHeight; }
			set
			{
				_desiredPositionHeight = value;
				OnPropertyChanged(() => DesiredPositionHeight);
			}
		}

		public int DesiredPositionSlat
		{
			get { return _desiredPositionSlat; }
			set
			{
				_desiredPositionSlat = value;
				OnPropertyChanged(() => DesiredPositionSlat);
			}
		}

		/// <summary>
		/// A plain auto-property, so later changes raise no notification to bindings.
		/// </summary>
		public bool SupportsInvertedOutput { get; set; }
		public IConnectionController ConnectionWrapper { get { return _connectionController; } }
		public IData Data { get { return _dataExtension.Data; } }
		/// <summary>
		/// Positions are held as strings, unlike the int desired targets.
		/// </summary>
		public string PositionSlat
		{
			get { return _positionSlat; }
			set
			{
				_positionSlat = value;
				OnPropertyChanged(() => PositionSlat);
			}
		}

		public string PositionHeight
		{
			get { return _positionHeight; }
			set
			{
				_positionHeight = value;
				OnPropertyChanged(() => PositionHeight);
			}
		}

		public Visibility InvertedOutputVisiblity
		{
			get { return _invertedOutputVisibility; }
			set
			{
				_invertedOutputVisibility = value;
				OnPropertyChanged(() => InvertedOutputVisiblity);
			}
		}

		public ViewModelBase ScenesViewModel { get; set; }
		public Visibility VentilationFlapsControlsVisibility
		{
			get { return _ventilationFlapsControlsVisibility; }
			set
			{
				_ventilationFlapsControlsVisibility = value;
				OnPropertyChanged(() => VentilationFlapsControlsVisibility);
			}
		}

		public string TravelDetectionButtonText
		{
			get { return _travelDetectionButtonText; }
			set
			{
				_travelDetectionButtonText = value;
				OnPropertyChanged(() => TravelDetectionButtonText);
			}
		}

		public bool IsLimitedTravelRangeEnabled
		{
			get { return _isLimitedTravelRangeEnabled; }
			set
			{
				_isLimitedTravelRangeEnabled = value;
				OnPropertyChanged(() => IsLimitedTravelRangeEnabled);
			}
		}

		public bool IsBlockEnabled
		{
			get { return _isBlockEnabled; }
			set
			{
				_isBlockEnabled = value;
				OnPropertyChanged(() => IsBlockEnabled);
			}
		}

		public bool IsPositionsEnabled
		{
			get { return _isPositionsEnabled; }
			set
			{
				_isPositionsEnabled = value;
				OnPropertyChanged(() => IsPositionsEnabled);
			}
		}

		public bool IsScenesEnabled
		{
			get { return _isScenesEnabled; }
			set
			{
				_isScenesEnabled = value;
				OnPropertyChanged(() => IsScenesEnabled);
			}
		}

		/// <summary>
		/// Also used as the reset count when a preset position is called.
		/// </summary>
		public byte NumberOfInputChannels
		{
			get { return _numberOfInputChannels; }
			set
			{
				_numberOfInputChannels = value;
				OnPropertyChanged(() => NumberOfInputChannels);
			}
		}

		/// <summary>
		/// These are get-only, so they can be assigned only during construction.
		/// </summary>
		public ICommand MoveToHeightPosition { get; }
		public ICommand MoveToSlatPosition { get; }

		public ICommand MoveUp { get; }

		public ICommand Stop { get; }

		public ICommand MoveDown { get; }
	}
}
