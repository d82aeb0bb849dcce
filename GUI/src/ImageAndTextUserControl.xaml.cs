/*
 * Defines the indicator status values; Off is the enum's default.
 */
namespace lanleLor.GUI.Controls
{
    public enum Status {Off, Ok, Error, Warning, On, Confirmed}
}
