/*
 * Destroys its GameObject once the attached particle system has no live particles, checking every
 * frame.
 */
using UnityEngine;

public class ParticalesCtrl : MonoBehaviour {
    void Update()
    {
        if (!GetComponent<ParticleSystem>().IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
