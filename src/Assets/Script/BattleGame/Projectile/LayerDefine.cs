/// <summary>
/// 游戏内物理层级的序号（与项目Tags and Layers设置一致）
/// </summary>
public enum LayerDefine
{
    TerrainObs = 11,        //地形障碍物（Tag区分TerrainObs / Bunker掩体）
    EntityAvaDetec = 20,    //实体检测层（可破坏Gizmos、野草等）
}
