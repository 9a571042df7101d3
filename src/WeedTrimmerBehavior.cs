/*
 * Moves a circular cutter with the mouse and, while the left button is held, trims the weeds it
 * overlaps on layer 19, at most leavesToTrim per frame. Each trim happens at once rather than
 * after a delay. The weed falls under physics, is sliced into shards, is reported to its
 * WeedManagerBehavior and triggers a pooled sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeedTrimmerBehavior : MonoBehaviour
{
    private CircleCollider2D _col;
    private float myDelay;
    private float sndDelay = 0.1f;

    public int leavesToTrim = 7;

    void Awake()
    {
        _col = GetComponent<CircleCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        
        if (myDelay > 0)
        {
            // myDelay counts down at 0.1 per second and is clamped at zero; nothing here sets it
            // above zero.
            myDelay -= sndDelay * Time.deltaTime;
        }
        else if (myDelay < 0)
        {
            myDelay = 0;
        }
        
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        worldPos.z = -5;
        transform.position = worldPos;

        if (Input.GetMouseButton(0))
        {
            ContactFilter2D filter = new ContactFilter2D();
            filter.useTriggers = true;
            filter.SetLayerMask(1 << 19);

            // The buffer size caps how many weeds one frame can collect.
            Collider2D[] results = new Collider2D[leavesToTrim];
            List<GameObject> _weeds = new List<GameObject>();

            Physics2D.OverlapCollider (_col, filter, results);
            foreach(Collider2D result in results)
            {
                if(result != null && result.gameObject != null)
                {
                    _weeds.Add(result.gameObject);
                }
            }
            foreach(GameObject weed in _weeds)
            {
                Trim(weed);
            }

        }
    }

    public void Trim(GameObject _weed)
    {
        // Expects the hit collider's own GameObject to hold a WeedBehavior whose _myManager was
        // set by the manager's SetPhaseActive.
        WeedBehavior weedScript = _weed.GetComponent<WeedBehavior>();
        // Once the flag is set, repeated hits on the same weed do nothing, so each weed is
        // reported once.
        if(weedScript.IsTrimmed == false)
        {
            weedScript.IsTrimmed = true;
            Rigidbody2D rigidbody = _weed.AddComponent<Rigidbody2D>();
            rigidbody.bodyType = RigidbodyType2D.Dynamic;

            float randomNumber = Random.Range(0.5f, 1.2f);

            rigidbody.gravityScale = randomNumber;

            List<SpriteSlicer2DSliceInfo> m_SlicedSpriteInfo = new List<SpriteSlicer2DSliceInfo>();
            SpriteSlicer2D.ExplodeSprite(_weed, 2, 100f, true, ref m_SlicedSpriteInfo, -1, true);
            if(m_SlicedSpriteInfo.Count == 0)
            {
                // If the sprite did not split, the manager retries the slicing after 0.1 seconds,
                // while the count below still goes ahead now.
                weedScript._myManager.GetComponent<WeedManagerBehavior>().ReTrim(_weed);
            }
            else
            {
                foreach (SpriteSlicer2DSliceInfo slice in m_SlicedSpriteInfo)
                {
                    foreach(GameObject sliceChild in slice.ChildObjects)
                    {
                        sliceChild.gameObject.layer = LayerMask.NameToLayer("_labor_moss_leaf_shard");
                    }
                }
            }
            
            if(weedScript._myManager.GetComponent<WeedManagerBehavior>())
            {
                weedScript._myManager.GetComponent<WeedManagerBehavior>().RemoveWeed(_weed);
            }
            
            GameObject sound = WeedPoolBehavior.SharedInstance.GetPooledObject();
            if (sound != null) 
            {
                sound.SetActive(true);
            }
        }
    }
}
