/*
 * Destroys its object after twice the particle system's duration; e.g. a duration of 1.5 s removes
 * it after 3 s.
 */
using UnityEngine;
using System.Collections;

public class Particle : MonoBehaviour {

    float _duration;

    // Use this for initialization
    void Start () {
        _duration = this.GetComponent<ParticleSystem>().duration;

        StartCoroutine(coDeleteObject());
    }

    IEnumerator coDeleteObject() {
        yield return new WaitForSeconds(_duration * 2);

        Destroy(gameObject);
    }
}
