/*
 * Defines the four concrete fan-coil actuator variants as thin subclasses of FcaExtension. Each
 * one differs only in its device type number, its two display names and the embedded simulation
 * resource it loads. The shared base constructor runs first and fills DeviceInfo with channel
 * properties and product ranges, so each subclass constructor only overwrites the identity fields
 * afterwards.
 */
namespace lanleLor.Fca
{
  using lanleLor.Base.Interfaces;
  using lanleLor.Fca.Devices;

  public class Fca1112Extension : FcaExtension<Fca1112Device>
  {
    /// <summary>
    /// Written into DeviceInfo.DeviceType by the constructor, and each variant carries its own
    /// value (41119 to 41122 across the four classes).
    /// </summary>
    public const ushort DeviceType = 41119;

    public Fca1112Extension(IBranding branding)
      : base(branding)
    {
      this.DeviceInfo.DeviceType = DeviceType;
      this.DeviceBrandingData.DeviceName = "FCA/S 1.1.1.2";
      this.DeviceBrandingData.JaegerDeviceName = "6164/49";
      // Copied only after the branding name is assigned, so DeviceInfo and the branding report the
      // same name; reversing these two lines would copy whatever name was there before.
      this.DeviceInfo.DeviceName = this.DeviceBrandingData.DeviceName;
    }

    /// <summary>
    /// Sets up simulation; it relies on the constructor having already finished DeviceInfo.
    /// </summary>
    public override void OnCreate()
    {
      this.SimulatedDevice = this.LoadSimulatedDevice("lanleLor.Fca.Simulation.Fca1112.sim");
      // Initialize must follow the load because it works on the loaded instance, and it receives
      // the DeviceInfo completed by both constructors.
      this.SimulatedDevice.Initialize(this.DeviceInfo, this.Branding, this);
    }
  }

  public class Fca1122Extension : FcaExtension<Fca1122Device>
  {
    internal const ushort DeviceType = 41120;

    public Fca1122Extension(IBranding branding)
      : base(branding)
    {
      this.DeviceInfo.DeviceType = DeviceType;
      this.DeviceBrandingData.DeviceName = "FCA/S 1.1.2.2";
      this.DeviceBrandingData.JaegerDeviceName = "6164/43-101";
      this.DeviceInfo.DeviceName = this.DeviceBrandingData.DeviceName;
    }

    public override void OnCreate()
    {
      this.SimulatedDevice = this.LoadSimulatedDevice("lanleLor.Fca.Simulation.Fca1122.sim");
      this.SimulatedDevice.Initialize(this.DeviceInfo, this.Branding, this);
    }
  }

  public class Fca1212Extension : FcaExtension<Fca1212Device>
  {
    internal const ushort DeviceType = 41121;

    public Fca1212Extension(IBranding branding)
      : base(branding)
    {
      this.DeviceInfo.DeviceType = DeviceType;
      this.DeviceBrandingData.DeviceName = "FCA/S 1.2.1.2";
      this.DeviceBrandingData.JaegerDeviceName = "6164/48";
      this.DeviceInfo.DeviceName = this.DeviceBrandingData.DeviceName;
    }

    public override void OnCreate()
    {
      this.SimulatedDevice = this.LoadSimulatedDevice("lanleLor.Fca.Simulation.Fca1212.sim");
      this.SimulatedDevice.Initialize(this.DeviceInfo, this.Branding, this);
    }
  }

  public class Fca1222Extension : FcaExtension<Fca1222Device>
  {
    internal const ushort DeviceType = 41122;

    public Fca1222Extension(IBranding branding)
      : base(branding)
    {
      this.DeviceInfo.DeviceType = DeviceType;
      this.DeviceBrandingData.DeviceName = "FCA/S 1.2.2.2";
      this.DeviceBrandingData.JaegerDeviceName = "6164/47-101";
      this.DeviceInfo.DeviceName = this.DeviceBrandingData.DeviceName;
    }

    public override void OnCreate()
    {
      this.SimulatedDevice = this.LoadSimulatedDevice("lanleLor.Fca.Simulation.Fca1222.sim");
      this.SimulatedDevice.Initialize(this.DeviceInfo, this.Branding, this);
    }
  }
}
