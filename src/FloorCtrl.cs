/*
 * Breaks every Ground child of a floor, triggered either by the player passing through its trigger
 * or by an invincible player hitting a ground, which ChildCollider reports. Each path sets its own
 * flag and checks the other's, so one path cannot run after the other within a spawn; OnSpawned
 * clears both flags. Both paths count an infinite floor, rename the object Floor_Empty and despawn
 * it into the Floors pool. The collision path also counts a block and ends invincibility.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Modules;

public class FloorCtrl : ItemObject {
    private List<Ground> groundScripts;

    private bool onCollision;
    private bool onTrigger;

    void OnSpawned () {
        onCollision = false;
        onTrigger = false;
    }

    private void BreakAllGrounds () {
        // Null entries are added too, so index i always matches child i and the second loop can
        // skip them.
        List<Ground> currentGroundScripts = new List<Ground>();
        for (int i = 0; i < transform.childCount; i++) {
            currentGroundScripts.Add(transform.GetChild(i).GetComponent<Ground>());
            if (currentGroundScripts[i] == null) {
                Debug.LogWarning("One of the ground from " + gameObject.name + " didn't attach Ground.cs");
            }
            else {
                currentGroundScripts[i].breakAnimation.ChangeDebrisMat(GroundMatType.NormalMat);
            }
        }
        for (int i = 0; i < currentGroundScripts.Count; i++) {
            if (currentGroundScripts[i] == null) continue;
            // Debris is first reset to the normal material; only the invincible collision path
            // repaints it with the player ball material before breaking.
            if (GlobalManager.Instance.IsPlayerInvincible && onCollision) {
                currentGroundScripts[i].breakAnimation.ChangeDebrisMat(GroundMatType.PlayerBallMat);
            }
            currentGroundScripts[i].BreakGround();
        }
    }

    void OnTriggerEnter (Collider other) {
        // Ignored once the collision path has broken this floor.
        if (other.tag == "Player" && !onCollision) {
            onTrigger = true;
            SoundManager.Instance.PlaySfx(AudioClips.SmallCrush);
            BreakAllGrounds();
            TerrainManager.Instance.InfiniteFloorCount++;
            gameObject.name = "Floor_Empty";
            PathologicalGames.PoolManager.Pools["Floors"].Despawn(gameObject.transform, PathologicalGames.PoolManager.Pools["Floors"].transform);
        }
    }

    private IEnumerator CrushDelay (List<Ground> currentGroundScripts) {
        // Paints all debris with the player ball material, waits one second, then breaks each
        // ground; entries are not checked for null here.
        for (int i = 0; i < currentGroundScripts.Count; i++) {
            currentGroundScripts[i].breakAnimation.ChangeDebrisMat(GroundMatType.PlayerBallMat);
        }
        Debug.Log("Grounds broke!");
        yield return new WaitForSeconds(1.0f);
        for (int i = 0; i < currentGroundScripts.Count; i++) {
            currentGroundScripts[i].BreakGround();
        }
    }

    public void GetGroundScripts () {
        // Walks the direct children only to log a warning for each one without Ground.
        List<Ground> currentGroundScripts = new List<Ground>();
        for (int i = 0; i < transform.childCount; i++) {
            currentGroundScripts.Add(transform.GetChild(i).GetComponent<Ground>());
            if (currentGroundScripts[i] == null) {
                Debug.LogWarning("One of the ground from " + gameObject.name + " didn't attach Ground.cs");
            }
        }
    }

    public override void OnChildCollisionEnter () {
        if (GlobalManager.Instance.IsPlayerInvincible && !onTrigger) {
            onCollision = true;
            BreakAllGrounds();
            TerrainManager.Instance.InfiniteFloorCount++;
            DataManager.Instance.CurrentBlockCount++;
            // Cleared only after BreakAllGrounds, because its material choice reads this flag.
            GlobalManager.Instance.IsPlayerInvincible = false;
            gameObject.name = "Floor_Empty";
            PathologicalGames.PoolManager.Pools["Floors"].Despawn(gameObject.transform, PathologicalGames.PoolManager.Pools["Floors"].transform);
        }
    }
}
