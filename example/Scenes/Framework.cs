// The level framework's Resources prefabs: GameIndicatior's tap and lean hands, its star burst and its eat particle.
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterFramework()
    {
        EngineHost.RegisterPrefab("TapIndicator", () => Kit.Image("TapIndicator", null, 0, 0, 120, 120).gameObject);
        EngineHost.RegisterPrefab("LeanIndicator", () => Kit.Image("LeanIndicator", null, 0, 0, 120, 120).gameObject);
        EngineHost.RegisterPrefab("UGUIStar", () =>
        {
            var star = Kit.UI("UGUIStar", null);
            star.gameObject.AddComponent<Particle2DUGUI>();
            Kit.Burst("Stars", star, 1);
            Kit.Burst("Glow", star, 1);
            return star.gameObject;
        });
        // plays once when made, then GameIndicatior plays it again
        EngineHost.RegisterPrefab("EatParticle", () => Kit.Burst("EatParticle", null, 1, true).gameObject);
    }
}
