/*
 * Moves its object forward along local z at Speed units per second until Distance is covered, then
 * waits two seconds and destroys it; with 10 and 20 the flight takes about two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fireball : MonoBehaviour {
    public float Speed = 10f;
    public float Distance = 20f;
    // Use this for initialization
    void Start () {
        StartCoroutine(FlyAndDie());
    }
	
    IEnumerator FlyAndDie()
    {
        float dist = 0f;
        // Works on a copy of the local position, so x and y stay as they were at launch.
        Vector3 position = this.transform.localPosition;
        // The last step can overshoot Distance slightly.
        while(dist < Distance) {
            float delta = Speed * Time.deltaTime;
            dist += delta;
            position.z += delta;
            this.transform.localPosition = position;
            yield return null;
        }
        yield return new WaitForSeconds(2.0f);
        Destroy(gameObject);
    }
}
