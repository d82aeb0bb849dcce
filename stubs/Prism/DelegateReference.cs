// Stand-in for Prism 4 (Microsoft.Practices.Prism), which is not served: holds a delegate strongly or through a weak reference to its target.
using System;
using System.Reflection;

namespace Microsoft.Practices.Prism
{
    /* Keeps a delegate. Held weakly, the delegate's target may be collected; Target then returns null. */
    public class DelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
                throw new ArgumentNullException(nameof(@delegate));

            if (keepReferenceAlive || @delegate.Target == null)
            {
                _delegate = @delegate;
            }
            else
            {
                _weakTarget = new WeakReference(@delegate.Target);
                _method = @delegate.Method;
                _delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                    return _delegate;

                object target = _weakTarget.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }

        public bool Refers(Delegate @delegate)
        {
            if (@delegate == null)
                return false;
            if (_delegate != null)
                return _delegate.Equals(@delegate);

            object target = _weakTarget.Target;
            return target != null && ReferenceEquals(target, @delegate.Target) && _method.Equals(@delegate.Method);
        }
    }
}
