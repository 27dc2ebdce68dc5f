// "Main Scene", the play scene, built in code as Unity would load it from the scene file.
namespace Example
{
    public static class MainScene
    {
        public static void Build(Options options)
        {
        }
    }
}
