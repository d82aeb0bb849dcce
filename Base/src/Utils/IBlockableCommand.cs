/*
 * A command whose CanExecute can be switched off from outside.
 */
namespace lanleLor.Utils
{
    public interface IBlockableCommand
    {
        bool CanExecuteFlag { get; set; }
    }
}
