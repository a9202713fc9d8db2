/*
 * Forwards physics events from a child collider to ItemObject scripts. Triggers from objects
 * tagged InvisibleBoundary or Player go to parentScript. Collisions with the Player go first to
 * the floor script, then to parentScript. floorScript stays null until GetFloorScript runs on an
 * object tagged Ground.
 */
using UnityEngine;
using EvriDor.Managers;
using EvriDor.Modules;

public class ChildCollider : MonoBehaviour {
    public ItemObject parentScript;
    private ItemObject floorScript;

    void OnTriggerEnter (Collider other) {
        if (other.tag == "InvisibleBoundary" || other.tag == "Player") {
            parentScript.OnChildTriggerEnter();
        }
    }

    void OnCollisionEnter (Collision collision) {
        if (collision.collider.tag == "Player") {
            if (floorScript != null) {
                floorScript.OnChildCollisionEnter();
            }
            else {
                Debug.LogWarning("Cannot find FloorCtrl.cs in floor object");
            }

            if (parentScript != null) {
                parentScript.OnChildCollisionEnter();
            }
            else {
                Debug.LogWarning("Cannot find Ground.cs in ground object");
            }
        }
    }

    public void GetFloorScript () {
        if (gameObject.tag == "Ground") {
            // The floor script sits on the grandparent, two levels up from this collider.
            floorScript = transform.parent.parent.GetComponent<ItemObject>();
            if (floorScript == null) {
                Debug.LogWarning("Cannot find FloorCtrl.cs of " + transform.parent.parent.name);
            }
        }
    }
}
