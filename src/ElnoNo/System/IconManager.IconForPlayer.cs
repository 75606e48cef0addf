public partial class IconManager
{
    //玩家身上buff的种类，与敌人的种类一一对应
    public enum IconForPlayer
    {
        //攻击力提升
        Atk = 0,
        /// <summary>
        /// Values count up from Atk = 0, so DmgAvoid is 1 and Invincible is 6.
        /// </summary>
        DmgAvoid,
        Spd,
        AtkSpd,
        CritChance,
        Unstop,
        Invincible,
    }
}
