/*
 * Fixed battery variant that adds no members and behaves exactly like FixedBattery.
 */
using UnityEngine;

public class FixedAutoBattery : FixedBattery
{
    #region Methods

    #endregion
}
