/*
 * The product brandings the tool can run under. The program picks one at start (IBranding) and
 * extensions choose names, product lines and ranges by it. Both spellings of MELMENEX are used by
 * the callers.
 */
namespace lanleLor.Base.Interfaces
{
    public enum BrandingMode
    {
        DRAVEVIO,
        LanleLor,
        Jaeger,
        JaldeMex,
        MELMENEX,
        Melmenex,
        Zalriza,
        Melveto,
        Quasario,
        Brirotec,
        ComponentProject,
        Custom,
        ModelA,
        Ja,
        ExtensionDefault,
        OfflineMode,
        Com,
        VX,
        T64,
        AppType3,
        Braveno,
        Axios,
        B2B,
        Basic,
        IdClose,
        Complete,
        Community,
        Welnotia,
        BrandingNone,
        TouchStudio,
        ControlTool,
        KnxElec,
        Default,
        SBusTool,
        IpTool,
        Brand,
        OEM
    }
}
