/*
 * Controls the continue panel and button. Awake spawns the pause menu, makes the panel transparent
 * and disabled, hides the button and finds SceneDialogueManager on this object. DisallowContinue,
 * which runs when a story starts, fades the panel out and hides the button. AllowContinue, called
 * at story end and from LaborComplete, shows the button. In phone scenes this happens at once. It
 * happens after 0.25 s when the labor is complete or the scene is a lament, and otherwise not at
 * all.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneProgressionManager : MonoBehaviour
{
	
	public enum FadeDirection
	{
		In,
		Out
	}

	[Header("Continue HUD")]
	public GameObject continuePanel;
	public GameObject continueButton;

	SceneDialogueManager _myDialogue;

	Image _image;
	public bool laborComplete;
	[Header("Pause Menu")]
	public GameObject _pauseMenu;
	SceneDialogueManager _dialogue;

	public float fadeSpeed = 0.45f;

	private void Awake(){
		Instantiate(_pauseMenu);
		_image = continuePanel.GetComponent<Image>();
		var tempColor = _image.color;
		tempColor.a = 0f;
		_image.color = tempColor;
		_image.enabled = false;

		continueButton.SetActive(false);

		_myDialogue = GetComponent<SceneDialogueManager>();

	}

	IEnumerator Fade(Image img, FadeDirection direction  )
	{
		float alpha = (direction == FadeDirection.Out)? 1 : 0;

		float fadeEndValue = (direction == FadeDirection.Out)? 0 : 1;

		// A fade-out hides and disables the button before the panel starts fading.
		if(fadeEndValue == 0){ //we are fading out
			continueButton.SetActive(false);
			continueButton.GetComponent<Button>().interactable = false;
		}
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
		// After a fade-in, the button appears 0.25 s later.
		if(fadeEndValue == 1){StartCoroutine(ShowContinueButton());}
	}

	void SetColorImage(Image img, ref float alpha, FadeDirection direction){
		if (img != null)
		{
			img.color = new Color (img.color.r, img.color.g, img.color.b, alpha);
			alpha += Time.deltaTime * (1 / fadeSpeed) * (direction == FadeDirection.Out?-1:1);
		}
	}

	IEnumerator ShowContinueButton(){
		yield return new WaitForSeconds(0.25f);
		continueButton.SetActive(true);
		continueButton.GetComponent<Button>().interactable = true;
	}

	public void LaborComplete(){
		// The flag is set before AllowContinue, so its laborComplete branch applies.
		laborComplete = true;
		AllowContinue();
	}

	public void AllowContinue(){
		if(_myDialogue.IsTextMessage){
			continueButton.SetActive(true);
			continueButton.GetComponent<Button>().interactable = true;
		}
		else if(laborComplete)
		{
			StartCoroutine(ShowContinueButton());
		}else if (_myDialogue.isLament){
			StartCoroutine(ShowContinueButton());
		}
	}

	public void DisallowContinue(){
		StartCoroutine(Fade(_image, FadeDirection.Out));
	}
}
