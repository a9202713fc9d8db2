/*
 * Pooled floor piece that owns the objects sitting in its slots and can break apart. On each pool
 * spawn it creates a fresh VfxHolder under the model. Start then fetches its slot list from
 * TerrainManager and caches the Grounds pool transform. BreakGround destroys the holder, despawns
 * every slot child into GroundObjs, plays the break animation and despawns the piece itself. A
 * collision reported by a child fires the stored event id, and despawning clears that id so a
 * reused piece cannot fire a stale event.
 */
using PathologicalGames;
using UnityEngine;
using System.Collections.Generic;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Modules;

public class Ground : ItemObject
{
    public AnimResetter breakAnimation;
    public MeshRenderer groundRenderer;
    public Collider groundCollider;
    public Transform modelTransform;

    private GameObject vfxHolder;
    private Transform poolParent;

    private List<Transform> groundSlots;

    private string eventID = null;

    #region ObjectPool
    void OnSpawned()
    {
        vfxHolder = new GameObject();
        vfxHolder.name = "VfxHolder";
        vfxHolder.transform.SetParent(modelTransform);
        vfxHolder.transform.SetAsFirstSibling();
        // Forces only the y scale to 1 and keeps x and z as they were after parenting.
        vfxHolder.transform.localScale = new Vector3(vfxHolder.transform.localScale.x, 1, vfxHolder.transform.localScale.z);
    }

    #endregion

    void Start()
    {
        groundSlots = WSingleton<TerrainManager>.Instance.GetGroundSlotList(transform);
        poolParent = PoolManager.Pools["Grounds"].transform;
    }

    public void BreakGround()
    {
        Destroy(vfxHolder);

        for (int i = 0; i < groundSlots.Count; i++)
        {
            // Backwards, since each despawn moves a child out of the slot.
            for (int j = groundSlots[i].childCount - 1; j >= 0; j--)
            {
                GameObject groundObj = groundSlots[i].GetChild(j).gameObject;
                PoolManager.Pools["GroundObjs"].Despawn(groundObj.transform, poolParent);
            }
        }

        breakAnimation.gameObject.SetActive(true);
        breakAnimation.PlayAnimation();

        // The piece despawns itself last, after its children have been returned and the animation
        // has started.
        PoolManager.Pools["Grounds"].Despawn(transform, poolParent);
    }

    public override void OnChildCollisionEnter()
    {
        if (!string.IsNullOrEmpty(eventID))
        {
            WSingleton<GlobalManager>.Instance.CallEvent(eventID);
        }
    }

    public void SetEventID(string iD)
    {
        eventID = iD;
        Debug.Log(transform.parent.name + "'s " + transform.name + " EventID: " + iD);
    }

    void OnDespawned()
    {
        eventID = null;
    }
}
