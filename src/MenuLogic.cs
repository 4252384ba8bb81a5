/*
 * Runs the front-end menus by keeping one menu prefab instance at a time as a child of the GUI
 * camera. Start loads six prefabs from Resources and opens either the title screen or, if
 * GlobalSettings.SkipToCharScreen is set, character select. ScreenTransition destroys the current
 * menu, creates the named one, records the state and points its UIAnchor at the GUI camera.
 */
using UnityEngine;

public class MenuLogic : MonoBehaviour
{
	/// <summary>
	/// Must be assigned before Start runs; every menu is parented to it and anchored to its Camera.
	/// </summary>
	public GameObject guiCam;
	
	private enum eMenuStates
	{
		MS_Title,
		MS_CharacterSelect,
		MS_Settings,
		MS_Credits,
		MS_Tutorial,
		MS_Loading,
		MS_Max
	};
	
	private GameObject titleMenu;
	private GameObject characterMenu;
	private GameObject creditsMenu;
	private GameObject currentMenu;
	private GameObject settingsMenu;
	private GameObject tutorialsMenu;
	private GameObject loadingScreen;
	private eMenuStates eCurrentState;

	// Use this for initialization
	void Start()
	{
		Screen.showCursor = false;
		titleMenu = Resources.Load("Menus/TitleScreen") as GameObject;
		characterMenu = Resources.Load("Menus/CharacterSelectScreen") as GameObject;
		creditsMenu = Resources.Load("Menus/CreditsScreen") as GameObject;
		settingsMenu = Resources.Load("Menus/SettingsScreen") as GameObject;
		tutorialsMenu = Resources.Load("Menus/TutorialMenu") as GameObject;
		loadingScreen = Resources.Load("Menus/LoadingScreen") as GameObject;
		if (GlobalSettings.SkipToCharScreen)
		{
			ScreenTransition("CharacterSelect");
		}
		else
		{
			ScreenTransition("Title");
		}
	}

	public void ScreenTransition(string newScreen)
	{
		Destroy(currentMenu);
		// Screen names are matched as exact strings. "Exit" quits the application instead of
		// opening a menu.
		switch(newScreen)
		{
			case "Title":
			{
				InstantiateMenu(titleMenu);
				eCurrentState = eMenuStates.MS_Title;
				break;
			}
			case "CharacterSelect":
			{
				InstantiateMenu(characterMenu);
				eCurrentState = eMenuStates.MS_CharacterSelect;
				break;
			}
			case "Settings":
			{
				InstantiateMenu(settingsMenu);
				eCurrentState = eMenuStates.MS_Settings;
				break;
			}
			case "Credits":
			{
				InstantiateMenu(creditsMenu);
				eCurrentState = eMenuStates.MS_Credits;
				break;
			}
			case "Tutorial":
			{
				InstantiateMenu(tutorialsMenu);
				eCurrentState = eMenuStates.MS_Tutorial;
				break;
			}
			case "Loading":
			{
				InstantiateMenu(loadingScreen);
				eCurrentState = eMenuStates.MS_Loading;
				break;
			}
			case "Exit":
			{
				Application.Quit();
				break;	
			}
		}
		currentMenu.GetComponentInChildren<UIAnchor>().uiCamera = guiCam.GetComponent<Camera>();
	}

	private void InstantiateMenu(GameObject menu)
	{
		currentMenu = Instantiate(menu, guiCam.transform.position, guiCam.transform.rotation) as GameObject;
		currentMenu.transform.parent = guiCam.transform;
		// Setting transform.parent keeps the world scale, which changes the local scale, so it is
		// reset to one under the camera.
		currentMenu.transform.localScale = Vector3.one;
	}
}
