/*
 * Detaches a breakable piece from its parent, plays its break animation once, and after the clip's
 * length puts it back under the cached parent with zero local offset and rotation. It then
 * restores the normal debris material and hides the piece again. Awake caches the child renderers
 * and the original parent, then deactivates the object, so it rests hidden until used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;

public class AnimResetter : MonoBehaviour {
    private Animation breakAnimation;
    private MeshRenderer[] debrisRenderers;
    private Transform parentTransform;

    void Awake () {
        breakAnimation = GetComponent<Animation>();
        // One slot per direct child, captured once, so children added later are not recolored.
        debrisRenderers = new MeshRenderer[transform.childCount];
        for (int i = 0; i < transform.childCount; i++) {
            debrisRenderers[i] = transform.GetChild(i).GetComponent<MeshRenderer>();
        }
        parentTransform = transform.parent;
        gameObject.SetActive(false);
    }

    private IEnumerator ResetParent () {
        // The wait equals the clip length, so the reset runs right after one play-through.
        yield return new WaitForSeconds(breakAnimation.clip.length);
        breakAnimation.Stop();
        transform.SetParent(parentTransform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        ChangeDebrisMat(GroundMatType.NormalMat);
        gameObject.SetActive(false);
    }

    public void PlayAnimation () {
        // Unparenting keeps the playing animation from following the parent's movement.
        transform.SetParent(null);
        breakAnimation.Play();
        StartCoroutine(ResetParent());
    }

    /// <summary>
    /// Only these two enum cases change materials; any other value leaves the debris as it is.
    /// </summary>
    public void ChangeDebrisMat (GroundMatType type) {
        switch (type) {
            case GroundMatType.PlayerBallMat:
                for (int i = 0; i < debrisRenderers.Length; i++) {
                    debrisRenderers[i].material = DataManager.Instance.PlayerBallMat;
                }
                break;
            case GroundMatType.NormalMat:
                for (int i = 0; i < debrisRenderers.Length; i++) {
                    debrisRenderers[i].material = DataManager.Instance.CurrentDebrisMat;
                }
                break;
        }
    }
}
