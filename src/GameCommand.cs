/*
 * Holds the game state, difficulty and match clock, and switches between the main menu and a
 * skirmish by tearing down and rebuilding the map, bars, menus and music. The match clock counts
 * up only in the Skirmish state. Pausing locks camera input and shows the resume menu, and it is
 * ignored on the main menu.
 */
using UnityEngine;

public class GameCommand : MonoBehaviour
{
	public float GameTime;
	public int Difficulty; //0 = peace 1 = normal 2 = warfare

	public bool Paused;

	public GameState CurrentState = GameState.MainMenu;

	public void Init() {
		ChangeState(GameState.MainMenu);
	}

	public void Reset() {
		GameTime = 0;
	}

	public void Update() {
		if(CurrentState == GameState.Skirmish) { 
			GameTime += Time.deltaTime;
		}
	}

	public void ChangeState(GameState SentState) {

		// Unpauses under the old state first, so leaving a paused skirmish unlocks the camera and
		// closes the resume menu.
		PauseGame(false);
		CurrentState = SentState;
		switch(SentState) {
		case GameState.MainMenu: 
			// The main menu shows a map too: the old one is destroyed and a new one is built for
			// scenario 0.
			Arc.MapGen.DestroyMap(); 
			Arc.UICommand.DestroyBars();
			Arc.ScenarioStructure.SelectScenario(0);
			Arc.MapGen.NewMap(); 
			Arc.MenusCommand.MenuStructure.ShowMain();
			Arc.AudioCommand.PlayMusic("Menu");
			StopAllCoroutines();
			break;
		case GameState.Skirmish:
			StopAllCoroutines();
			if(CurrentState == GameState.Skirmish) {
				// An existing map and bars are destroyed before new ones are built, so starting
				// again does not stack a second map.
				Arc.MapGen.DestroyMap(); 
				Arc.UICommand.DestroyBars();
			}
			Arc.MenusCommand.MenuStructure.CloseMenu();
			Arc.MapGen.NewMap(); 
			Arc.UICommand.CreateBars();
			Arc.AudioCommand.PlayMusic("Ambient");
			break;
		}
		
	}

	public void PauseGame(bool SetState) {
		if(CurrentState != GameState.MainMenu) {
			Paused = SetState;
			if(Paused == true) {
				Arc.CameraControl.MouseLocked = true;
				Arc.CameraControl.KeyboardLocked = true;
				Arc.UGUIMain.ShowResumeMenu(true);
			}
			else {
				Arc.CameraControl.MouseLocked = false;
				Arc.CameraControl.KeyboardLocked = false;
				Arc.MenusCommand.MenuStructure.CloseMenu();
				Arc.UGUIMain.ShowResumeMenu(false);
			}
		}
	}
}

public enum GameState {
	MainMenu,
	Skirmish,
	Inactive,
}
