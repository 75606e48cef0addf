using PathologicalGames;
using UnityEngine;

//法球爆炸基类，用于消耗能量产生污染爆炸的类型
public class CastedRangeEffectPro : RangeEffectPro
{

}
