/*
 * Subclass of Unity's ContentSizeFitter with no added members, so it behaves exactly like the base
 * component.
 */
using UnityEngine;
using UnityEngine.UI;


public class ContentSizeFitterInt : ContentSizeFitter
{
  
}
