using UnityEngine;

/// <summary>
/// Both callbacks are empty, so this component has no effect at runtime.
/// </summary>
public class BranchToolBehavior : MonoBehaviour {
    void Awake() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }
}
