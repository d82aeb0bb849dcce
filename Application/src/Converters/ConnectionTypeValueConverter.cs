/*
 * Turns connection types into display names for WPF bindings, either a single value or a whole
 * list, and turns a selected name back into its connection type. Both directions use one fixed
 * table of three entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using lanleLor.Base;

namespace lanleLor.Application.Converters
{
    public class ConnectionTypeValueConverter : IValueConverter
    {
        /// <summary>
        /// Names must stay unique, because ConvertBack picks the first entry whose name matches.
        /// </summary>
        private readonly Dictionary<ConnectionType, string> _connectionTypeToNameMapping = new()
                                                                        {
                                                                            { ConnectionType.USB, "USB" },
                                                                            { ConnectionType.KnxnetIpTunneling, "KNXnet/IP Tunneling"},
                                                                            {ConnectionType.KnxnetIpRouting, "KNXnet/IP Routing"}
                                                                        };
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A single value maps to one string and any sequence maps to a string array. Anything
            // else, null included, gives null.
            if (value is ConnectionType)
                return Convert((ConnectionType)value);

            var connectionTypes = value as IEnumerable<ConnectionType>;
            if (connectionTypes != null)
                return Convert(connectionTypes);

            return null;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string)
            {
                // First throws InvalidOperationException when no entry carries this name.
                return _connectionTypeToNameMapping
                    .First(kp => kp.Value == value.ToString()).Key;
            }

            return null;
        }

        private string Convert(ConnectionType connectionType)
        {
            // The indexer throws KeyNotFoundException for a connection type that isn't in the
            // table.
            return _connectionTypeToNameMapping[connectionType];
        }

        private IEnumerable<string> Convert(IEnumerable<ConnectionType> connectionTypes)
        {
            // ToArray runs the mapping at once, so an unmapped type fails here rather than later
            // when the UI enumerates the list.
            return connectionTypes.Select(Convert).ToArray();
        }
    }
}
