/*
 * Collider helper on an avatar part. InitData stores the owning BasicAvatar and caches its Player,
 * Enemy or Automata component according to ClassType, so that only the field matching the type is
 * set.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class AvaSelfCollDetecter : MonoBehaviour
{
    public enum TypeOfCollider
    {
        MainPart,  // 角色用
        BasePoint, // 无人机用
        
    }

    [HideInInspector]
    public BasicAvatar RelativeAva;
    [HideInInspector]
    public Player MyPlayer;
    [HideInInspector]
    public Enemy MyEnemy;
    [HideInInspector]
    public Automata MyAm;

    public TypeOfCollider ColliderDetecterType;

    /// <summary>
    /// Must be called before any cached reference is used. A ClassType outside these three cases
    /// leaves all three component fields null.
    /// </summary>
    public void InitData(BasicAvatar ava)
    {
        RelativeAva = ava;

        switch (RelativeAva.ClassType)
        {
            case BasicAvatar.TypeOfClass.Player:
                MyPlayer = RelativeAva.GetComponent<Player>();
                break;
            case BasicAvatar.TypeOfClass.Enemy:
                MyEnemy = RelativeAva.GetComponent<Enemy>();
                break;
            case BasicAvatar.TypeOfClass.Automata:
                MyAm = RelativeAva.GetComponent<Automata>();
                break;
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        
    }

    void OnTriggerExit(Collider other)
    {
        
    }
}
