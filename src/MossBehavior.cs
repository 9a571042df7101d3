/*
 * Covers a polygon-shaped obstacle with moss leaves and tracks how many of them have been trimmed.
 * On Awake it scatters leaf clones over the collider's bounds and tints each one from the sprite
 * pixel under it. It then adds top and flower clones at marker points and has every leaf look for
 * the leaves above it. When the base class activates the phase, the leaves get this object as
 * their manager and start fading in, and a trimmer is spawned. A half-second poll then compares
 * the count that leaves report through RemoveLeaf against the completion fraction before advancing
 * the phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cinemachine;
using Ink.Runtime;

public class MossBehavior : _ObstacleBehavior
{
    [Header("Game Objects")]
    public MossLeafContainer mossLeaf;
    public MossLeafContainer mossTops;
    public MossLeafContainer mossFlowers;
    [Header("Moss Trimmer")]
    public GameObject mossTrimmer;
    GameObject _trim;
    [Header("My Components")]
    public SpriteRenderer _art;
    public PolygonCollider2D _col;
    Rigidbody2D _rig;

    [Header("Moss Generation")]
    public float offsetScaleMin = 1f;
    public float offsetScaleMax = 2f;
    int totalLeaves;
    int trimmedLeaves;
    float offset;
    [Range(0, 1)] public float completionPerecent = 0.9f;
    public GameObject mossParent;
    public GameObject[] _mossTopPoints;
    public GameObject[] _mossFlowerPoints;

    List<GameObject> _myLeaves = new List<GameObject>();

    void Awake()
    {
        thisObstacle = "moss";

        _art = GetComponent<SpriteRenderer>();
        _col = GetComponent<PolygonCollider2D>();

        _rig = GetComponent<Rigidbody2D>();
        // Taking the body out of the simulation keeps the obstacle itself from moving or colliding
        // under physics.
        _rig.simulated = false;

        if(mossLeaf == null)
            print("WARNING: NO MOSS LEAVES ASSIGNED!");

        // GenerateMoss reads _col and _art, so it has to run after the GetComponent calls above.
        GenerateMoss();

        // The list built by GenerateMoss is replaced by the children of mossParent, so totalLeaves
        // counts every child there, including any that existed before Awake.
        _myLeaves.Clear();
        foreach(Transform child in mossParent.transform)
        {
            _myLeaves.Add(child.gameObject); 
        }

        totalLeaves = _myLeaves.Count;
    }

    /// <summary>
    /// Runs once, when the base Update sees this phase become active; passing gameObject as the
    /// manager is what lets each leaf call RemoveLeaf here when it is trimmed.
    /// </summary>
    protected override void SetPhaseActive(bool phaseActive)
    {
        _PhaseActive = phaseActive;

        foreach(GameObject leaf in _myLeaves)
        {
            leaf.GetComponent<MossLeafBehavior>().enabled = true;
            leaf.GetComponent<MossLeafBehavior>().SetPhaseActive(_PhaseActive, gameObject);
        }

        _trim = Instantiate(mossTrimmer);
        // Starts the half-second completion poll, which reschedules itself until
        // CheckForCompletion advances the phase.
        StartCoroutine(LoopCheck());
    }

    // Converts world space to texture space using a sprite as a reference.
    public Vector2 TextureSpaceCoord(Vector3 worldPos)
    {
        float ppu = _art.sprite.pixelsPerUnit; // pixels per unit
        Vector2 local = transform.InverseTransformPoint(worldPos) * ppu; // scaling world space into local space using pixels per unit
        Vector2 pivot = new Vector2(_art.sprite.rect.x, _art.sprite.rect.y) + _art.sprite.pivot; // makes the center of the sprite local origin
        Vector2 t = pivot + local; // apply pivot and local space for texture space
        // Example: with 100 pixels per unit, a point 0.5 units right of the origin gives local
        // (50, 0); with the sprite rect at (0, 0) and pivot (64, 64), t is (114, 64).
        return t;
    }
    /// <summary>
    /// Same mapping as TextureSpaceCoord divided by the texture size, so (114, 64) on a 256 by 256
    /// texture becomes about (0.45, 0.25).
    /// </summary>
    public Vector2 TextureSpaceUV(Vector3 worldPos)
    {
        Texture2D tex = _art.sprite.texture;
        Vector2 t = TextureSpaceCoord(worldPos);
        Vector2 uv = t;
        uv.x /= tex.width; // normalizing U
        uv.y /= tex.height; // normalizing V
        return uv;
    }

    public void GenerateMoss()
    {
        if(Application.isPlaying)
        {
            _myLeaves.Clear();

            float x1 = _col.bounds.min.x;
            float y1 = _col.bounds.min.y;
            float x2 = _col.bounds.max.x;
            float y2 = _col.bounds.max.y;

            // The x step reuses whatever offset the last inner iteration drew, so columns are
            // spaced as unevenly as rows.
            for (float x = x1; x <= x2; x += offset)
            {
                for (float y = y2; y >= y1; y -= offset)
                {
                    // Each grid step is redrawn: with the default range 1 to 2 times 1/16, steps
                    // fall between 0.0625 and 0.125 world units.
                    offset = (Random.Range(offsetScaleMin, offsetScaleMax) * 0.0625f);

                    // The half-step shift samples inside the cell rather than at its corner; the
                    // loop walks the whole bounding box, and points outside the polygon are
                    // skipped.
                    Vector2 _point = new Vector2(x+(offset/2), y+(offset/2));
                    if(_col.OverlapPoint(_point))
                    {
                        GetImageColor(_point);
                    }
                }
            }
            if(_mossTopPoints.Length > 0 && mossTops._leaves.Length > 0)
            {
                foreach(GameObject point in _mossTopPoints)
                {
                    GameObject prefab = mossTops._leaves[Random.Range(0, mossTops._leaves.Length)];
                    GameObject clone = Instantiate(prefab, point.transform.position, Quaternion.Euler(0, 0, 0), mossParent.gameObject.transform);
                    _myLeaves.Add(clone);
                }
            }
            if(_mossFlowerPoints.Length > 0 && mossFlowers._leaves.Length > 0)
            {
                foreach(GameObject point in _mossFlowerPoints)
                {
                    GameObject prefab = mossFlowers._leaves[Random.Range(0, mossFlowers._leaves.Length)];
                    GameObject clone = Instantiate(prefab, point.transform.position, Quaternion.Euler(0, 0, 0), mossParent.gameObject.transform);
                    _myLeaves.Add(clone);
                }
            }

            // Hiding the sprite leaves the tinted leaves as the visible moss, while the sprite's
            // texture and collider remain in use.
            _art.enabled = false;

            // Anchors are set up only after every leaf has been spawned, because each leaf
            // searches for the other leaves above it.
            foreach(GameObject leaf in _myLeaves)
            {
                leaf.GetComponent<MossLeafBehavior>().EstablishAnchor();
            }
        }
    }

    public void DestroyMoss()
    {
        // Children are copied out first so that destroying them does not change the hierarchy
        // being enumerated; DestroyImmediate also works outside play mode.
        List<GameObject> _myChildLeaves = new List<GameObject>();
        foreach(Transform child in mossParent.transform)
        {
            _myChildLeaves.Add(child.gameObject); 
        }

        foreach(GameObject child in _myChildLeaves)
        {
            DestroyImmediate(child);
        }
        _myChildLeaves = null;
        _myLeaves.Clear();
    }

    void GetImageColor(Vector2 point)
    {
        Texture2D _texture = _art.sprite.texture;
        Vector2 _texturePoint = TextureSpaceCoord(point);
        // The texture coordinate is truncated to whole pixels for GetPixel.
        Color _color = _texture.GetPixel((int)_texturePoint.x, (int)_texturePoint.y);
        GameObject _leafChosen = mossLeaf._leaves[Random.Range(0, mossLeaf._leaves.Length )];
        // Gives each leaf one of four quarter-turn orientations.
        float[] rotation = {0, 90, 180, 270};
        GameObject _clone = Instantiate(_leafChosen, point, Quaternion.Euler(0, 0, rotation[Random.Range(0, rotation.Length)]), mossParent.gameObject.transform);
        _clone.GetComponent<SpriteRenderer>().color = _color;
        _myLeaves.Add(_clone);
    }

    protected override void myUpdate()
    {
        
    }

    private bool IsEqualTo(Color color, Color other)
    {
        if(color.r == other.r && color.g == other.g && color.b == other.b && color.a == other.a)
            return true;

        return false;
    }

    IEnumerator LoopCheck()
    {
		yield return new WaitForSeconds(0.5f);
        CheckForCompletion();
    }

    public void CheckForCompletion()
    {
        // Completion needs strictly more than the fraction: with 200 leaves and 0.9, 181 trims are
        // needed, since 180 is not greater than 180.
        if(trimmedLeaves > totalLeaves * completionPerecent)
        {
            // Every leaf still present is trimmed at once; leaves that are already trimmed skip
            // the work through their IsTrimmed flag.
            foreach(GameObject leaf in _myLeaves)
            {
                if(leaf != null)
                    leaf.GetComponent<MossLeafBehavior>().Trim();
            }
            StartCoroutine(DestroyTrimmer());
            _labor.AdvancePhase();
        }
        else
        {
            StartCoroutine(LoopCheck());
        }
    }

    /// <summary>
    /// Leaf trim routines call this only after setting IsTrimmed, so each leaf is counted once.
    /// </summary>
    public void RemoveLeaf()
    {
        trimmedLeaves++;
    }
    
    /// <summary>
    /// The trimmer is removed one second after completion.
    /// </summary>
    IEnumerator DestroyTrimmer()
    {
        yield return new WaitForSeconds(1);
        Destroy(_trim);
    }
}
