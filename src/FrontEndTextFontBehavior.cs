/*
 * Points the inherited _menu field at the PauseMenuBehavior on the object tagged _mainMenu.
 */
using UnityEngine;

public class FrontEndTextFontBehavior : TextFontBehavior{
    public override void CheckMenu()
    {
        _menu = GameObject.FindGameObjectWithTag("_mainMenu").GetComponent<PauseMenuBehavior >();
    }
}
