/*
 * Keeps one device's read and write values in expando objects, so fields can be added by name at
 * run time and read back through a dictionary view of the read side. Reset swaps in fresh objects
 * and seeds the read side with empty identity strings and a false programming flag. Handlers added
 * through ReadPropertyChanged are kept, and attached to each read object Reset swaps in.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using lanleLor.Base.Interfaces;

namespace lanleLor.Base
{
    public class CommonData : IData
    {
        private PropertyChangedEventHandler _readPropertyChanged;

        /// <summary>
        /// Forwards each subscription to the expando's own change notification, and
        /// EventHandlerCounter rises on add and falls on remove.
        /// </summary>
        public event PropertyChangedEventHandler ReadPropertyChanged
        {
            add
            {
                _readPropertyChanged += value;
                ((INotifyPropertyChanged)Read).PropertyChanged += value;
                EventHandlerCounter++;
            }
            remove
            {
                _readPropertyChanged -= value;
                ((INotifyPropertyChanged)Read).PropertyChanged -= value;
                EventHandlerCounter--;
            }
        }

        public dynamic Read { get; private set; }
        public dynamic Write { get; private set; }
        public IDictionary<string, object> ReadAsDictionary { get; private set; }
        public int EventHandlerCounter { get; private set; }

        public CommonData()
        {
            Reset();
        }

        public void Reset()
        {
            Read = new ExpandoObject();
            Write = new ExpandoObject();
            // A view of the same object rather than a copy, so members set through dynamic access
            // show up here as keys.
            ReadAsDictionary = Read as IDictionary<string, object>;
            ((dynamic) Read).Manufacturer = string.Empty;
            ((dynamic) Read).DeviceName = string.Empty;
            ((dynamic) Read).TypeDesignation = string.Empty;
            ((dynamic) Read).DeviceState = string.Empty;
            ((dynamic) Read).ApplicationVersion = string.Empty;
            ((dynamic) Read).ApplicationName = string.Empty;
            ((dynamic) Read).ProgrammingMode = false;
            ((INotifyPropertyChanged)Read).PropertyChanged += _readPropertyChanged;
        }
    }
}
