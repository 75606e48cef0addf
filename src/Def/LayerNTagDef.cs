/*
 * Keeps layer names, layer indices and tag names as constants, so code refers to them by name
 * instead of by inline strings or numbers. The strings must match the names in the project's layer
 * and tag settings, and the integers must match the slots those layers occupy. Nothing here checks
 * either.
 */
namespace Defination
{
    public class LayerNTagDef
    {
        public const string Default = "Default";
        public const string TransparentFX = "TransparentFX";
        public const string IgnoreRaycast = "Ignore Raycast";
        public const string Water = "Water";
        public const string UI = "UI";
        public const string Projectile = "Projectile";
        public const string Equipment = "Equipment";
        public const string Player = "Player";
        public const string Obstacle = "Obstacle";
        public const string Enemy = "Enemy";
        public const string Radar = "Radar";
        public const string Interactive = "Interactive";
        public const string NavWalkable = "NavWalkable";
        public const string BasePointDetect = "BasePointDetect";
        public const string Gizmos = "Gizmos";
        public const string VisualObs = "VisualObs";
        public const string NavCliff = "NavCliff";


        /// <summary>
        /// Layer indices, each inside Unity's 0 to 31 range. A mask for one layer is 1 shifted by
        /// its index, so IProjectile gives 1 &lt;&lt; 8 = 256.
        /// </summary>
        public const int IProjectile = 8;
        public const int IPlayer = 10;
        public const int IObstacle = 11;
        public const int IEnemy = 12;
        public const int IAutomata = 15;
        public const int IEffectObjArea = 16;
        public const int INavWalkable = 18;
        public const int IBasePointDetect = 19;
        public const int IGizmos = 20;
        public const int IVisualObs = 21;
        public const int INavCliff = 22;

        /// <summary>
        /// Tag names, kept apart from the layer names above by a Tag_ prefix.
        /// </summary>
        public const string Tag_Untagged = "Untagged";
        public const string Tag_BreakableGiz = "BreakableGiz";
        public const string Tag_BreakableTrap = "BreakableTrap";
        public const string Tag_Bunker = "Bunker";
        public const string Tag_TerrainObs = "TerrainObs";
    }
}
