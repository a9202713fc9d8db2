/*
 * Collectible that, when its child collider reports a trigger, adds diamondNum to the global count
 * and returns itself to the GroundObjs pool.
 */
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Modules;
using PathologicalGames;

public class Diamond : ItemObject {
    public int diamondNum = 1;

    private GlobalManager globalManager;
    private Transform poolParent;

    void OnEnable () {
    }

    void Start () {
        globalManager = GlobalManager.Instance;
        // Cached so a despawned diamond is reparented under the pool.
        poolParent = PoolManager.Pools["GroundObjs"].transform;
    }

    public override void OnChildTriggerEnter () {
        globalManager.AddDiamond(diamondNum);
        PoolManager.Pools["GroundObjs"].Despawn(transform, poolParent);
    }
}
