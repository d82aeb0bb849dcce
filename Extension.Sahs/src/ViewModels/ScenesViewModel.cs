/*
 * Backs a view of the scenes on one channel, serving either switching scenes or shutter scenes
 * according to a flag set at construction. Every action branches on that flag and calls either the
 * switching service or the shutter service with the same channel index and the selected scene
 * number. Initialize reads the channel parameters to decide whether the scene panel is shown and,
 * for shutters, whether slats are adjusted. UpdateScenePositions fills the existing Scene entries
 * from raw bytes handed to a callback. Recall and store report a false service result through an
 * information message box, and SetReadWriteMode enables or disables both commands.
 */
namespace Extension.Elvotix.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using lanleLor.Base.ViewModels;
    using Communication.Model;
    using Communication.Services.Interfaces;
    using lanleLor.Base;
    using lanleLor.Base.Interfaces;
    using Localization;
    using Model;
    using Model.Shutter;
    using static Extension.Elvotix.Utils.BitUtils;

    /// <summary>
    /// Represents the scenes view model.
    /// </summary>
    public class ScenesViewModel : ViewModelBase
    {
        /// <summary>
        /// Channel passed to every service call; it cannot change after construction.
        /// </summary>
        private readonly ushort _channelIndex;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ISwitchingService _switchingService;
        private readonly IShutterService _shutterService;
        private int _sceneNumber;
        public bool _isSwitchingScenes;
        public bool _isWithoutSlatAdjustment;
        private Visibility _scenesVisible;
        public bool _isNotReadOnlyMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScenesViewModel" /> class.
        /// </summary>
        /// <param name="channelIndex">The channel index.</param>
        /// <param name="assignedValueLabel">The assigned value label.</param>
        /// <param name="parameterServices">The parameter services.</param>
        /// <param name="messageBoxService">The message box service.</param>
        /// <param name="isSwitchingScenes">if set to <c>true</c> then switching scenes instead layout scenes.</param>
        public ScenesViewModel(ushort channelIndex, string assignedValueLabel, ISahParameterServices parameterServices, IMessageBoxService messageBoxService, bool isSwitchingScenes)
        {
            // Set first because every later method branches on this flag to choose between the
            // switching and shutter services.
            this.IsSwitchingScenes = isSwitchingScenes;
            this._channelIndex = channelIndex;
            // Both services are fetched whatever the mode, so either branch can run later without
            // further setup.
            this._switchingService = parameterServices.GetService<ISwitchingService>();
            this._shutterService = parameterServices.GetService<IShutterService>();
            this.AssignedValueLabel = assignedValueLabel;
            this._messageBoxService = messageBoxService;

            // Starts empty; UpdateScenePositions writes into entries by index, so the collection
            // must already hold enough Scene items before that call.
            this.Scenes = new ObservableCollection<Scene>();
            // Default selection is scene 1; setting it through the property also raises a change
            // notification.
            this.SceneNumber = 1;

            // Both commands wrap private methods; whether they can run is switched later through
            // CanExecuteFlag in SetReadWriteMode.
            this.RecallSceneCommand = new DelegateBasedCommand(this.RecallScene);
            this.StoreSceneCommand = new DelegateBasedCommand(this.StoreScene);
        }

        /// <summary>
        /// Gets the recall scene command.
        /// </summary>
        public ICommand RecallSceneCommand { get; }

        /// <summary>
        /// Gets the store scene command.
        /// </summary>
        public ICommand StoreSceneCommand { get; }

        /// <summary>
        /// Gets or sets the scene number.
        /// </summary>
        public int SceneNumber
        {
            get => this._sceneNumber;
            set
            {
                this._sceneNumber = value;
                base.OnPropertyChanged(nameof(this.SceneNumber));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="T:System.Boolean" />.
        /// </summary>
        public bool IsSwitchingScenes
        {
            get => this._isSwitchingScenes;
            set
            {
                this._isSwitchingScenes = value;
                base.OnPropertyChanged(nameof(this.IsSwitchingScenes));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="T:System.Boolean" />.
        /// </summary>
        public bool IsWithoutSlatAdjustment
        {
            get => this._isWithoutSlatAdjustment;
            set
            {
                this._isWithoutSlatAdjustment = value;
                base.OnPropertyChanged(nameof(this.IsWithoutSlatAdjustment));
            }
        }

        /// <summary>
        /// Gets the visibility of the scenes.
        /// </summary>
        public Visibility ScenesVisible
        {
            get => this._scenesVisible;
            private set
            {
                this._scenesVisible = value;
                base.OnPropertyChanged(nameof(this.ScenesVisible));
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="bool" />.
        /// </summary>
        public bool IsNotReadOnlyMode
        {
            get => this._isNotReadOnlyMode;
            set
            {
                this._isNotReadOnlyMode = value;
                base.OnPropertyChanged(nameof(this.IsNotReadOnlyMode));
            }
        }

        /// <summary>
        /// Gets the scenes.
        /// </summary>
        public ObservableCollection<Scene> Scenes { get; }

        /// <summary>
        /// Gets the assigned value label.
        /// </summary>
        public string AssignedValueLabel { get; }

        /// <summary>
        /// Sets the read write mode.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        internal void SetReadWriteMode(bool isEnabled)
        {
            // IsEnabled from the base class is set first because the next two lines copy it into
            // the command flags, so the commands and the read-only binding follow the same value.
            IsEnabled = isEnabled;
            ((DelegateBasedCommand)this.RecallSceneCommand).CanExecuteFlag = this.IsEnabled;
            ((DelegateBasedCommand)this.StoreSceneCommand).CanExecuteFlag = this.IsEnabled;

            IsNotReadOnlyMode = isEnabled;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // In switching mode IsWithoutSlatAdjustment is left untouched and keeps whatever value
            // it already had.
            if (this.IsSwitchingScenes)
            {
                var data = this._switchingService.GetSwitchingChannelParameters(this._channelIndex);
                // The scene panel collapses when the scenes function is turned off for this
                // channel.
                this.ScenesVisible = data.IsFunctionScenesEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                var data = this._shutterService.GetShutterChannelParameters(this._channelIndex);
                this.ScenesVisible = data.IsFunctionScenesEnabled ? Visibility.Visible : Visibility.Collapsed;
                // True only for this exact operating mode; any other mode yields false.
                this.IsWithoutSlatAdjustment = data.OperatingMode == Model.Shutter.OperatingMode.BlindShutterWithoutSlatAdjustment;
            }
        }

        /// <summary>
        /// Updates the scene positions.
        /// </summary>
        public void UpdateScenePositions()
        {
            // Reads the backing field, which holds the same value as IsSwitchingScenes.
            if (this._isSwitchingScenes)
            {
                this._switchingService.GetScenesAssignedValue(this._channelIndex, data =>
                {
                    // Only the last two bytes of the reply are used: the last byte drives
                    // Scenes[0] to Scenes[7], the byte before it drives Scenes[8] to Scenes[15],
                    // one bit per scene. For example, if IsBitSet reports bits 0 and 2 of the last
                    // byte, Scenes[0] and Scenes[2] get the localized "On" text and Scenes[1] and
                    // Scenes[3] to Scenes[7] get "Off". The reply needs at least two bytes and
                    // Scenes at least 16 entries.
                    var firstByte = data.Last();
                    var secondByte = data[data.Count() - 2];

                    for (var i = 0; i < 8; i++)
                    {
                        this.Scenes[i].AssignedValue = IsBitSet(firstByte, i) ? LocalizableStrings.Messages["On"].ToString() :
                            LocalizableStrings.Messages["Off"].ToString();
                        this.Scenes[i + 8].AssignedValue = IsBitSet(secondByte, i) ? LocalizableStrings.Messages["On"].ToString() :
                            LocalizableStrings.Messages["Off"].ToString();
                    }
                });
            }
            else
            {
                this._shutterService.GetScenesPosition(this._channelIndex, data =>
                {
                    // The first four bytes are dropped; the rest are read as one height byte and
                    // one slat byte per scene.
                    data = data.Skip(4).ToArray();

                    // Integer division sets the count: a 12-byte reply leaves 8 bytes, giving 4
                    // pairs that fill Scenes[0] to Scenes[3]; with 9 bytes left the count is still
                    // 4 and the last byte is ignored.
                    for (var dataIndex = 0; dataIndex < data.Count() / 2; dataIndex++)
                    {
                        var scene = dataIndex * 2;
                        // The even-offset byte becomes the height; the next byte becomes the slat,
                        // which is always rendered with the with-slat-adjustment mode regardless
                        // of IsWithoutSlatAdjustment.
                        this.Scenes[dataIndex].PositionHeight = DataRenderers.RenderHeightPositionScaled(data[scene]);
                        this.Scenes[dataIndex].PositionSlat = DataRenderers.RenderSlatPositionScaled(OperatingMode.BlindShutterWithSlatAdjustment, data[scene + 1]);
                    }
                });
            }
        }

        /// <summary>
        /// Recalls the scene.
        /// </summary>
        private void RecallScene()
        {
            if (this.IsSwitchingScenes)
            {
                // The cast keeps only the low 8 bits, so only 0 to 255 pass unchanged; for
                // example, 257 is sent as 1. The service result decides whether a message appears.
                var isEnabled = this._switchingService.RecallScene(this._channelIndex, (byte)this.SceneNumber);
                this.ShowMessageBox(isEnabled);
            }
            else
            {
                var isEnabled = this._shutterService.RecallScene(this._channelIndex, (byte)this.SceneNumber);
                this.ShowMessageBox(isEnabled);
            }
        }

        /// <summary>
        /// Stores the scene.
        /// </summary>
        private void StoreScene()
        {
            if (this.IsSwitchingScenes)
            {
                // Mirrors RecallScene with the same branch, the same byte cast and the same
                // handling of the service result.
                var isEnabled = this._switchingService.StoreScene(this._channelIndex, (byte)this.SceneNumber);
                this.ShowMessageBox(isEnabled);
            }
            else
            {
                var isEnabled = this._shutterService.StoreScene(this._channelIndex, (byte)this.SceneNumber);
                this.ShowMessageBox(isEnabled);
            }
        }

        /// <summary>
        /// Shows the message box.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        private void ShowMessageBox(bool isEnabled)
        {
            // Only a false result shows the localized not-enabled information message, with an
            // empty caption; a true result shows nothing.
            if (!isEnabled)
                this._messageBoxService.ShowInformation(LocalizableStrings.Messages["NotEnabledInEts"].ToString(), string.Empty, true);
        }
    }
}
