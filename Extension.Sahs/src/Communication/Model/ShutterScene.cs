/*
 * Holds one scene slot of a shutter channel as Shutter builds it: its one-based index plus the
 * use, assign and delay values, fixed at construction.
 */
namespace Extension.Elvotix.Communication.Model
{
    public class ShutterScene
    {
        public int SceneIndex { get; }


        public byte UseScene { get; }
        public byte Scene1Bit { get; }
        public byte AssignScene { get; }
        public ushort SceneDelay { get; }
        public byte ScenePosition { get; }
        public byte SceneSlat { get; }

        /// <summary>
        /// Shutter passes sceneIndex values from 1 to 16.
        /// </summary>
        public ShutterScene(int sceneIndex, byte useScene, byte assignScene, ushort sceneDelay)
        {
            SceneIndex = sceneIndex;
            UseScene = useScene;
            AssignScene = assignScene;
            SceneDelay = sceneDelay;
        }
    }
}
