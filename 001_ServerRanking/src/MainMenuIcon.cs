/*
 * Tags a main-menu GameObject with the button type it represents.
 */
using UnityEngine;

public class MainMenuIcon : MonoBehaviour {

	public View_MainMenu.ButtonType type;	//誰か特定するための変数
}
