/*
 * Backs a channel selector that holds the channel labels, a header and the selected index. It
 * reports selection changes both through property notification and through the
 * SelectedChannelChanged event.
 */
using System.Collections.Generic;
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;
using lanleLor.Utils;

namespace lanleLor.Base.ViewModels
{
  public class ChannelsListViewModel : ViewModelBase
  {
    private List<string> _deviceChannels;
    public delegate void SelectedChangedChannelChanges(object sender, int channelIndex);

    public event SelectedChangedChannelChanges SelectedChannelChanged;

    public ChannelsListViewModel()
    {
      IsEnabled = true;
      HeaderVisibility = Visibility.Visible;
    }

    public string ChannelsHeader { get; set; }
    /// <summary>
    /// The list shows the channels without their details (the light devices' navigation).
    /// </summary>
    public bool SimpleModeEnabled { get; set; }
    public int NumberOfChannels { get; set; }
    public virtual List<string> DeviceChannels { get { return _deviceChannels; } set
    {
      _deviceChannels = value;
      OnPropertyChanged("DeviceChannels");
    } }
    private Visibility _headerVisibility;

    public Visibility HeaderVisibility
    {
      get { return _headerVisibility; }
      set
      {
        _headerVisibility = value;
        OnPropertyChanged("HeaderVisibility");
      }
    }

    private int _selectedChannel;
    public virtual int SelectedChannel
    {
      get { return _selectedChannel; }
      set
      {
        if (_selectedChannel == value)
          return;
        // Values from 0 to NumberOfChannels inclusive are kept; anything else becomes 0. With four
        // channels, 4 stays 4 and 5 becomes 0. The equality check runs before this reset, so
        // setting -1 while 0 is selected still raises both notifications.
        if (value < 0 || value > NumberOfChannels)
          value = 0;
        _selectedChannel = value;
        OnPropertyChanged();
        // Subscribers to the event run after bindings have been told that SelectedChannel changed.
        OnSelectedChannelChanged();
      }
    }
    public IConnectionController ConnectionController { get; set; }

    protected void OnSelectedChannelChanged()
    {
      SelectedChannelChanged?.Invoke(this, _selectedChannel);
    }
  }
}
