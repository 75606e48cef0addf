// Stands in for UnityEngine.Rendering and UnityEngine.Tilemaps, which src/ only imports (using): one type of each
// namespace so that the imports resolve; src/ uses none of their members.
namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
    }
}

namespace UnityEngine.Tilemaps
{
    public class Tilemap : Component
    {
    }
}
