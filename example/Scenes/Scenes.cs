// The scenes and Resources prefabs of the game, registered with the engine stand-in (Unity reads them from its files).
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
    }
}
