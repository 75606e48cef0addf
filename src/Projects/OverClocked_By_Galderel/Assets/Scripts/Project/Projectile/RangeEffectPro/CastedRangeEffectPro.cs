using Avatar;
using EGameLib;
using PathologicalGames;
using UnityEngine;
using Utility;

//法球爆炸基类，用于消耗能量产生污染爆炸的类型
public class CastedRangeEffectPro : RangeEffectPro
{

}
