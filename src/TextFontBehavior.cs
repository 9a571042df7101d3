/*
 * Each frame, sets a Text's font to either its original font or the built-in Arial, according to
 * the pause menu's isNormalFont flag. The menu is found by the "_pause" tag while not yet known.
 * Texts tagged "_textBubble" also switch between 24 and 36 point.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFontBehavior : MonoBehaviour
{
	[HideInInspector]
	public PauseMenuBehavior _menu;
	private Text _text;
	bool isNormalText;
	private Font _myFont,
					_standardFont;
	
	private void Awake(){
		_text = gameObject.GetComponent<Text>();
		_myFont = _text.font;
		_standardFont = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
	}

	public virtual void CheckMenu(){
		_menu = GameObject.FindGameObjectWithTag("_pause").GetComponent<PauseMenuBehavior>();
	}

	private void Update(){
		if(_menu == null){CheckMenu();}

		// These branches only copy the menu flag into isNormalText.
		if(isNormalText == false && _menu.isNormalFont == true){
			isNormalText = true;
		}else if(isNormalText == true && _menu.isNormalFont == false){
			isNormalText = false;
		}

		if(isNormalText == true)
		{
			_text.font = _standardFont;
		}
		else
		{
			_text.font = _myFont;
		}
		if(gameObject.tag == "_textBubble"){
			if(isNormalText){
				_text.fontSize = 24;
			}else{
				_text.fontSize = 36;
			}
		}
	}
}
