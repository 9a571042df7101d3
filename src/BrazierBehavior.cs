/*
 * Lights the brazier by enabling its animator and every assigned Light, then after two seconds
 * plays a randomly chosen loop animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrazierBehavior : MonoBehaviour {
    public GameObject[] _lights;

    private Animator _anim;

    void Awake() {
        _anim = GetComponent<Animator>();
    }

    public void TurnOnLights() {
        _anim.enabled = true;
        
        foreach (GameObject _light in _lights) {
            _light.GetComponent<Light>().enabled = true;
        }

        StartCoroutine(LoopAnim());
    }

    IEnumerator LoopAnim() {
        yield return new WaitForSeconds(2);

        // Integer Random.Range excludes its maximum, so this picks 1 to 7, naming states loop1
        // through loop7.
        int _alt = Random.Range(1, 7+1);
        string _anim_name = string.Format("{0}{1}", "loop", _alt.ToString());

        _anim.Play(_anim_name);
    }
}
