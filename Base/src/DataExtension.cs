/*
 * Holds one IData per channel and exposes the entry for the channel that a connection controller
 * last reported as selected.
 */
using System;
using lanleLor.Base.Interfaces;

namespace lanleLor.Base
{
    public class DataExtension
    {
        /// <summary>
        /// Returns null when DataExt is unset.
        /// </summary>
        public IData this[int channel] => DataExt?[channel];
        public IData[] DataExt { get; set; }

        public void SubscribeTo(ref EventHandler _event)
        {
            // The sender must be an IConnectionController, because its SelectedChannel is read on
            // every raise.
            _event += (o, args) =>
            {
                _selectedChannel = ((IConnectionController)o).SelectedChannel;
            };            
        }

        private int _selectedChannel;
        public IData Data { get { return this[_selectedChannel]; } }
    }
}
