/*
 * Empty MonoBehaviour component with no fields, methods or behavior of its own.
 */
using DG.Tweening;
using UnityEngine;

public class ElectricActionManager : MonoBehaviour
{
}
