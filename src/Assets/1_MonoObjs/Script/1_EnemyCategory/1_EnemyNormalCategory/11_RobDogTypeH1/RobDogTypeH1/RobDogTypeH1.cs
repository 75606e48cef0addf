/*
 * Enemy subtype with no members of its own; it takes all its behaviour from Enemy.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class RobDogTypeH1 : Enemy
{
    
}
