/*
 * A sprite-less melee projectile tagged with which gorilla melee attack it represents.
 */
using UnityEngine;

public class RobGorillaMeleePro : Projectile.NonSpritePro
{
    [Header("猩猩近战攻击")]
    [Tooltip("猩猩近战攻击的种类")]
    public TypeOfGorillaMelee GorillaMeleeType;

    public enum TypeOfGorillaMelee
    {
        Swoop,Swing01,Swing02,RotateDash
    }

}
