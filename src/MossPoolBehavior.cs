using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of snip sounds: inactive copies of a prefab whose sound plays when it is enabled. A copy
/// goes back to inactive once its sound has ended.
/// </summary>
public class MossPoolBehavior : MonoBehaviour
{
    public static MossPoolBehavior SharedInstance;
    public GameObject objectToPool;
    public int amountToPool = 10;
    List<GameObject> _pooledObjects = new List<GameObject>();

    void Awake()
    {
        Register();
        for (int i = 0; i < amountToPool; i++)
        {
            GameObject _copy = Instantiate(objectToPool, transform);
            _copy.SetActive(false);
            _pooledObjects.Add(_copy);
        }
    }

    protected virtual void Register()
    {
        SharedInstance = this;
    }

    // an inactive copy, or null when all of them play
    public GameObject GetPooledObject()
    {
        foreach (GameObject _copy in _pooledObjects)
        {
            if (!_copy.activeSelf)
            {
                return _copy;
            }
        }
        return null;
    }

    void Update()
    {
        foreach (GameObject _copy in _pooledObjects)
        {
            if (_copy.activeSelf && !_copy.GetComponent<AudioSource>().isPlaying)
            {
                _copy.SetActive(false);
            }
        }
    }
}
