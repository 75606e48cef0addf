/*
 * Builds and drives a row of level points for a talent box. InitLvPointGroup returns any images
 * from an earlier call to the pool, then spawns one bottom image and one hidden lit image per max
 * level, nesting each lit image under its bottom image. UpdateLvPointLitUp then shows the first N
 * lit images, and CloseLvPoint hides the whole row. UpdateLvPointAlpha fades every image together.
 * InitLvPointGroup must run first, because the other methods index the lists it fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalentLvPointGroup : MonoBehaviour
{
    [Tooltip("Lv点 底部图片组父节点")]
    public Transform LvPointImgParent;
    [Tooltip("底部图片Pre")]
    public GameObject BottomImgPre;
    [Tooltip("点亮图片Pre")]
    public GameObject LitImgPre;

    /// <summary>
    /// Pool taken from the talent box on each init; the next init despawns through it before
    /// replacing it.
    /// </summary>
    protected PathologicalGames.SpawnPool UIPool;
    protected BasicTalentPAbBoxUI MyTalentBox;

    protected int MaxLvCount = 0;
    protected List<Image> ButtomImgList = new List<Image>();
    /// <summary>
    /// Entry i is parented under ButtomImgList[i], and both lists hold MaxLvCount items after init.
    /// </summary>
    public List<Image> LitImgList = new List<Image>();

    protected int CurLv = 0;

    /// <summary>
    /// 初始化Lv点组
    /// </summary>
    /// <param name="talentBox"></param>
    public void InitLvPointGroup(BasicTalentPAbBoxUI talentBox)
    {
        //销毁原有节点
        for (int i = 0; i < LitImgList.Count; i++)
        {
            // Despawning happens before UIPool is reassigned, so images go back to the pool that
            // spawned them. On a first call both lists are empty, so the still-null pool is not
            // touched.
            if (UIPool.IsSpawned(LitImgList[i].transform))
            {
                UIPool.Despawn(LitImgList[i].transform);
            }
        }
        for (int i = 0; i < ButtomImgList.Count; i++)
        {
            if (UIPool.IsSpawned(ButtomImgList[i].transform))
            {
                UIPool.Despawn(ButtomImgList[i].transform);
            }
        }

        UIPool = talentBox.UIPool;
        MyTalentBox = talentBox;
        MaxLvCount = MyTalentBox.PAbMaxLevel;

        //初始化底部图片
        ButtomImgList.Clear();
        for (int i = 0; i < MaxLvCount; i++)
        {
            Transform tmpTf = UIPool.Spawn(BottomImgPre);
            tmpTf.SetParent(LvPointImgParent);
            tmpTf.localPosition = Vector3.zero;
            tmpTf.localScale = Vector3.one;
            ButtomImgList.Add(tmpTf.GetComponent<Image>());
        }

        //初始化亮起去图片
        LitImgList.Clear();
        for (int i = 0; i < MaxLvCount; i++)
        {
            Transform tmpTf = UIPool.Spawn(LitImgPre);
            // Nesting under bottom image i makes each lit point sit exactly on its slot.
            tmpTf.SetParent(ButtomImgList[i].transform);
            tmpTf.localPosition = Vector3.zero;
            tmpTf.localScale = Vector3.one;
            tmpTf.gameObject.SetActive(false);
            LitImgList.Add(tmpTf.GetComponent<Image>());
        }

        CurLv = 0;

        // The row stays hidden until UpdateLvPointLitUp gets a level above zero.
        LvPointImgParent.gameObject.SetActive(false);
    }


    public void UpdateLvPointLitUp(int LvIndex)
    {
        if (LvIndex > 0)
        {
            LvPointImgParent.gameObject.SetActive(true);
            //点亮前lvIndex 个图标
            for (int i = 0; i < MaxLvCount; i++)
            {
                // With MaxLvCount 5 and LvIndex 3, indices 0 to 2 light up and 3 to 4 go dark.
                if (i <= (LvIndex - 1))
                {
                    LitImgList[i].gameObject.SetActive(true);
                }
                else
                {
                    LitImgList[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // For zero or negative levels all points go dark, but the row's visibility is left as
            // it was.
            for (int i = 0; i < MaxLvCount; i++)
            {
                LitImgList[i].gameObject.SetActive(false);
            }
        }

        CurLv = LvIndex;
    }


    public void CloseLvPoint()
    {
        LvPointImgParent.gameObject.SetActive(false);
    }


    public void UpdateLvPointAlpha(float targetAlpha)
    {
        for (int i = 0; i < LitImgList.Count; i++)
        {
            // Color is rebuilt keeping its RGB, so only alpha changes.
            LitImgList[i].color = new Color(LitImgList[i].color.r, LitImgList[i].color.g, LitImgList[i].color.b, targetAlpha);
        }
        for (int i = 0; i < ButtomImgList.Count; i++)
        {
            ButtomImgList[i].color = new Color(ButtomImgList[i].color.r, ButtomImgList[i].color.g, ButtomImgList[i].color.b, targetAlpha);
        }
    }

}
