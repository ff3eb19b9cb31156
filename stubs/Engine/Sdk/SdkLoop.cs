// Stand-in glue for the SDKs' own update loop (DOTween's updater) and state: Simulation.Frame() calls Frame(dt), Simulation.Reset() calls Reset().
namespace UnityEngine
{
    internal static class SdkLoop
    {
        internal static void Frame(float deltaTime) => DG.Tweening.DOTween.Step(deltaTime);
        internal static void Reset()
        {
            DG.Tweening.DOTween.Clear();
            Repro.Reset();
        }
    }
}
