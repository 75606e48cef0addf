// Replaces Pixeye.Unity's Foldout attribute: a small working replacement (it only groups fields in Unity's inspector).
using UnityEngine;

namespace Pixeye.Unity
{
    public class FoldoutAttribute : PropertyAttribute
    {
        public readonly string name;
        public readonly bool foldEverything;

        public FoldoutAttribute(string name, bool foldEverything = false)
        {
            this.foldEverything = foldEverything;
            this.name = name;
        }
    }
}
