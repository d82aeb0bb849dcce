/*
 * Chooses whether a scene is read or recalled.
 */
namespace lanleLor.Aax.Model
{
    public enum SceneAction
    {
        Read,
        Recall,
    }
}
