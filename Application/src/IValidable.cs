/*
 * A view model whose validation a child asks to run again after an edit.
 */
namespace lanleLor.Application
{
    public interface IValidable
    {
        void RefreshValidation();
    }
}
