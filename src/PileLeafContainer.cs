using UnityEngine;

/// <summary>
/// Holds the prefab choices for pile leaves.
/// </summary>
public class PileLeafContainer : MonoBehaviour
{
    public GameObject[] _leaves;

    // Start is called before the first frame update
    void Start()
    {
 
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
