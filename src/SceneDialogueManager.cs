/*
 * Plays Ink stories for a scene in two modes. In normal mode, each line is typed into the dialogue
 * panel over a backdrop that fades in. In text-message mode, each line becomes a phone bubble in a
 * new panel, and earlier panels receive spacers sized from an off-screen measuring bubble.
 * StartStory hides the continue button through SceneProgressionManager, parses the asset, and
 * DisplayStory continues through every available line. DisplayChoices shows a single choice button
 * or, when no choices remain, ends the story. EndStory fades out, raises dialogueHasEnded, asks
 * LaborBehavior to show examines and allows continuing. LaborBehavior starts the second asset
 * through StartAfterStory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ink.Runtime;
using UnityEngine.Events;

public class SceneDialogueManager : MonoBehaviour
{

	#region headerProperties


	[Header("Game Objects")]
	public LaborBehavior _labor;

	[Header("Dialogues")]
	[SerializeField]
	public TextAsset[]			  _dialogues;
	public Story			   		  _story;
	/// <summary>
	/// Backdrop of the dialogue panel; Start zeroes its alpha and StartStory fades it in.
	/// </summary>
	Image								  _image;

	[Header("HUD Assets")]
	[SerializeField]
	Canvas		   	   _canvas;
	[SerializeField]
	GameObject			  _textParent;
	[SerializeField]
	GameObject 		   _scratchParent;
	[SerializeField]
	Text							 _text;
	[SerializeField]
  Button								 _button;
	[SerializeField]
	Image 							 _arrow;
	[SerializeField]
	GameObject			 _dialoguePanel;
	[SerializeField]
	GameObject			  _choicePanel;
	public enum FadeDirection
	{
		In,
		Out
	}
	public Choice 			   _currentChoice;

	[Header("Text Messages")]
	[SerializeField]
	GameObject		   		 _textBubble;
	[SerializeField]
	GameObject 				 _textBuffer;
	public AudioSource 	 _sfx_msgAlert;
	public AudioSource 		_sfx_newLine;
	public GameObject 		_phoneWallpaper;
	public GameObject 		  _phoneAlert;
	/// <summary>
	/// Every phone panel created so far. Each new line adds a spacer to all of them, and ClearText
	/// fades all of them out.
	/// </summary>
	List<GameObject> _dialoguePanels = new List<GameObject>();
	/// <summary>
	/// Together these choose the startup path in Start.
	/// </summary>
	public bool IsTextMessage,
				IsFinalText;

	private MusicManagerBehavior _music;

	[Header("Laments")]
	public bool isLament;

	[Header("Fonts")]
	[SerializeField]
	Font altFont;

	[HideInInspector]
	public bool CanDisplayChoices;
	public UnityEvent dialogueHasEnded;
	[HideInInspector]
	public bool DialogueIsActive;
	SceneProgressionManager _prog;
	/// <summary>
	/// Spacer height for the latest phone line, computed in DisplayLine.
	/// </summary>
	float h;

	#endregion
	Button _myButton;
	public float startingDelay = 0.5f;
	public Color backgroundColor = Color.black;
	public float fadeSpeed = 0.45f;
	/// <summary>
	/// SceneProgressionManager must sit on the same object. In the final-text case, the alert is
	/// hidden and the phone sequence starts at once. In other text-message scenes, only the alert
	/// sound plays and the sequence waits for a startPhoneMessage call. In normal mode, the first
	/// story starts directly.
	/// </summary>
	private void Start()
	{
		_prog = GetComponent<SceneProgressionManager>();
		_image = _dialoguePanel.GetComponent<Image>();
		var tempColor = _image.color;
		tempColor.a = 0f;
		_image.color = tempColor;

		_button.GetComponent<Image>().enabled = false;
  		_button.GetComponent<Button>().interactable = false;

		if(IsTextMessage && IsFinalText){
			_phoneAlert.SetActive(false);
			startPhoneMessage();
		}else if(IsTextMessage && IsFinalText == false){
			_sfx_msgAlert.Play();
		}
		else if (!IsTextMessage){
			StartCoroutine(StartStory(_dialogues[0]));
		}
	}
	public void StartAfterStory(){
		// Requires at least two dialogue assets.
		StartCoroutine(StartStory(_dialogues[1]));
	}

	public void startPhoneMessage(){
		StartCoroutine(phoneMessage());
	}

	/// <summary>
	/// Sequence: the alert is disabled and faded (skipped for the final text), then after 0.5 s the
	/// wallpaper fades, and after another 0.5 s music starts and the first story begins.
	/// MusicManagerBehavior must be on this object.
	/// </summary>
	IEnumerator phoneMessage(){
		if(IsFinalText == false){
			_phoneAlert.GetComponent<Button>().interactable = false;
			StartCoroutine(Fade(_phoneAlert.GetComponent<Image>(), FadeDirection.Out));
			StartCoroutine(FadeText(_phoneAlert.GetComponentInChildren<Text>(), FadeDirection.Out));
		}
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(Fade(_phoneWallpaper.GetComponent<Image>(), FadeDirection.Out));
		yield return new WaitForSeconds(0.5f);
		_music = gameObject.GetComponent<MusicManagerBehavior>();
		_music.playMusic();
		StartCoroutine(StartStory(_dialogues[0]));
	}

	/// <summary>
	/// Out runs alpha from 1 down past 0 and then disables the image; In enables it first and runs
	/// up past 1. Alpha changes by 1 / fadeSpeed per second, so with 0.45 a fade takes about
	/// 0.45 s.
	/// </summary>
	IEnumerator Fade(Image img, FadeDirection direction  )
	{
		float alpha = (direction == FadeDirection.Out)? 1 : 0;
		float fadeEndValue = (direction == FadeDirection.Out)? 0 : 1;
		if (direction == FadeDirection.Out)
		{
			while (alpha >= fadeEndValue)
			{
				SetColorImage(img, ref alpha, direction);
				yield return null;
			}
			img.enabled = false;
		}
		else
		{
			img.enabled = true; 
			while (alpha <= fadeEndValue)
			{	
				SetColorImage (img, ref alpha, direction);
				yield return null;
			}
		}
	}

	/// <summary>
	/// Same stepping as Fade, applied to a Text.
	/// </summary>
	IEnumerator FadeText(Text txt, FadeDirection direction  )
	{
		float alpha = (direction == FadeDirection.Out)? 1 : 0;
		float fadeEndValue = (direction == FadeDirection.Out)? 0 : 1;
		if (direction == FadeDirection.Out)
		{
			while (alpha >= fadeEndValue)
			{
				SetColorText(txt, ref alpha, direction);
				yield return null;
			}
			txt.enabled = false;
		}
		else
		{
			txt.enabled = true;
			while (alpha <= fadeEndValue)
			{	
				SetColorText (txt, ref alpha, direction);
				yield return null;
			}
		}
	}

	void SetColorImage(Image img, ref float alpha, FadeDirection direction){
		if (img != null)
		{
			img.color = new Color (img.color.r, img.color.g, img.color.b, alpha);
			// Image fades divide by fadeSpeed, as text fades do.
			alpha += Time.deltaTime * (1 / fadeSpeed) * (direction == FadeDirection.Out?-1:1);
		}
	}

	void SetColorText(Text txt, ref float alpha, FadeDirection direction){
		if (txt != null)
		{
			txt.color = new Color (txt.color.r, txt.color.g, txt.color.b, alpha);
			// Here 1 / 0.45 gives about 2.2 alpha per second, so text fades in about 0.45 s.
			// fadeSpeed must not be zero.
			alpha += Time.deltaTime * (1 / fadeSpeed) * (direction == FadeDirection.Out?-1:1);
		}
	}

	public void StartNewStory (TextAsset _dialogue)
	{
		StartCoroutine(StartStory(_dialogue));
	}
	IEnumerator StartStory (TextAsset _dialogue)
	{
		// The continue panel is hidden before anything else. The startingDelay wait gives the
		// backdrop fade time to run before the Ink JSON is parsed.
		_prog.DisallowContinue();
		DialogueIsActive = true;
		if(!IsTextMessage){StartCoroutine(Fade(_image, FadeDirection.In));}
		yield return new WaitForSeconds(startingDelay);
		_story = new Story(_dialogue.text);

		DisplayStory();
	}

	void DisplayStory ()
	{
		// Normal mode clears both panels. Phone mode clears only the choice panel, so the earlier
		// bubbles stay on screen.
		if(IsTextMessage==false){RemoveOnScreenText();}
		else{
			int children = _choicePanel.transform.childCount;
			for (int i = children - 1; i >= 0; i--)
			{
				Destroy(_choicePanel.transform.GetChild(i).gameObject);
			}
		}

		if (_story != null)
		{
			// All available lines are read in one pass, and each line gets its own DisplayLine
			// coroutine, so these run side by side.
			while (_story.canContinue)
			{
				string _text = _story.Continue();
				// Removes the newline that Ink adds at the end of each line.
				_text = _text.Trim();
				StartCoroutine(DisplayLine(_text));
			}
		}
	}

	public void DisplayChoices(){
		// Exactly one choice enables the button, records the choice and adds an arrow. With no
		// choices left, the story ends.
		if(_story.currentChoices.Count == 1){
			_button.GetComponent<Image>().enabled = true;
  			_button.GetComponent<Button>().interactable = true;
			_currentChoice = _story.currentChoices[0];

			DisplayArrow();
		}
		else if(_story.currentChoices.Count > 1)
		{
			for (int i = 0; i < _story.currentChoices.Count; i++)
			{
				Choice choice = _story.currentChoices[i];
			}
		}
		else
		{
			StartCoroutine(EndStory(_story));
		}
	}

	public void OnClickChoiceButton() {

		// The button is hidden again before the story continues, so only a later DisplayChoices
		// call brings it back.
		_button.GetComponent<Image>().enabled = false;
  		_button.GetComponent<Button>().interactable = false;

		if (_currentChoice) { 
			_story.ChooseChoiceIndex(_currentChoice.index); 
		}
		DisplayStory();
	}

	public void ClearText(){
		if(IsTextMessage){
			foreach(GameObject g in _dialoguePanels){
				g.GetComponentInChildren<PhoneMessageBehavior>().StartFadeOut();	
			}
		}
	}
	IEnumerator EndStory (Story _story) {
		// The 0.5 s wait lets the backdrop fade before listeners run, examines appear and the
		// continue button is allowed.
		if(!IsTextMessage){StartCoroutine(Fade(_image, FadeDirection.Out));}
		RemoveOnScreenText();
		yield return new WaitForSeconds (0.5f);
		dialogueHasEnded.Invoke();
		DialogueIsActive = false;
		TurnOnExamines();
		_prog.AllowContinue();
	}

	void TurnOnExamines(){
		if(!IsTextMessage && _labor != null){
			_labor.TurnOnExamines();
		}
	}
   	IEnumerator DisplayLine (string _line)
	{
		CanDisplayChoices = false;

		if(IsTextMessage){
			// In phone mode, a frame is skipped before the measuring bubble is built.
			yield return null;

			var _mockBubble = Instantiate(_textBubble, _scratchParent.transform);
			var _storyText = _mockBubble.GetComponentInChildren<Text>();

			_storyText.text = _line;

			// Waiting for the end of the frame lets the layout size the measuring bubble before
			// sizeDelta is read.
			yield return new WaitForEndOfFrame();

			// Taller bubbles get more padding. Example: height 200 gives h 245, 180 gives 215, 160
			// gives 185 and 100 gives 115.
			if(_mockBubble.GetComponent<RectTransform>().sizeDelta.y > 190){
				h = 45f + _mockBubble.GetComponent<RectTransform>().sizeDelta.y;
			}else if(_mockBubble.GetComponent<RectTransform>().sizeDelta.y > 175){
				h = 35f + _mockBubble.GetComponent<RectTransform>().sizeDelta.y;
			}
			else if(_mockBubble.GetComponent<RectTransform>().sizeDelta.y > 150){
				h = 25f + _mockBubble.GetComponent<RectTransform>().sizeDelta.y;
			}else{
				h = 15f + _mockBubble.GetComponent<RectTransform>().sizeDelta.y;
			}

			var _bubble = Instantiate(_textBubble);
			_storyText = _bubble.GetComponentInChildren<Text>();
			
			_storyText.GetComponent<TypewriterTextBehavior>().lineText = _line;
			
			// Each existing panel receives a spacer of height h for the new bubble.
			if(_dialoguePanels.Count > 0){
				foreach(GameObject _d in _dialoguePanels){
					var	_panelBuffer= Instantiate(_textBuffer);
					_panelBuffer.gameObject.transform.SetParent(_d.transform, false);
					_panelBuffer.GetComponent<PhoneBufferBehavior>().SetHeight(h);
				}
			}

			yield return new WaitForSeconds (1f);


			// The new panel is a clone of the _dialoguePanel template, placed at the template's
			// position.
			GameObject _panel = Instantiate(_dialoguePanel);
			_panel.transform.SetParent(_textParent.transform);
			_panel.transform.position = _dialoguePanel.transform.position;

			_dialoguePanels.Add(_panel);

			// Moves the bubble root, the Text's parent, into the new panel. Typing starts only
			// after that move.
			_storyText.transform.parent.gameObject.transform.SetParent(_panel.transform, false);
			Destroy(_mockBubble);
			_storyText.GetComponent<TypewriterTextBehavior>().TypeText(this.gameObject);

			_sfx_newLine.Play();

		}else{
			var _storyText = Instantiate(_text);
			// Only the first tag of the current line is checked; "alt" switches the line to
			// altFont.
			List<string> tags = _story.currentTags;

			if(tags.Count > 0)
			{
				if(tags[0] == "alt")
				{
					_storyText.font = altFont;
				}
			}

			_storyText.GetComponent<TypewriterTextBehavior>().lineText = _line;
			_storyText.GetComponent<TypewriterTextBehavior>().TypeText(this.gameObject);
			_storyText.gameObject.transform.SetParent(_dialoguePanel.transform, false);
		}
	}

	/// <summary>
	/// Clones the arrow into the choice panel and turns off forced height expansion on its layout
	/// group.
	/// </summary>
	Image DisplayArrow(){
		Image _arrowImage = Instantiate(_arrow);
		_arrowImage.transform.SetParent(_choicePanel.transform, false);
		HorizontalLayoutGroup horizLayout = _arrowImage.GetComponent<HorizontalLayoutGroup>();
		horizLayout.childForceExpandHeight = false;

		return _arrowImage;
	}


	void RemoveOnScreenText(){
		int children = _dialoguePanel.transform.childCount;
		// Children are visited by index from the end and removed with Destroy.
		for (int i = children - 1; i >= 0; i--)
		{
			Destroy(_dialoguePanel.transform.GetChild(i).gameObject);
		}
		int children1 = _choicePanel.transform.childCount;
		for (int i = children1 - 1; i >= 0; i--)
		{
			Destroy(_choicePanel.transform.GetChild(i).gameObject);
		}
	}
}
