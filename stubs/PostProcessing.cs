// Stand-in for Unity's Post-Processing package (UnityEngine.Rendering.PostProcessing): a volume
// that keeps its weight. Nothing is rendered.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : Behaviour
    {
        public float weight = 1f;
    }
}
