using UnityEngine;

/// <summary>
/// 射线发生器，生成一道射线横向射出，该陷阱是一个反面陷阱。（玩家会碰到之类的）
/// 玩家触发陷阱后会在开启后的时间内无法前进。
/// </summary>
public class RayGenerator : BasicTrap
{

}
