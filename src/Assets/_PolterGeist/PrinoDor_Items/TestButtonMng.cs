/*
 * Debug panel handlers acting on the player, currencies, equipment and the current dungeon room.
 * InitTestButtonMng must be called with the player before any button is used, since every handler
 * goes through PlayerSc. It also fills a dropdown of spawnable enemies whose option order matches
 * toTestEnemyIDList. Test_SummonEnemy uses that list to turn the selected index into an enemy ID.
 * Room-based actions do nothing while the player has no current room.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TestButtonMng : MonoBehaviour
{
    protected Player PlayerSc;

    protected GameObject PlayerObj;

    public Dropdown SpawnEnemyDropDown;

    /// <summary>
    /// Parallel to the dropdown: entry i is the enemy ID shown as option i.
    /// </summary>
    protected List<int> toTestEnemyIDList = new List<int>();

    /// <summary>
    /// Starts true; each toggle flips it and sends the new value to every alive enemy in the room.
    /// </summary>
    protected bool ToggleEnemyBehavFlag = true;


    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void InitTestButtonMng(Player p)
    {
        PlayerSc = p;
        PlayerObj = PlayerSc.gameObject;

        InitSpawnEnemyDD();
    }


    protected void InitSpawnEnemyDD()
    {
        // Clearing both the options and the ID list keeps them aligned if the dropdown is rebuilt.
        SpawnEnemyDropDown.ClearOptions();


        string[] TempStrArray;

        string TemplabelTxt = string.Empty;

        var strList = new List<string>();

        toTestEnemyIDList.Clear();


        foreach (KeyValuePair<int, GameObject> kvp in MMDungeonGenerator.MMDGIns.EnemyPrefabDict)
        {
            // These IDs are skipped before either list grows, so the dropdown and the ID list stay
            // aligned.
            if (kvp.Key == 10201 || kvp.Key == 10202 || kvp.Key == 10401 || kvp.Key == 10402 || kvp.Key == 11106 ||
                kvp.Key == 11108||kvp.Key ==11301)
            {
                continue;
            }

            TempStrArray = MetalMindGameManager.GMInstance.GetEnermyDataByID(kvp.Key);


            // The option label is the entry at index 2 of the enemy's data row.
            TemplabelTxt = TempStrArray[2];


            strList.Add(TemplabelTxt);


            toTestEnemyIDList.Add(kvp.Key);
        }

        SpawnEnemyDropDown.AddOptions(strList);
    }


    /*●———测试按键功能方法———●*/
    public void Test_RecoverHP()
    {
        // Heals 30 points, with the player as both source and target.
        PlayerSc.BeHealed(PlayerSc, BasicAvatar.TypeOfDmgOrHeal.Normal, 30);
    }

    public void Test_TogglePlayerUndead()
    {
        PlayerSc.AvaDeathLock = !PlayerSc.AvaDeathLock;
    }

    public void Test_HurtSelf()
    {
        // Deals 30 points of damage to the player from its own position.
        PlayerSc.GetHittedJudgement(PlayerSc, BasicAvatar.TypeOfDmgOrHeal.Normal, 30, PlayerObj.transform.position);
    }

    public void Test_SpawnAllGear()
    {
        // Only equipment present both in this dictionary and in AllEIDList is generated; each
        // piece is added to the recycled equipment and then hidden.
        foreach (KeyValuePair<int, GameObject> kvp in LootManager.LootMngIns.AllEquipmentDict)
        {
            if (LootManager.LootMngIns.AllEIDList.Contains(kvp.Key))
            {
                Equipment E = MetalMindGameManager.GMInstance.GenerateEquipmentByID(kvp.Key);

                if (E)
                {
                    MachineLabUI.Instance.AddRecycledEquipment(E, true);

                    E.BeHidden(1);
                }
            }
        }
    }


    public void Test_GetSM()
    {
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SyntheticMetal, 500);
    }

    public void Test_GetSD()
    {
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.SecrectData, 50);
    }

    public void Test_GetHE()
    {
        CurrencyMng.CurrencyMngIns.GetCurrency(CurrencyMng.TypeOfCurrency.HammondEmblem, 10);
    }


    public void Test_ShowWholeMap()
    {
        UIManager.UIMInstance.LMapManager.ShowWholeMap();
    }

    public void Test_RecoverElec()
    {
        // Restores a tenth of the current limit, so a limit of 200 gives 20.
        PlayerSc.RecoverElecOnce(PlayerSc.CurElecMaxLim * 0.1f);
    }

    public void Test_AddAAbStr()
    {
        // Adjusts the global strength delta by 30; EffectOnAAbStrength must follow for the change
        // to take effect.
        PlayerSc.GlobalAAbStrengthDeltaV += 30;
        PlayerSc.EffectOnAAbStrength();
    }

    public void Test_ReduAAbStr()
    {
        PlayerSc.GlobalAAbStrengthDeltaV -= 30;
        PlayerSc.EffectOnAAbStrength();
    }


    public void Test_CleanCurRoom()
    {
        if (PlayerSc.RelativeDungRoom)
        {
            PlayerSc.RelativeDungRoom.ClearThisRoom();
        }
    }

    public void Test_CleanCurEnemy()
    {
        if (PlayerSc.RelativeDungRoom)
        {
            PlayerSc.RelativeDungRoom.KillAllAliveEnemy();
        }
    }

    public void Test_JumpToBoss()
    {
        if (PlayerSc.RelativeDungRoom)
        {
            // Moves the player to the boss spawn point and calls the room's enter handler directly
            // instead of waiting for the player to walk in.
            PlayerSc.gameObject.transform.position =
                MMDungeonGenerator.MMDGIns.CurBossRoom.BossSpawnTrans.position;
            MMDungeonGenerator.MMDGIns.CurBossRoom.OnPlayerEnterRoom();
        }
    }

    public void Test_SummonEnemy()
    {
        if (PlayerSc.RelativeDungRoom)
        {
            // The selected dropdown index picks the ID, and the enemy appears at the position of
            // the room's MyTPM.
            Enemy TempEnemy = MetalMindGameManager.GMInstance.SpawnEnemyByID(
                toTestEnemyIDList[SpawnEnemyDropDown.value],
                PlayerSc.RelativeDungRoom.MyTPM.transform.position);

            // Only an enemy that was actually spawned is activated and tied to the room.
            if (TempEnemy)
            {
                TempEnemy.ActiveAndGetReady();
                TempEnemy.AssignEnemyRelatedRoom(PlayerSc.RelativeDungRoom);
            }
        }
    }

    public void Test_JumpToMerchant()
    {
        if (PlayerSc.RelativeDungRoom)
        {
            PlayerSc.gameObject.transform.position =
                MMDungeonGenerator.MMDGIns.TheMerchantRoom.MyTPM.transform.position;
            MMDungeonGenerator.MMDGIns.TheMerchantRoom.OnPlayerEnterRoom();
        }
    }

    public void Test_ToggleAllEnemyBehav()
    {
        if (PlayerSc.RelativeDungRoom)
        {
            // The flag flips even when the room has no alive enemies, so the next press sends the
            // opposite value.
            ToggleEnemyBehavFlag = !ToggleEnemyBehavFlag;

            for (int i = 0; i < PlayerSc.RelativeDungRoom.CurRoomAliveEnemyList.Count; i++)
            {
                PlayerSc.RelativeDungRoom.CurRoomAliveEnemyList[i]
                    .ToggleExeBTMainPartPermission(ToggleEnemyBehavFlag, gameObject);
            }
        }
    }
}
