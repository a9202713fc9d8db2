/*
 * Pickup that, when triggered, hides its mesh, collider and text, plays its particles and returns
 * to the GroundObjs pool after the particle system's duration. A capsule with no renderer is
 * despawned at once. OnDisable switches the visuals back on, so a respawned capsule starts out
 * visible.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvriDor;
using EvriDor.Managers;
using EvriDor.Modules;

public class InvincibleCapsule : ItemObject
{
    public ParticleSystem particle;
    public GameObject textBox;
    public MeshRenderer capsuleRenderer;
    public Collider capsuleCollider;

    private Transform poolParent;

    void OnEnable()
    {
    }

    void Start()
    {
        poolParent = PoolManager.Pools["GroundObjs"].transform;
    }

    IEnumerator DisableCapsule(float waitTime)
    {
        // If the object is disabled before the wait ends, the coroutine stops and this despawn is
        // skipped.
        yield return new WaitForSeconds(waitTime);
        PoolManager.Pools["GroundObjs"].Despawn(transform, poolParent);
    }

    void OnDisable()
    {
        if (capsuleRenderer != null)
        {
            capsuleRenderer.enabled = true;
            capsuleCollider.enabled = true;
            textBox.SetActive(true);
        }
    }

    public override void OnChildTriggerEnter()
    {
        if (capsuleRenderer != null)
        {
            capsuleRenderer.enabled = false;
            capsuleCollider.enabled = false;
            textBox.SetActive(false);
            particle.Play();
            StartCoroutine(DisableCapsule(particle.main.duration));
        }
        else
        {
            PoolManager.Pools["GroundObjs"].Despawn(transform, poolParent);
        }
        
    }
}
