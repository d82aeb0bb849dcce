/*
 * Plain is 0 and the default; Switching is 1 and Shading 2.
 */
namespace Extension.Elvotix.ViewModels.Overview
{
    public enum RowCategory
    {
        Plain,
        Switching,
        Shading
    }
}
