/*
 * Stands for a service of the container that cannot be built yet when another service needs it
 * (the communication controller and the connection controller each take the other): every call
 * on the proxy goes to the service, resolved from the container at the first call.
 */
using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace lanleLor.Configuration
{
    public class LazyServiceProxy<T> : RealProxy where T : class
    {
        private readonly Lazy<T> _service;

        private LazyServiceProxy(Func<T> resolve) : base(typeof(T))
        {
            _service = new Lazy<T>(resolve);
        }

        public static T Create(Func<T> resolve)
        {
            return (T)new LazyServiceProxy<T>(resolve).GetTransparentProxy();
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            try
            {
                var result = call.MethodBase.Invoke(_service.Value, call.Args);
                return new ReturnMessage(result, call.Args, call.ArgCount, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException exception)
            {
                return new ReturnMessage(exception.InnerException, call);
            }
        }
    }
}
