// Level2's egg machine game, as the Level2 scene holds it.
using Level2;
using UnityEngine;

public static partial class Scenes
{
    // Builds the MachineGame under parent (inactive until SelectGame(1)).
    public static MachineGame BuildMachineGame(Transform parent)
    {
        var game = Kit.UI("MachineGame", parent, 0, 0, 1280, 720).gameObject.AddComponent<MachineGame>();
        game.gameObject.SetActive(false);
        return game;
    }
}
