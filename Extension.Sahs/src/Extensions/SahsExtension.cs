/*
 * Defines one extension class per device type. Each binds a device class as its generic argument,
 * hands that class's DeviceTypeConst to the base constructor and returns a fixed product line
 * string from GetBaseProductLine. The constants read here are the ones declared with new on each
 * device class, not the inherited ones.
 */
#region

using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Devices;

#region

using lanleLor.Base.Interfaces;
using lanleLor.Base.Models;
using lanleLor.Base.Models.Devices;
using lanleLor.Base.Util;
using lanleLor.Base.ViewModels.Devices;
using Extension.Elvotix.Description.Utils;
using Extension.Elvotix.ViewModels;
using Microsoft.Practices.Prism.ViewModel;
using Utils.Constants;
using Extension.Elvotix.Interfaces;

#endregion

#endregion

namespace Extension.Elvotix.Extensions {
    public class Sahs161671Extension : SahsExtensionBase<Sahs161671> {
        /// <summary>
        /// Sahs161671.DeviceTypeConst resolves to the hiding constant 0xA0D0, the same value that
        /// device passes to its own base constructor.
        /// </summary>
        public Sahs161671Extension(IBranding branding) : base(branding, Sahs161671.DeviceTypeConst) { }

        /// <summary>
        /// The returned product line is a fixed literal; each subclass supplies its own through
        /// this override.
        /// </summary>
        protected override string GetBaseProductLine() {
            return "SAH/S16.16.7.1";
        }
    }


    /// <summary>
    /// Same shape as the class above, bound to Sahs241671 and its constant 0xA0D1.
    /// </summary>
    public class Sahs241671Extension : SahsExtensionBase<Sahs241671> {
        public Sahs241671Extension(IBranding branding) : base(branding, Sahs241671.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S24.16.7.1";
        }
    }


    /// <summary>
    /// The constructor and override follow the same pattern as the classes above; only the device
    /// type and the product line differ.
    /// </summary>
    public class Sahs241071Extension : SahsExtensionBase<Sahs241071> {
        public Sahs241071Extension(IBranding branding) : base(branding, Sahs241071.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S24.10.7.1";
        }
    }

    public class Sahs16671Extension : SahsExtensionBase<Sahs16671> {
        public Sahs16671Extension(IBranding branding) : base(branding, Sahs16671.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S16.6.7.1";
        }
    }


    public class Sahs24671Extension : SahsExtensionBase<Sahs24671> {
        public Sahs24671Extension(IBranding branding) : base(branding, Sahs24671.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S24.6.7.1";
        }
    }


    public class Sahs161071Extension : SahsExtensionBase<Sahs161071> {
        public Sahs161071Extension(IBranding branding) : base(branding, Sahs161071.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S16.10.7.1";
        }
    }

    public class Sahs81671Extension : SahsExtensionBase<Sahs81671> {
        public Sahs81671Extension(IBranding branding) : base(branding, Sahs81671.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S8.16.7.1";
        }
    }


    public class Sahs81071Extension : SahsExtensionBase<Sahs81071> {
        public Sahs81071Extension(IBranding branding) : base(branding, Sahs81071.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S8.10.7.1";
        }
    }

    public class Sahs8671Extension : SahsExtensionBase<Sahs8671> {
        public Sahs8671Extension(IBranding branding) : base(branding, Sahs8671.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAH/S8.6.7.1";
        }
    }

    #region SAS

    /// <summary>
    /// Declared abstract, so it cannot be created directly; only a subclass of it can supply an
    /// instance.
    /// </summary>
    public abstract class Sas21652Extension : SasExtensionBase<Sas21652> {
        /// <summary>
        /// Passes 41161, the constant declared on Sas21652, to SasExtensionBase.
        /// </summary>
        public Sas21652Extension(IBranding branding) : base(branding, Sas21652.DeviceTypeConst) { }

        protected override string GetBaseProductLine() {
            return "SAS/S2.16.5.2";
        }
    }


    #endregion
}
