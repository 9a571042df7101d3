/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class GrimeToolBehavior : MonoBehaviour {
    private SphereCollider _collider;
    private int layerMask;

    void Start() {
        
    }

    void Update() {
        
    }
}
