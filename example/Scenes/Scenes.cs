// The scenes and Resources prefabs of the game, registered with the engine stand-in (Unity reads them from its files).
public static partial class Scenes
{
    public static void RegisterAll()
    {
        RegisterPages();
        RegisterLevel1();
        RegisterLevel2();
        RegisterLevel3();
        RegisterPopups();
        RegisterFramework();
        RegisterDecorate();
    }

    static partial void RegisterPages();
    static partial void RegisterLevel1();
    static partial void RegisterLevel2();
    static partial void RegisterLevel3();
    static partial void RegisterPopups();
    static partial void RegisterFramework();
    static partial void RegisterDecorate();
}
