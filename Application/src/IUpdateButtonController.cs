/*
 * Switches the main window's update button.
 */
namespace lanleLor.Application
{
    public interface IUpdateButtonController
    {
        void EnableUpdateButton();

        void DisableUpdateButton();
    }
}
