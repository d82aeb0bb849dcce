/*
 * Pairs a tab header with the channel view model shown under it and forwards OnLeave and Dispose
 * to that content, skipping both when Content is null.
 */
using lanleLor.Base.Logger;
using lanleLor.Utils;
using System;

namespace Extension.DALI.ViewModels
{
    public class OutputContainerItem : IDisposable
    {
        // PROPERTIES
        public string Header { get; }

        public DaliChannelViewModelBase Content { get; }

        // CTORS 
        public OutputContainerItem(string header, DaliChannelViewModelBase content)
        {
            Header = header;
            Content = content;
        }

        // METHODS
        public virtual void OnLeave()
        {
            Content?.OnLeave();
        }

        public void Dispose()
        {
            Content?.Dispose();
        }
    }
}
