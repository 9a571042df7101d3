/*
 * A serializable name paired with an array of tile objects, editable in the Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class Loop
{
    public string loopName = string.Empty;
    public GameObject[] tiles;
}
