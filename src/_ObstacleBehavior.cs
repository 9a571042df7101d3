/*
 * Base for obstacles bound to a phase: each frame, once the puzzle is active and the labor's
 * current phase equals _myPhase, it activates the phase once and then calls myUpdate every frame.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cinemachine;

public class _ObstacleBehavior : MonoBehaviour
{
    protected LaborBehavior _labor;
    protected bool _PhaseActive;
    protected bool _PuzzleActive;

    [HideInInspector] public string thisObstacle;

    [Range(1, 6)] public int _myPhase = 2;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void AssignLabor(LaborBehavior myLabor)
    {
        _labor = myLabor;
    }

    public void UpdatePuzzleState(bool puzzleState)
    {
        _PuzzleActive = puzzleState;
    }

    public bool _thisPhaseActive
    {
        get
        {
            // Requires AssignLabor to have run before the puzzle becomes active.
            if(_labor._phase == _myPhase)
                return true;

            return false;
        }
    }

    void Update()
    {
        if(_PuzzleActive)
        {
            // Overrides must set _PhaseActive, or this call repeats on every frame.
            if(_thisPhaseActive && _PhaseActive == false)
                SetPhaseActive(true);

            if(_thisPhaseActive && _PhaseActive)
                myUpdate();
        }
    }
    
    protected virtual void myUpdate()
    {

    }

    protected virtual void SetPhaseActive(bool phaseActive)
    {
        _PhaseActive = phaseActive;
    }
}
