/*
 * Turns position and scene buttons for one channel into scheduled device operations and tracks
 * which of them are usable. Positions are sent in pairs: the object index picks pair 1/2 or 3/4,
 * and a status byte picks the member within the pair. Scene commands use the scene chosen in
 * SelectedScene, and scene buttons are enabled only when the channel reports scenes enabled and a
 * scene above zero is selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Lanvaza.Communication;
using lanleLor.Lanvaza.Interfaces;
using lanleLor.Lanvaza.Model;

namespace lanleLor.Lanvaza.ExtensionViewModels;

public class PositionsViewModel: ViewModelBase
{
    private ChannelStatus _channelStatus;
    private byte _selectedScene;
    private bool _selectedSceneIsValid;

    public ICommand CallPosition { get; }

    public ICommand SetPosition { get; }

    public ICommand CallScene { get; }

    public ICommand StoreScene { get; }

    public IEnumerable<byte> AvailableScenes { get; }

    public byte SelectedScene
    {
        get => _selectedScene;
        set
        {
            _selectedScene = value;
            // Zero counts as no selection; any value from 1 up makes the scene commands usable.
            SelectedSceneIsValid = value > 0;
        }
    }

    private bool SelectedSceneIsValid
    {
        get => _selectedSceneIsValid;
        set
        {
            _selectedSceneIsValid = value;
            OnPropertyChanged(nameof(ScenesEnabled));
        }
    }

    /// <summary>
    /// Starts Hidden from the field initializer and follows ChannelStatus.ScenesEnabled afterwards.
    /// </summary>
    public Visibility ScenesVisibility
    {
        get => _scenesVisibility;
        private set
        {
            _scenesVisibility = value;
            OnPropertyChanged(nameof(ScenesVisibility));
        }
    }

    public ChannelStatus ChannelStatus
    {
        get => _channelStatus;
        set
        {
            _channelStatus = value;
            // Visibility follows the channel flag alone, while ScenesEnabled also needs a valid
            // selection.
            ScenesVisibility = value.ScenesEnabled ? Visibility.Visible : Visibility.Hidden;
            OnPropertyChanged(nameof(PositionsEnabled));
            OnPropertyChanged(nameof(ScenesEnabled));
        }
    }

    public bool PositionsEnabled => ChannelStatus.PositionsEnabled;

    /// <summary>
    /// Both operands are bool, so &amp; gives the same result as &amp;&amp; here.
    /// </summary>
    public bool ScenesEnabled => ChannelStatus.ScenesEnabled & SelectedSceneIsValid;

    private Visibility _scenesVisibility = Visibility.Hidden;

    internal PositionsViewModel(byte channel, ICommunicationController communicationController, IOperationCreator operationCreator, ScenesConfiguration scenesConfiguration)
    {
        // Assigned once from the configuration's EnabledScenes.
        AvailableScenes = scenesConfiguration.EnabledScenes;
        ChannelStatus = new ChannelStatus(channel);

        CallPosition = new DelegateBasedCommand<Model.Position>(p =>
        {
            communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, GetCallPositionStatusByte(p),
                LanvazaOperation.Operation1, GetCallPositionObjectIndex(p)), Priority.OperationCalledByUser,
                ExecutionMode.SingleExecutionFirst);
        });
            
        SetPosition = new DelegateBasedCommand<Model.Position>(p =>
        {
            // Uses the same status byte as CallPosition; only the object index differs, selecting
            // the set variant rather than the call variant.
            communicationController.Schedule(operationCreator.CreateChannelSpecificOperation(channel, GetCallPositionStatusByte(p),
                LanvazaOperation.Operation1, GetSetPositionObjectIndex(p)), Priority.OperationCalledByUser,
                ExecutionMode.SingleExecutionFirst);
        });

        CallScene = new DelegateBasedCommand(() =>
        {
            IOperation operation = operationCreator.CreateRecallOrSetSceneOperation(channel, SelectedScene, false);
            communicationController.Schedule(operation, Priority.OperationCalledByUser, ExecutionMode.SingleExecutionFirst);
        });

        StoreScene = new DelegateBasedCommand(() =>
        {
            // The third argument is true here for storing, while CallScene passes false with the
            // same scene.
            IOperation operation = operationCreator.CreateRecallOrSetSceneOperation(channel, SelectedScene, true);
            communicationController.Schedule(operation, Priority.OperationCalledByUser, ExecutionMode.SingleExecutionFirst);
        });
    }

    private byte GetCallPositionStatusByte(Model.Position position)
    {
        // Positions 1 and 3 give 0x00, positions 2 and 4 give 0x01; for example Position3 sends
        // 0x00 together with CallPosition3Or4.
        return (position == Model.Position.Position1 || position == Model.Position.Position3) ? (byte)0x00 : (byte)0x01;
    }

    private ObjectIndex GetCallPositionObjectIndex(Model.Position position)
    {
        return (position == Model.Position.Position1 || position == Model.Position.Position2)
            ? ObjectIndex.CallPosition1Or2
            : ObjectIndex.CallPosition3Or4;
    }

    private ObjectIndex GetSetPositionObjectIndex(Model.Position position)
    {
        return (position == Model.Position.Position1 || position == Model.Position.Position2)
            ? ObjectIndex.SetPosition1Or2
            : ObjectIndex.SetPosition3Or4;
    }
}
