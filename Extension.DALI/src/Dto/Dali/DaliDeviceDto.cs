/*
 * A DALI gateway as the mobile companion program shows it: its name and the selected output.
 */
namespace Dto.Dali
{
    public class DaliDeviceDto
    {
        public string DeviceName { get; set; }

        public DaliOutputDto Output { get; set; }
    }
}
