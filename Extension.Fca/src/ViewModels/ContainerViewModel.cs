/*
 * Holds child view models in an observable collection so that bound views see each addition. Add
 * plus IEnumerable also lets callers fill and iterate it with collection-initializer and foreach
 * syntax.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using lanleLor.Base.ViewModels;

namespace lanleLor.Fca.ViewModels;

public abstract class ContainerViewModel<T> : ViewModelBase, IEnumerable<T> where T : ViewModelBase
{
    /// <summary>
    /// The private setter is only used in the constructor, so the collection instance stays the
    /// same and bindings to it stay attached.
    /// </summary>
    public ObservableCollection<T> InternalViewModels { get; private set; }

    protected ContainerViewModel()
    {
        InternalViewModels = new ObservableCollection<T>();
    }

    public void Add(T item)
    {
        InternalViewModels.Add(item);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return InternalViewModels.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return InternalViewModels.GetEnumerator();
    }
}
