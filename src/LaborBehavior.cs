/*
 * Runs one labor puzzle scene. Awake picks a random reveal clip, maps the labor enum to a display
 * title, gives each obstacle a reference to this component and clears the HUD text.
 * PlayerStartLabor waits two seconds, activates the obstacles and types the instruction for the
 * obstacle whose phase equals _phase. Each AdvancePhase call counts _phase down, and at zero the
 * art sprite brightens. Once the puzzle is active and that fade has finished, Update lights the
 * yard lights once and runs EndLabor. EndLabor reveals the title and gleams, then either starts
 * the second dialogue or reports completion to SceneProgressionManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class LaborBehavior : MonoBehaviour
{
	#region ExpandedInfo
	[Header("Game Objects")]
	public GameObject _player;
	public GameObject _nameText;
	public LaborName _laborName;
	/// <summary>
	/// Filled in Awake from _laborName; if the enum value matches none of the listed cases, the
	/// title stays null.
	/// </summary>
	protected string _laborTitle;
	public GameObject[] _examines;

	[Header("Progression")]
	public GameObject _progression;
	public int laborNumber;

	public GameObject[] _lights;
	[Header("Labor Art")]
	public GameObject _art;
	public GameObject[] _gleam;

	[Header("HUD Elements")]
	public GameObject _hudWidget;
	Text _hudText;
	/// <summary>
	/// fullText is the instruction being typed and currentText the prefix shown so far; typeText
	/// compares the two so that identical text is not retyped.
	/// </summary>
	private string fullText,
				   currentText;


	[Header("Labor Obstacles")]
	public GameObject[] _obstacles;


	[Header("Labor Reveal")]
	public AudioClip[] _reveals;
	AudioSource _audio;
	AudioClip _myReveal;


	[Header("Scene Dialogue")]
	public GameObject _dialogue;

	/// <summary>
	/// Set only through UpdateState, which also pushes the value to every obstacle.
	/// </summary>
	protected bool IsPuzzleActive;
	/// <summary>
	/// Set by Update when the labor finishes. From then on Update stops firing, and
	/// PlayerStartLabor and TurnOnExamines take their completed branches.
	/// </summary>
	protected bool laborComplete;

	[HideInInspector]
	public ObstacleState _currentObstacle;
	/// <summary>
	/// Counts down. Obstacles whose _myPhase equals it supply the current instruction, and reaching
	/// 0 starts the art fade.
	/// </summary>
	[Range(0, 6)]
	public int _phase = 2;
	private UnityEvent OnLaborComplete = new UnityEvent();
	public float _typeSpeed = 0.05f;
	
	/// <summary>
	/// Fade duration in seconds, set by StartFadeIn.
	/// </summary>
	float t;
	bool FadeComplete;

	#endregion
	/// <summary>
	/// Runs after Awake and fills missing references by tag. A reference set in the Inspector is
	/// kept as is.
	/// </summary>
	private void Start(){
		if(_player == null){
			_player = GameObject.FindWithTag("Player");
		}

		if(_dialogue == null){
			_dialogue = GameObject.FindWithTag("GameController");
		}
	}
	private void Awake()
	{
		_audio = GetComponent<AudioSource>();
		if(_reveals.Length > 0)
		{
			// The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1
			// can be picked. With no clips, _myReveal stays null.
			_myReveal = _reveals[Random.Range(0, _reveals.Length)];
		}

		if(_laborName == LaborName.lion)
		{
			_laborTitle = "The Lion";
		}
		else if(_laborName == LaborName.hydra)
		{
			_laborTitle = "The Hydra";
		}
		else if(_laborName == LaborName.hind)
		{
			_laborTitle = "The Hind";
		}
		else if(_laborName == LaborName.boar)
		{
			_laborTitle = "The Boar";
		}
		else if(_laborName == LaborName.river)
		{
			_laborTitle = "The River";
		}
		else if(_laborName == LaborName.bird)
		{
			_laborTitle = "The Bird";
		}
		else if(_laborName == LaborName.bull)
		{
			_laborTitle = "The Bull";
		}
		else if(_laborName == LaborName.mare)
		{
			_laborTitle = "The Mare";
		}
		else if(_laborName == LaborName.queen)
		{
			_laborTitle = "The Queen";
		}
		else if(_laborName == LaborName.sun)
		{
			_laborTitle = "The Sun";
		}
		else if(_laborName == LaborName.sky)
		{
			_laborTitle = "The Heavens";
		}
		else if(_laborName == LaborName.hound)
		{
			_laborTitle = "The Hound";
		}

		foreach(GameObject _go in _obstacles){
			_go.GetComponent<_ObstacleBehavior>().AssignLabor(gameObject.GetComponent<LaborBehavior>());
		}

		// _hudWidget must carry a Text component, because typeText writes to it.
		_hudText = _hudWidget.GetComponent<Text>();
		_hudText.text = string.Empty;
	}
	/// <summary>
	/// Example: with _phase 2, one call makes it 1 and shows the phase-1 obstacle's text. A second
	/// call makes it 0, which clears or keeps the text and starts the fade.
	/// </summary>
	public void AdvancePhase(){
		_phase--;
		CheckPhaseText();

		if(_phase == 0){
			StartFadeIn();
		}
	}

	public void StartFadeIn(){
		t = 3f;
		// Example: each frame adds deltaTime / 3 to r, g and b, so a black sprite reaches red 1 in
		// about 3 s and a mid-gray one (0.5) in about 1.5 s.
		StartCoroutine(FadeIn());
	}

	public IEnumerator FadeIn(){
		Color _rgb = _art.GetComponent<SpriteRenderer>().color;
		// Only red is tested; alpha is forced to 1 on every step.
		while (_rgb.r < 1f)
		{
			float alphaOffset = Time.deltaTime / t;
			_rgb = new Color(_rgb.r + alphaOffset, _rgb.g + alphaOffset, _rgb.b + alphaOffset, 1);
			_art.GetComponent<SpriteRenderer>().color = _rgb;
			
			yield return null;
		}
		FadeComplete = true;
	}

	/// <summary>
	/// Maps the thisObstacle string of the obstacle matching _phase to an ObstacleState. If no
	/// obstacle matches, or the string is not listed, _currentObstacle keeps its previous value.
	/// Either way the HUD text is then refreshed.
	/// </summary>
	public void CheckPhaseText(){
		foreach(GameObject _go in _obstacles){
			_ObstacleBehavior _ob = _go.GetComponent<_ObstacleBehavior>();
			if(_phase == _ob._myPhase){
				if(_ob.thisObstacle == "none"){
					_currentObstacle = ObstacleState.none;
					break;
				}
				else if(_ob.thisObstacle == "moss"){
					_currentObstacle = ObstacleState.moss;
					break;
				}
				else if(_ob.thisObstacle == "weed"){
					_currentObstacle = ObstacleState.weed01;
					break;
				}
				else if(_ob.thisObstacle == "rock"){
					print("rock!");
					_currentObstacle = ObstacleState.rock;
					break;
				}
				else if(_ob.thisObstacle == "branch"){
					_currentObstacle = ObstacleState.branch;
				}
				else if(_ob.thisObstacle == "vine"){
					_currentObstacle = ObstacleState.vine;
					break;
				}
				else if(_ob.thisObstacle == "pile"){
					_currentObstacle = ObstacleState.pile;
					break;
				}
			}
		}
		UpdateText();
	}

	/// <summary>
	/// The two-second delay comes before the obstacles are activated and the instruction appears.
	/// </summary>
	IEnumerator turnOnCursor () {
		yield return new WaitForSeconds (2f);
		UpdateState(true);

		CheckPhaseText();
	}

	void Update()
	{
		// Both flags must be set: the puzzle is active and the art fade has finished.
		// laborComplete makes this run only once.
		if(IsPuzzleActive && FadeComplete && laborComplete == false)
		{
			foreach(GameObject _go in _lights){
				_go.GetComponent<YardLightBehavior>().StartTurnOn();
			}
			laborComplete = true;
			PlayerEndLabor();
		}
	}

	public void PlayerStartLabor()
	{
		// On a later start after completion, the puzzle is skipped: the examine objects are shown
		// and the continue button is requested right away.
		if(!laborComplete){
			StartCoroutine(turnOnCursor());
		}else{
			TurnOnExamines();
			_progression.GetComponent<SceneProgressionManager>().LaborComplete();
		}
	}

	private void UpdateState(bool myState){
		IsPuzzleActive = myState;
		foreach(GameObject _go in _obstacles){
			_go.GetComponent<_ObstacleBehavior>().UpdatePuzzleState(IsPuzzleActive);
		}
	}

	public void PlayerEndLabor ()
	{
		StartCoroutine(EndLabor());
	}

	IEnumerator EndLabor ()
	{
		
		// Any moss leaves still in the scene are trimmed before the reveal. When none exist, the
		// array is empty and nothing happens.
		GameObject[] _leftoverLeaves = GameObject.FindGameObjectsWithTag("_labor_moss_leaf");
		if(_leftoverLeaves.Length > 0){
			foreach(GameObject _leaf in _leftoverLeaves){
				_leaf.GetComponent<MossLeafBehavior>().Trim();
			}
		}

		// Timeline from here, in 2 s steps: at 2 s the reveal sound plays and the title fades in;
		// at 4 s the gleams start; at 6 s the title fades out; at 8 s the scene moves on.
		yield return new WaitForSeconds (2f);
		_audio.PlayOneShot(_myReveal);
		_nameText.GetComponent<FadeTextBehavior>().StartFadeIn(_laborTitle);

		yield return new WaitForSeconds (2f);

		foreach(GameObject _go in _gleam){
			_go.GetComponent<LaborGleamBehavior>().Gleam();
		}

		yield return new WaitForSeconds (2f);

		_nameText.GetComponent<FadeTextBehavior>().StartFadeOut();

		yield return new WaitForSeconds (2f);
	
		// With a second dialogue asset, the after-story plays, and completion is then reached
		// through SceneDialogueManager.EndStory. Otherwise examines and the continue button are
		// shown here.
		if(_dialogue.GetComponent<SceneDialogueManager>()._dialogues.Length > 1){
			_dialogue.GetComponent<SceneDialogueManager>().StartAfterStory();
		}else{
			TurnOnExamines();
			_progression.GetComponent<SceneProgressionManager>().LaborComplete();
		}
		// Deactivates the obstacles last, after the scene has been handed on.
		UpdateState(false);
	}

	public void TurnOnExamines(){
		// Does nothing until laborComplete is set, so SceneDialogueManager's call at story end
		// shows examines only once the labor is done.
		if(laborComplete){
			foreach(GameObject _go in _examines){
				_go.GetComponent<ExamineObjScript>().StartFadeIn();
			}
		}
	}

	public void TurnOffExamines(){
		foreach(GameObject _go in _examines){
			_go.GetComponent<ExamineObjScript>().StartFadeOut();
		}
	}

	/// <summary>
	/// Picks the instruction for _currentObstacle. The none state clears the HUD, and states not
	/// listed keep the previous fullText.
	/// </summary>
	void UpdateText() {
		if(_currentObstacle == ObstacleState.none){
			fullText = string.Empty;
		}
		else if(_currentObstacle == ObstacleState.moss){
			fullText = "Clear the moss from the statue.";
		}
		else if(_currentObstacle == ObstacleState.weed01){
			fullText = "Trim the weeds by placing a start point...";
		}
		else if(_currentObstacle == ObstacleState.weed02){
			fullText = "... then click to place a destination.";
		}
		else if(_currentObstacle == ObstacleState.rock){
			fullText = "Smash the rocks to clear them away.";
		}
		else if(_currentObstacle == ObstacleState.vine){
			fullText = "Snip the links to trim the vines.";
		}
		else if(_currentObstacle == ObstacleState.branch){
			fullText = "Click and hold to cut a branch down.";
		}
		else if(_currentObstacle == ObstacleState.nest01){
			fullText = "Gently move nests onto ledges";
		}
		else if(_currentObstacle == ObstacleState.nest02){
			fullText = "... then set it down on a safe ledge.";
		}
	
		StartCoroutine(typeText());
	}

	IEnumerator typeText() {
		if (currentText != fullText) {
			// Goes to Length inclusive so the last Substring is the whole text. Example: "Smash
			// the rocks to clear them away." has 35 characters, so it takes 36 steps, about 1.8 s
			// at 0.05.
			for (int i = 0; i < fullText.Length + 1; i++) {
				currentText = fullText.Substring(0, i);
				_hudText.text = currentText;
				yield return new WaitForSeconds(_typeSpeed);
			}
		}
	}

}
