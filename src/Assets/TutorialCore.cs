/*
 * Core equipment with no behavior beyond what BasicCore provides.
 */
using UnityEngine;

public class TutorialCore : BasicCore
{
    
}
