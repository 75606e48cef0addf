/*
 * String constants for tag names, which must match the tags defined in the project settings.
 */
using UnityEngine;

namespace Defination
{
    public class Tags
    {
        public const string Wall = "Wall";
        public const string Player = "Player";
        public const string Target = "Target";
        public const string Shield = "Shield";
        public const string BreakableGiz = "BreakableGiz";
    }
}
