/*
 * Fills a polygon-shaped pile with random moss leaf prefabs on a jittered grid and runs it as an
 * obstacle phase. Activating the phase enables each leaf and spawns a PileTrimmer, which reports
 * each trimmed leaf through RemoveLeaf. At 90% of the generated count, it trims every remaining
 * leaf, destroys the trimmer after two seconds and advances the labor phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PileManagerBehavior : _ObstacleBehavior {
    [Header("Game Objects")]
    public MossLeafContainer pileLeaf;
    public GameObject pileParent;

    [Header("Leaf Trimmer")]
    public GameObject leafTrimmer;
    private GameObject _trim;

    [Header("My Components")]
    public PolygonCollider2D _col;
    private Rigidbody2D _rig;

    [Header("Leaf Generation")]
    public float offsetScaleMin = 1f;
    public float offsetScaleMax = 2f;
    private float offset;
    private List<GameObject> _myLeaves = new List<GameObject>();

    private int totalLeaves;
    private int trimmedLeaves;

    private bool pileComplete;

    void Awake() {
        thisObstacle = "pile";

        _col = GetComponent<PolygonCollider2D>();
        _rig = GetComponent<Rigidbody2D>();
        _rig.simulated = false;

        if (pileLeaf == null) {
            print("WARNING: NO MOSS LEAVES ASSIGNED!");
        }

        GenerateLeaves();

        // The list is rebuilt from every child of pileParent, so leaves already placed in the
        // scene are included. totalLeaves still holds only the generated count.
        _myLeaves.Clear();

        foreach (Transform _child in pileParent.transform) {
            _myLeaves.Add(_child.gameObject);
        }

    }

    //----PHASE ACTIVATION----
    protected override void SetPhaseActive (bool phaseActive) {
        _PhaseActive = phaseActive;
        foreach(GameObject child in _myLeaves) {
            child.GetComponent<MossLeafBehavior>().enabled = true;
            child.GetComponent<MossLeafBehavior>().SetPhaseActive(_PhaseActive, this.gameObject);
        }

        // Each activation spawns a fresh trimmer, and _trim keeps only the latest one.
        _trim = Instantiate(leafTrimmer);
        _trim.GetComponent<PileTrimmer>().AssignManager(this.gameObject);
    }

    //----LEAF GENERATION----
    private void GenerateLeaves() {

        if (Application.isPlaying) {
            _myLeaves.Clear();

            // Scans the collider's bounding box downward column by column. The step is the latest
            // random offset, 0.0625 to 0.125 units with default settings, and a leaf spawns only
            // where the shifted point lies inside the polygon.
            float minX = _col.bounds.min.x;
            float minY = _col.bounds.min.y;
            float maxX = _col.bounds.max.x;
            float maxY = _col.bounds.max.y;

            // For each row
            for (float row = minX; row <= maxX; row += offset) {
                // For each column
                for (float col = maxY; col >= minY; col -= offset) {
    
                    // Grab a random size offset
                    offset = Random.Range(offsetScaleMin, offsetScaleMax) * 0.0625f;
    
                    // Work out the world position
                    Vector2 worldPos = new Vector2(row + offset/2, col + offset/2);
    
                    // Check if it's within the polygon collider
                    if (_col.OverlapPoint(worldPos)) {
                        GameObject _leaf = pileLeaf._leaves[Random.Range(0, pileLeaf._leaves.Length)];

                        // Instantiate the leaf
                        var obj = Instantiate(_leaf, worldPos, Quaternion.Euler(0,0,0),
                            pileParent.gameObject.transform);

                        _myLeaves.Add(obj);
                    }
            
                }
            }

            totalLeaves = _myLeaves.Count;
        }
    }

    //Called by PileTrimmer when a leaf is trimmed
    public void RemoveLeaf() {
        if (!pileComplete) {
            trimmedLeaves++;
            // With 100 generated leaves the pile completes on the 90th trim. pileComplete keeps
            // later calls, including those from the sweep below, from counting or advancing again.
            if (trimmedLeaves >= (totalLeaves * 0.90f)) {
                foreach (GameObject _leaf in _myLeaves) {
                    _trim.GetComponent<PileTrimmer>().Trim(_leaf);
                }

                pileComplete = true;
                StartCoroutine(DestroyTrimmer());

                _labor.AdvancePhase();
            }
        }
    }

    IEnumerator DestroyTrimmer() {
        // The delay lets the sweep's trim coroutines, which wait at least 0.1 seconds, run before
        // the trimmer is destroyed.
        yield return new WaitForSeconds(2);
        Destroy(_trim);
    }
}
