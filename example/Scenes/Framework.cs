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
            FrameworkBurst(Kit.Particles("Stars", star), false);
            FrameworkBurst(Kit.Particles("Glow", star), false);
            return star.gameObject;
        });
        // plays once when made, then GameIndicatior plays it again
        EngineHost.RegisterPrefab("EatParticle", () => FrameworkBurst(Kit.Particles("EatParticle", null), true).gameObject);
    }

    static ParticleSystem FrameworkBurst(ParticleSystem ps, bool playOnAwake)
    {
        var main = ps.main;
        main.loop = false;
        main.duration = 1;
        main.playOnAwake = playOnAwake;
        return ps;
    }
}
