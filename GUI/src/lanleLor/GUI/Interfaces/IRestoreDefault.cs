/*
 * Contract for objects that reset themselves through one parameterless call.
 */
namespace lanleLor.GUI.Interfaces {
    public interface IRestoreDefault {
        void RestoreDefault();
    }
}
