/*
 * Prism event with the same filter-delegate payload as its base.
 */
namespace lanleLor.Base.Events
{
    public sealed class FilterPropertiesWithPredicateEventAndNotResettingCommunication : FilterPropertiesWithPredicateEvent
    {

    }
}
