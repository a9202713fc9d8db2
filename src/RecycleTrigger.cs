/*
 * Trigger volume that returns objects tagged VFX_Fog to the Particles pool when they enter it and
 * ignores every other tag.
 */
using PathologicalGames;
using UnityEngine;

public class RecycleTrigger : MonoBehaviour {

    private Transform particlePool;

    // Use this for initialization
    void Start()
    {
        particlePool = PoolManager.Pools["Particles"].transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "VFX_Fog")
        {
            PoolManager.Pools["Particles"].Despawn(other.transform, particlePool);
        }
    }
}
