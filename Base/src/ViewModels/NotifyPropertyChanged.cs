/*
 * Raises property change notifications for bindings and extracts property names from lambda
 * expressions. Anything that is not a direct property access is rejected.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace lanleLor.Base.ViewModels
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached. The name is passed on unchecked, so a
        /// misspelled name notifies a property that does not exist.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyChanged = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyChanged));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(GetPropertyName(propertyExpression));
        }

        /// <summary>
        /// Accepts only bodies like () =&gt; Status, which yields "Status". A field access throws
        /// ArgumentException, and so does a method call.
        /// </summary>
        protected string GetPropertyName<T>(Expression<Func<T>> propertyExpression)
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
        /// Variant for lambdas like x =&gt; x.Name. A value-type property is boxed to object, which
        /// wraps the body in a conversion node, so it is not a MemberExpression and throws
        /// ArgumentException.
        /// </summary>
        public string GetPropertyName<T>(Expression<Func<T, object>> propertyExpression)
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
