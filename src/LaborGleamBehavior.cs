/*
 * Sets the Animator's "gleam" flag when Gleam is called. Three seconds later it adds a kinematic
 * Rigidbody2D and a FadeAndDestroyBasic component to the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class LaborGleamBehavior : MonoBehaviour
{
    
    protected Animator _animator;

	private void Awake(){
		_animator = gameObject.GetComponent<Animator>();
	}

    public void Gleam()
    {
        _animator.SetBool("gleam", true);
        StartCoroutine(GleamOver());
    }

    IEnumerator GleamOver()
    {
        yield return new WaitForSeconds(3f);
        var _rig = gameObject.AddComponent<Rigidbody2D>();
        _rig.isKinematic = true;
        gameObject.AddComponent<FadeAndDestroyBasic>();
    }
}
