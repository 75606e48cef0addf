/*
 * Declares an armor type that adds nothing beyond BasicArmor's behaviour.
 */
using UnityEngine;

public class TutorialArmor : BasicArmor
{

}
