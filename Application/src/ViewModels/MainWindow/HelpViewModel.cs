/*
 * Holds the help panel's state for binding: the page address, whether help is shown, and the panel
 * width derived from that flag. Page addresses arrive through a Prism event, and the setter stores
 * them without a change notice while help is hidden. Turning help on raises HelpSource, so the
 * view then picks up the stored page.
 */
using lanleLor.Base.Events;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;
using System;
using System.Windows;
using System.Windows.Threading;

namespace lanleLor.Application.ViewModels.MainWindow
{
    /// <summary>
    /// 帮助页面的ViewModel
    /// </summary>
    public class HelpViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// 默认宽度为250
        /// </summary>
        private const int DefaultHelpWidth = 250;

        /// <summary>
        /// 帮助页面资源地址
        /// </summary>
        private Uri _helpSource;

        /// <summary>
        /// 是否显示帮助
        /// </summary>
        private bool _showHelp;

        /// <summary>
        /// 帮助页面占用宽度
        /// </summary>
        private GridLength _helpWidth;

        /// <summary>
        /// 帮助页面资源地址
        /// </summary>
        public Uri HelpSource
        {
            get
            {
                return _helpSource;
            }
            set
            {
                // The field is written only inside the delegate passed to
                // DispatcherUtil.BeginInvoke, not in the setter body itself.
                DispatcherUtil.BeginInvoke(() =>
                {
                    _helpSource = value;
                    // While help is hidden the new address is stored silently; ShowHelp raises
                    // HelpSource later when help is turned on.
                    if (ShowHelp)
                    {
                        OnPropertyChanged(() => HelpSource);
                    }
                }, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// 帮助页面占用宽度
        /// </summary>
        public GridLength HelpWidth
        {
            get
            {
                return _helpWidth;
            }

            set
            {
                _helpWidth = value;
                OnPropertyChanged(() => HelpWidth);
            }
        }

        /// <summary>
        /// 是否显示帮助
        /// </summary>
        public bool ShowHelp
        {
            get
            {
                return _showHelp;
            }
            set
            {
                _showHelp = value;
                OnPropertyChanged(() => ShowHelp);
                // Raised on every toggle so a page received while hidden is shown once help turns
                // on.
                OnPropertyChanged(() => HelpSource);
                // Going through the property raises its own notice: true gives 250 wide, false
                // gives 0.
                HelpWidth = value ? new GridLength(DefaultHelpWidth) : new GridLength(0);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventAggregator">事件容器</param>
        public HelpViewModel(IEventAggregator eventAggregator)
        {
            // 订阅帮助页面变更事件
            eventAggregator.GetEvent<HelpChangeEvent>().Subscribe((helpSource) =>
            {
                // Null addresses are ignored, so the last non-null page stays in place.
                if (helpSource != null)
                {
                    HelpSource = helpSource;
                }
            });
            HelpWidth = new GridLength(0);
            // Starts hidden, which also raises the ShowHelp and HelpSource notices and leaves the
            // width at 0.
            ShowHelp = false;
        }
    }
}
