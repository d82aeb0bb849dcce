/*
 * Prism events: one carries a property name string, the other a delegate that maps a sequence of
 * DeviceInfoProperty to another sequence.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Events
{
    public delegate IEnumerable<DeviceInfoProperty> FilterListDelegate(IEnumerable<DeviceInfoProperty> source);

    public class ExecutingPropertyEvent : CompositePresentationEvent<string>
    {
    }

    public class FilterPropertiesWithPredicateEvent : CompositePresentationEvent<FilterListDelegate>
    {
    }
}
