using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types one story line into its Text a character at a time, then lets the dialogue manager show
/// the choices once.
/// </summary>
public class TypewriterTextBehavior : MonoBehaviour
{
    public string lineText;
    public float typeSpeed = 0.03f;

    public void TypeText(GameObject manager)
    {
        StartCoroutine(Type(manager.GetComponent<SceneDialogueManager>()));
    }

    IEnumerator Type(SceneDialogueManager _dialogue)
    {
        Text _text = GetComponent<Text>();
        for (int i = 0; i <= lineText.Length; i++)
        {
            _text.text = lineText.Substring(0, i);
            yield return new WaitForSeconds(typeSpeed);
        }
        if (!_dialogue.CanDisplayChoices)
        {
            _dialogue.CanDisplayChoices = true;
            _dialogue.DisplayChoices();
        }
    }
}
