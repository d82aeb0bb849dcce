/*
 * Shows the program log: the entries the shared Logger keeps in memory, then each new entry as it
 * is logged (from any thread), newest last and scrolled into view. The list keeps no more entries
 * than the Logger does.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using lanleLor.Base.Logger;

namespace lanleLor.Log
{
    public partial class LogViewer : UserControl
    {
        private readonly Logger _logger = Logger.GetLogger();

        public LogViewer()
        {
            Entries = new ObservableCollection<string>(_logger.Entries);
            InitializeComponent();

            Loaded += LogViewerLoaded;
            Unloaded += LogViewerUnloaded;
        }

        public ObservableCollection<string> Entries { get; }

        private void LogViewerLoaded(object sender, RoutedEventArgs e)
        {
            _logger.EntryLogged -= LoggerEntryLogged;
            _logger.EntryLogged += LoggerEntryLogged;
        }

        private void LogViewerUnloaded(object sender, RoutedEventArgs e)
        {
            _logger.EntryLogged -= LoggerEntryLogged;
        }

        private void LoggerEntryLogged(object sender, string entry)
        {
            Dispatcher.BeginInvoke(new Action(() => AddEntry(entry)), DispatcherPriority.Background);
        }

        private void AddEntry(string entry)
        {
            Entries.Add(entry);
            while (Entries.Count > _logger.MaxCapacity)
            {
                Entries.RemoveAt(0);
            }

            _entries.ScrollIntoView(entry);
        }
    }
}
