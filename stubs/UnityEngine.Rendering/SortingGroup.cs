// Stand-in for UnityEngine.Rendering (the engine is not available here): sorting groups keep their
// settings.

namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
