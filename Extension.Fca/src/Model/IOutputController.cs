namespace lanleLor.Fca.Model
{
    /// <summary>
    /// Controller for FCA output channels.
    /// </summary>
    public interface IOutputController
    {
        /// <summary>
        ///  Locks output state.
        /// </summary>
        /// <param name="outputIndex">Zero based output index.</param>
        void LockOutput(byte outputIndex);

        /// <summary>
        /// Releases output state.
        /// </summary>
        /// <param name="outputIndex">Zero based output index.</param>
        void ReleaseOutput(byte outputIndex);

        /// <summary>
        /// Toggles the state of output.
        /// </summary>
        /// <param name="outputIndex">Zero based output index.</param>
        void ToggleContact(byte outputIndex);

        /// <summary>
        /// Opens the contact.
        /// </summary>
        void OpenContact(byte outputIndex);

        /// <summary>
        /// Closes the contact.
        /// </summary>
        void CloseContact(byte outputIndex);
    }
}
