/*
 * How a registered panel behaves in the presenter.
 */
using System;

namespace lanleLor.Base.Interfaces
{
    [Flags]
    public enum PanelsOptions
    {
        None = 0,
        CantBeSkipped = 1,
        IsStartView = 2,
        Dialog = 4,
        DoesntReplaceTheActivePanel = 8
    }
}
