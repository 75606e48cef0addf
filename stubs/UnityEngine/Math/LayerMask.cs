// Stands in for Unity's UnityEngine.LayerMask: a mask of layer bits (an int either way), and the table of layer names
// that NameToLayer and GetMask read. The table holds Unity's builtin names (Default, TransparentFX, Ignore Raycast,
// Water, UI) and the names the start sets with SetLayerName, as Unity's Tags and Layers settings would; a name that is
// not there is layer -1 and adds nothing to a mask.
namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] s_Names = new string[32];

        static LayerMask()
        {
            s_Names[0] = "Default";
            s_Names[1] = "TransparentFX";
            s_Names[2] = "Ignore Raycast";
            s_Names[4] = "Water";
            s_Names[5] = "UI";
        }

        public int value { get; set; }

        /// <summary>
        /// Unity's LayerMask has no such method. A layer outside 0 to 31 throws here.
        /// </summary>
        public static void SetLayerName(int layer, string layerName) => s_Names[layer] = layerName;

        public static int NameToLayer(string layerName) => layerName == null ? -1 : System.Array.IndexOf(s_Names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }
}
