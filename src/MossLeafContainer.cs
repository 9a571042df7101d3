using UnityEngine;

/// <summary>
/// Holds the prefab choices for one kind of moss piece.
/// </summary>
public class MossLeafContainer : MonoBehaviour
{
    public GameObject[] _leaves;

    void Awake()
    {
 
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
