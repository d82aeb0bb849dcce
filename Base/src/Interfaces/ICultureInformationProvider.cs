/*
 * The culture the program currently runs in.
 */
using System.Globalization;

namespace lanleLor.Base.Interfaces
{
    public interface ICultureInformationProvider
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
