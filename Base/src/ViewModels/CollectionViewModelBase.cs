/*
 * Provides a List of view models that can also raise PropertyChanged for its own properties.
 * Adding or removing items raises nothing, since only INotifyPropertyChanged is implemented.
 * Unload is forwarded to every item.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.ComponentModel;
using lanleLor.Base.Interfaces;

namespace lanleLor.Base.ViewModels
{
  public class CollectionViewModelBase<T> : List<T> , INotifyPropertyChanged where T : ViewModelBase
  {
    public virtual void Unload()
    {
      ForEach(i => i.Unload());
    }
    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    protected void OnPropertyChanged<TS>(Expression<Func<TS>> propertyExpression)
    {
      OnPropertyChanged(GetPropertyName(propertyExpression));
    }

    protected void OnPropertyChanged(string propertyChanged)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyChanged));
    }

    /// <summary>
    /// Accepts only a lambda whose body reads a property; for example, () =&gt; Count returns
    /// "Count". A field access or a method call throws ArgumentException, and a null expression
    /// throws ArgumentNullException.
    /// </summary>
    protected string GetPropertyName<TS>(Expression<Func<TS>> propertyExpression)
    {
      if (propertyExpression == null)
      {
        throw new ArgumentNullException();
      }

      var memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null)
      {
        throw new ArgumentException();
      }

      var property = memberExpression.Member as PropertyInfo;
      if (property == null)
      {
        throw new ArgumentException();
      }

      return memberExpression.Member.Name;
    }

    /// <summary>
    /// The lambda's result is typed object, so a value-type property such as x =&gt; x.Count is
    /// wrapped in a conversion node rather than a MemberExpression and throws ArgumentException.
    /// Reference-type properties such as x =&gt; x.Name work.
    /// </summary>
    public string GetPropertyName<TS>(Expression<Func<TS, object>> propertyExpression)
    {
      if (propertyExpression == null)
      {
        throw new ArgumentNullException();
      }

      var memberExpression = propertyExpression.Body as MemberExpression;
      if (memberExpression == null)
      {
        throw new ArgumentException();
      }

      var property = memberExpression.Member as PropertyInfo;
      if (property == null)
      {
        throw new ArgumentException();
      }

      return memberExpression.Member.Name;
    }
  }
}
