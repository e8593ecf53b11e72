/*
 * Carries the SceneType that MenuState turns into a scene name; reset sets SceneType.None.
 */
namespace game
{
    public class LoadSceneMessage : Message 
    {
        public SceneType scene;

        public LoadSceneMessage()
        {
        }

        public override void ResetToCleanState()
        {
            scene = SceneType.None;
        }
    }
}
