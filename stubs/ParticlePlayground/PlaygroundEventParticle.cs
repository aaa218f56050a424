// Stand-in for the particle plug-in's event particle, which cannot be had here. The delegate
// OnPlaygroundParticle names it and no line calls a member of it, so it is empty.
namespace ParticlePlayground
{
    public class PlaygroundEventParticle
    {
    }
}
