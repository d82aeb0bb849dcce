/*
 * Base for DALI extensions bound to one device type TDev. The device is resolved from the
 * extension's lifetime scope, given the branded device name and asked for its post-connect
 * requests. On disconnect, the view model is cleared and the scope is disposed.
 */
using System;
using System.Collections.Generic;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using Autofac;
using Extension.DALI.Interfaces;

namespace Extension.DALI.Extension
{
    public abstract class DaliExtensionBase<TDev> : ExtensionBase where TDev : IDaliDevice
    {
        /// <summary>
        /// A static constructor runs once per closed generic type, so each TDev triggers this
        /// resource merge on first use.
        /// </summary>
        static DaliExtensionBase()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.DALI;component/Views/Resources.xaml");
        }

        protected DaliExtensionBase(IBranding branding, Version minimumApplicationVersion) : base(branding, minimumApplicationVersion)
        {
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The name is set on the resolved device before its requests are built, so they can
            // depend on it.
            IDaliDevice dev = LifetimeScope.Resolve<TDev>();
            dev.DeviceName = DeviceBrandingData.DeviceName;
            return dev.GetOperationRequestsToBeExecutedAfterConnecting();
        }

        public override void OnDisconnect()
        {
            base.OnDisconnect();

            ViewModel = null;

            // After disposal, the scope can no longer resolve TDev, so
            // GetOperationRequestsToBeExecutedAfterConnecting must not run again on this instance.
            LifetimeScope.Dispose();
        }

        public override string ToString()
        {
            return $"{DeviceInfo.DeviceType}";
        }
    }
}
