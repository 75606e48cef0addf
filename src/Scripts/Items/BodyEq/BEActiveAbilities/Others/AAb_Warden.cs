/*
 * Places pillar automata through a summon action after a cursor ray from the owner, keeps them in
 * an active list capped by level, and links each new pillar to its nearest free neighbour within a
 * trigger distance. ExecuteActiveAb summons, records and trims the list, then ends the release
 * animation at once, so the cast counts as done when the pillar appears.
 * CheckPillarLinkAfterCallOut and WhenPillarCallBackFunc are public entry points for callers
 * outside the class; the strength and level hooks publish a damage-up rate and an EMP-on-placement
 * flag for other code to read.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace BodyEqAAb
{
    // 【ROC05预制体eq】 看门人（从鼠标指针指向位置处出生，支撑总共5个最后一个插旗帜地点处的雷达，电磁激活 有连接线，雷达投射的方向面料仍面朝自己
    public class AAb_Warden : BasicBEActiveAb   //但雷达方向可以朝向外网，激活后拯救粒子 强度增加伤害、雾操者 电磁伤害
    {
        [Tooltip("投放最大距离")]
        public float MaxReleaseDis = 15f;
        [Tooltip("原始pillar个数上限")]
        public int OriginMaxNumOfPillar = 5;
        [Tooltip("Lv2时 Pillar个数上限")]
        public int Lv2MaxNumOfPillar = 9;
        /// <summary>
        /// Active cap, written by the level hooks: OriginMaxNumOfPillar at level 1,
        /// Lv2MaxNumOfPillar at levels 2 and 3.
        /// </summary>
        protected int CurMaxNumOfPillar = 5;
        [Tooltip("Pillar间触发链接的距离")]
        public float TriggerLinkDis = 10f;

        [Header("Warden")]
        [Tooltip("")]
        public AbActSummonAm SummonAmAct;
        [Tooltip("Pillar Am")]
        public GameObject PillarAmPre;

        [HideInInspector]
        public List<WardenPillar> ActivedWPList = new List<WardenPillar>();//已激活的柱子列表
        [HideInInspector]
        public float CurrentDmgUpRate;
        [HideInInspector]
        public bool DealEMPOnPlacedFlag = false;

        protected List<float> ActivedWpDisList = new List<float>();//已激活的柱子到 当前柱子的距离列表
        //记录其他柱子到我的距离 与关系
        protected List<WPSituStruct> OtherWpSituation = new List<WPSituStruct>();
        protected WardenPillar m_wp;


        public override void AssignRelativeObj<T>(T abOwner)
        {
            base.AssignRelativeObj<T>(abOwner);
            // Clears tracking whenever an owner is assigned, so pillars from an earlier binding
            // are no longer tracked.
            ActivedWPList.Clear();
            OtherWpSituation.Clear();
        }

        protected override void ExecuteActiveAb()
        {
            base.ExecuteActiveAb();
            GetCursorTargetPosByRay(MyBodyEqOwner.transform.position, MaxReleaseDis);
            //选取目标

            SummonAmAct.ReadyToExeAction();
            m_wp = SummonAmAct.SpawnedAMThisTime.GetComponent<WardenPillar>();
            ActivedWPList.Add(m_wp);
            // Trimming: with a cap of 5 and 6 pillars after the add, ClearNum is 1 and the oldest
            // entry at index 0 is called back; when the count equals the cap, ClearNum is 0 and
            // nothing is removed.
            if (ActivedWPList.Count >= CurMaxNumOfPillar)//若此时场上柱子总数大于 当前最大值
            {
                int ClearNum = ActivedWPList.Count - CurMaxNumOfPillar;//需要清理的哨塔个数
                for (int i = 0; i < ClearNum; i++)
                {
                    ActivedWPList[i].AMCalledBack();//返回
                }
            }
            //释放技能成功 <= 还是在特效生成时的时刻，视为技能生效
            OnEndSkillReleaseAnim();
        }
        //在生成某个新 Pillar后，判断是否和其他既存 pillar互动
        public void CheckPillarLinkAfterCallOut(WardenPillar newPillar)
        {
            OtherWpSituation.Clear();
            for (int i = 0; i < ActivedWPList.Count; i++)
            {
                // Compared by reference, so only the new pillar itself is skipped.
                if (ActivedWPList[i] != newPillar)
                {
                    float iDis = Vector3.Distance(newPillar.transform.position, ActivedWPList[i].transform.position);
                    WPSituStruct curSitu;
                    curSitu.WP = ActivedWPList[i];
                    curSitu.WpDis = iDis;
                    OtherWpSituation.Add(curSitu);
                }
            }
            //按大小排序
            OtherWpSituation = OtherWpSituation.OrderBy(d => d.WpDis).ToList();
            //遍历链接距离内最近的哨塔中，自身是否搜索到了合适和我连接的 Pillar，若其他 Pillar状态有空位，则连接它们
            for (int i = 0; i < OtherWpSituation.Count; i++)
            {
                // A candidate must be within TriggerLinkDis, have no incoming link, and not
                // already be linked from the new pillar. Example with TriggerLinkDis 10: distances
                // 4 (already linked to), 7 (free) and 12 link the new pillar to the one at 7.
                if (OtherWpSituation[i].WpDis <= TriggerLinkDis)
                {
                    if (OtherWpSituation[i].WP.WpWhichLinkMe == null)//其他 Pillar没有和其他 Pillar连接时
                    {
                        if (OtherWpSituation[i].WP.WpWhichILink != newPillar)//且自身没有连接它
                        {
                            newPillar.LinkTheWp(OtherWpSituation[i].WP, OtherWpSituation[i].WpDis);
                            break;//只连最近的一个哨塔
                        }
                    }
                }
            }
        }
        //当哨塔返回 pool时，调用此方法
        public void WhenPillarCallBackFunc(WardenPillar wp)
        {
            // Removing a pillar that is not in the list does nothing.
            ActivedWPList.Remove(wp);
        }
        //根据自身Strength变化改变伤害增幅率
        protected override void UpdateAAbFuncByEachAAbStrength()
        {
            // Fixed factor: strength 100 gives a damage-up rate of 0.3.
            CurrentDmgUpRate = MyPlayerOwner.CurAAbStrength * 0.0030f;
        }

        protected override void ChangeAAbFuncByLv1()
        {
            CurMaxNumOfPillar = OriginMaxNumOfPillar;
            DealEMPOnPlacedFlag = false;
        }

        protected override void ChangeAAbFuncByLv2()
        {
            CurMaxNumOfPillar = Lv2MaxNumOfPillar;
            DealEMPOnPlacedFlag = false;
        }

        protected override void ChangeAAbFuncByLv3()
        {
            CurMaxNumOfPillar = Lv2MaxNumOfPillar;
            DealEMPOnPlacedFlag = true;
        }


        //与其他 Pillar的情况
        public struct WPSituStruct
        {
            public WardenPillar WP;
            public float WpDis;
        }
    }
}
