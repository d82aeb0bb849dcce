/*
 * Base view model for one fan of one channel, holding the displayed speed, fault and limitation
 * state. Derived classes receive fan status through OnFanStatus and set the limitation properties,
 * which only they can write. Every setter raises a change notification for binding.
 */
using Extension.Hvac.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.ViewModels;

public abstract class FanControlViewModel : ViewModelBase
{
    private string _fanSpeed;
    private Status _fault;
    private Status _limitation;

    protected FanControlViewModel(byte channel, byte fanIndex)
    {
        Channel = channel;
        FanIndex = fanIndex;
    }

    public byte Channel { get; }
    public byte FanIndex { get; }

    /// <summary>
    /// Starts empty rather than null, unlike FanSpeed, which stays null until the first OnFanStatus
    /// call.
    /// </summary>
    private string _enabledLimitation = string.Empty;

    public string FanSpeed
    {
        get => _fanSpeed;
        protected set
        {
            _fanSpeed = value;
            OnPropertyChanged(nameof(FanSpeed));
        }
    }

    public Status Fault
    {
        get => _fault;
        protected set
        {
            _fault = value;
            OnPropertyChanged(nameof(Fault));
        }
    }

    public Status Limitation
    {
        get => _limitation;
        protected set
        {
            _limitation = value;
            OnPropertyChanged(nameof(Limitation));
        }
    }

    public string EnabledLimitation
    {
        get => _enabledLimitation;
        protected set
        {
            _enabledLimitation = value;
            OnPropertyChanged(nameof(EnabledLimitation));
        }
    }

    public virtual void OnFanStatus(FanStatus fanStatus)
    {
        // The raw speed byte 0..255 is scaled to a rounded percentage: 255 gives "100%", 128 gives
        // 100*128/255 = 50.2, shown as "50%". The 255D divisor forces floating-point division.
        FanSpeed = string.Format("{0:F0}%", 100 * fanStatus.Speed / 255D);
        // Any reported fault is shown as a warning, and its absence resets the display to safe.
        Fault = fanStatus.Fault ? Status.Warning : Status.Safe;
    }
}
