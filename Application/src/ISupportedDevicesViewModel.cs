/*
 * The supported-devices tab: the groups of product ranges the program supports.
 */
using System.Collections.Generic;
using lanleLor.Base;

namespace lanleLor.Application
{
    public interface ISupportedDevicesViewModel
    {
        List<SupportedDevices> SupportedDevices { get; }
    }
}
