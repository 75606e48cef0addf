/*
 * Enemy normal attack subtype that adds nothing to its base behaviour.
 */
using UnityEngine;

namespace EnemyAbility
{
    public class DelyAtk : EnemyNormalAtk
    {
        
    }
}
