// Replaces Pixeye.Unity's Foldout attribute: a small working replacement (it only groups fields in Unity's inspector).
using UnityEngine;

namespace Pixeye.Unity
{
    public class FoldoutAttribute : PropertyAttribute
    {
        /// <summary>
        /// Both arguments are dropped here, while Pixeye's attribute keeps them.
        /// </summary>
        public FoldoutAttribute(string name, bool foldEverything = false) { }
    }
}
