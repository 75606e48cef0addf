// Stands in for the Unity.Mathematics package, which src/ only imports (using): its entry class, so that the imports resolve.
namespace Unity.Mathematics
{
    public static partial class math
    {
    }
}
