// Stand-in for Unity UI Extensions' UIParticleSystem, which draws a particle system in the UI; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UIParticleSystem : MonoBehaviour { }
}
