/*
 * Keeps the help panel's page, visibility and width. Help sources that arrive through the
 * HelpChangeEvent are stored, and the page is announced to the view only while the panel is shown.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using lanleLor.Base.Events;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.ViewModels
{
    public class HelpViewModel : NotifyPropertyChanged
    {
        private const int DefaultHelpWidth = 250;
        private Uri _helpSource;
        private bool _showHelp;
        private GridLength _helpWidth;
        public Uri HelpSource
        {
            get { return _helpSource; }
            set
            {
                // The new source is stored later on the dispatcher, so a read straight after the
                // setter can still return the old value. While the panel is hidden the source is
                // stored without notification.
                DispatcherUtil.BeginInvoke(()=>
                {
                    _helpSource = value;
                    if (ShowHelp)
                        OnPropertyChanged(nameof(HelpSource));
                }, DispatcherPriority.Normal);
            }
        }

        public GridLength HelpWidth
        {
            get { return _helpWidth; }
            set
            {
                _helpWidth = value;
                OnPropertyChanged(nameof(HelpWidth));
            }
        }

        public bool ShowHelp
        {
            get { return _showHelp; }
            set
            {
                _showHelp = value;
                OnPropertyChanged(nameof(ShowHelp));
                // Announcing the source here lets the view load a page that changed while the
                // panel was hidden.
                OnPropertyChanged(nameof(HelpSource));
              
                // Shown gives a width of 250; hidden collapses the width to 0.
                HelpWidth = value ? new GridLength(DefaultHelpWidth) : new GridLength(0);
            }
        }

        public HelpViewModel(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<HelpChangeEvent>().Subscribe(helpSource =>
            {
                // Null sources are ignored, so the last page stays in place.
                if (helpSource != null)
                {
                    HelpSource = helpSource;
                }
            });

            HelpWidth = new GridLength(0);
            ShowHelp = false;
        }

    }
}
