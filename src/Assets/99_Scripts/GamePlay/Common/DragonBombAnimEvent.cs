/*
 * Relays animation events to the linked dragon bomb, forwarding each call to the method with the
 * same name.
 */
using UnityEngine;

public class DragonBombAnimEvent : GizmosAnimEvent
{
    [HideInInspector]
    public GizDragonBomb MyDragonBomb;
    //
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    //
    public void EnterWaitingState()
    {
        MyDragonBomb.EnterWaitingState();
    }
    //
    public void SpawnMeleePro()
    {
        MyDragonBomb.SpawnMeleePro();
    }
    // 当近战弹幕结束时执行
    public void EndMeleePro()
    {
        // This is called when the melee projectile's animation finishes.
        MyDragonBomb.EndMeleePro();
    }
}
