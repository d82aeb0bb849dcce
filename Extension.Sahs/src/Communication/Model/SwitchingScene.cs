/*
 * Immutable record of one scene slot of a switching channel, filled by Switching with a one-based
 * index, assigned scene number, delay and position taken from that channel's decoded parameters.
 */
namespace Extension.Elvotix.Communication.Model
{
    public class SwitchingScene
    {
        public int SceneIndex { get; }
        public byte UseScene { get; }
        public byte Scene1Bit { get; }
        public byte AssignScene { get; }
        public ushort SceneDelay { get; }
        public byte ScenePosition { get; }

        public SwitchingScene(int sceneIndex, byte assignScene, ushort sceneDelay, byte scenePosition)
        {
            SceneIndex = sceneIndex;
            AssignScene = assignScene;
            SceneDelay = sceneDelay;
            ScenePosition = scenePosition;
        }
    }
}
