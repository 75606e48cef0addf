/*
 * Particle wrapper that keeps its renderer's sorting order either fixed or tied to another
 * object's sprite, and hides itself on request. SyncWithAnObjRenderSort stores the object and sets
 * the order once; LateUpdate reapplies the offset every frame until OnDisable clears the object.
 * EndTheParticle deactivates the GameObject after DelayDisappearTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffectGo : MonoBehaviour
{
    protected Renderer ParticleRenderer;

    [TooltipAttribute("渲染排序方式")]
    public TypeOfRenderSort RenderSortType;

    [TooltipAttribute("渲染层级同步方式（若有）")]
    public TypeOfRenderSortSync RSortSyncType;

    [TooltipAttribute( "" )]
    public ParticleSystem ParticlePart;

    [TooltipAttribute("延迟消失时间")]
    public float DelayDisappearTime = 1f;

    protected BasicObj TheSyncObj;

    public enum TypeOfRenderSort
    {
        Static,
        SyncWithAnObj
    }

    public enum TypeOfRenderSortSync
    {
        Null,
        CoverTheObj,
        BelowTheObj
    }

    protected virtual void OnSpawned()
    {
    }

    protected virtual void OnDespawned()
    {
    }

    void Awake()
    {
        // ParticlePart must be assigned before Awake, since the renderer is cached here once for
        // all later sorting changes.
        ParticleRenderer = ParticlePart.gameObject.GetComponent<Renderer>();
    }

    void OnDisable()
    {
        TheSyncObj = null;
    }

    public virtual void AssignRenderSort(int sortIndex)
    {
        ParticleRenderer.sortingOrder = sortIndex;
    }

    public void SyncWithAnObjRenderSort(BasicObj theObj)
    {
        RenderSortType = TypeOfRenderSort.SyncWithAnObj;

        // The mode switches even when the object has no base sprite, but the method then returns
        // before storing the object or changing the order.
        if (theObj.BaseSprite == null)
            return;

        TheSyncObj = theObj;

        // The offset is 5 either way. For example, sprite order 10 gives 15 for CoverTheObj and 5
        // for BelowTheObj; Null leaves the order unchanged.
        switch (RSortSyncType)
        {
            case TypeOfRenderSortSync.CoverTheObj:
                ParticleRenderer.sortingOrder = theObj.BaseSprite.sortingOrder + 5;
                break;
            case TypeOfRenderSortSync.BelowTheObj:
                ParticleRenderer.sortingOrder = theObj.BaseSprite.sortingOrder - 5;
                break;
        }
    }
    #region 基础函数
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void LateUpdate()
    {
        // Reads the object's sprite order again every frame so the particle tracks later changes
        // to it.
        if (TheSyncObj)
        {
            switch (RenderSortType)
            {
                case TypeOfRenderSort.SyncWithAnObj:
                    switch (RSortSyncType)
                    {
                        case TypeOfRenderSortSync.CoverTheObj:
                            ParticleRenderer.sortingOrder = TheSyncObj.BaseSprite.sortingOrder + 5;
                            break;
                        case TypeOfRenderSortSync.BelowTheObj:
                            ParticleRenderer.sortingOrder = TheSyncObj.BaseSprite.sortingOrder - 5;
                            break;
                    }
                    break;
            }
        }
    }
    #endregion   

    public void EndTheParticle()
    {
        StartCoroutine(DelayDisappear());
    }

    protected IEnumerator DelayDisappear()
    {
        yield return new WaitForSeconds(DelayDisappearTime);

        // Deactivation also runs OnDisable, which drops the sync object.
        gameObject.SetActive(false);
    }
}
