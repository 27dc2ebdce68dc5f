// The "Menu" scene, built in code as Unity would load it from the scene file.
namespace Example
{
    public static class MenuScene
    {
        public static void Build(Options options)
        {
        }
    }
}
