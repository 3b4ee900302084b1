/*
 * Builds the game's menu screens as Unity objects and turns button presses into game actions. Each
 * Show method stores its screen name in CurrentView, rebuilds MenuParent through NewMenuParent and
 * creates MenuButton objects whose Init string names the action. MenuFunction switches on that
 * string: it calls another Show method, sets values on Arc's ScenarioStructure and GameCommand, or
 * calls DataCommand for saves and options, and its Back case reads CurrentView to pick the screen
 * to return to. Update types into the save-name field while it has focus, and
 * ShowConfirmationWarning waits for MenuFunction to record a Yes or Cancel answer.
 */
using UnityEngine;
using System.Collections;
using System.IO;


public class MenuStructure:MonoBehaviour
{
		
	/// <summary>
	/// Name of the screen now shown. NewMenuParent sizes the backdrop from it, the Back case picks
	/// the previous screen from it, and the scroll buttons pass it back into ShowSaveLoad to
	/// rebuild the same view.
	/// </summary>
	public string CurrentView = "Main";

	public GameObject MenuParent;
	/// <summary>
	/// The save-file or scenario row picked last. A new pick divides this one's colour by 0.8
	/// before replacing it, so only the newest pick keeps its changed colour.
	/// </summary>
	MenuButton CurrentButton;
	/// <summary>
	/// True while the save-name field takes keystrokes in Update. Every path that clears it also
	/// divides the field's colour by 0.8, matching the press made when focus was gained.
	/// </summary>
	bool InputFocus;

	/// <summary>
	/// These three are set only by ShowSaveLoad or ShowScenarios. The if checks on them rely on
	/// Unity's overloaded null test, which is false once their objects are destroyed.
	/// </summary>
	GUIText SaveInfoDescription;
	GUIText SaveLoadInput;
	GUIText ScenDescription;
	
	/// <summary>
	/// 0 while a confirmation prompt waits, 1 after Yes, 2 after Cancel.
	/// </summary>
	public int UserInput;
	/// <summary>
	/// Row offset of the save list, zero or negative. ShowSaveLoad clamps it each time the list is
	/// built, so scroll presses past either end have no effect.
	/// </summary>
	int FileScroll;
	/// <summary>
	/// Time.time of the last single click on a save row, used to spot a double click.
	/// </summary>
	float ClickTime;
	
	public void CloseMenu()
	{
		// Reset to Main so the next NewMenuParent call without a Show method uses the main-menu
		// layout.
		CurrentView = "Main";
		if(MenuParent)
		{
			Destroy (MenuParent);
		}

	}

	/// <summary>
	/// Replaces the menu root and adds the backdrop sprites for CurrentView, so callers must set
	/// CurrentView first. The parent starts inactive; only ShowConfirmationWarning activates it
	/// here.
	/// </summary>
	public void NewMenuParent()
	{
		if(MenuParent)
		{
			Destroy (MenuParent);
		}
		MenuParent = new GameObject("MenuParent");
		MenuParent.SetActive(false);
		
		GameObject MenuBack = new GameObject("MenuBack");
		MenuBack.AddComponent<SpriteRenderer>();
		MenuBack.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/Menus/MenuBack");
		MenuBack.GetComponent<SpriteRenderer>().sortingOrder = 0;		
		MenuBack.layer = 14;
		MenuBack.transform.parent = MenuParent.transform;	
		// Default backdrop size and place; the branches below override it for the larger screens.
		MenuBack.transform.localScale = new Vector3(1.35f,1.5f,1f);
		MenuBack.transform.localPosition = new Vector3(0f,2.1f,0f);	
		if(CurrentView == "Scenarios")
		{
			MenuBack.transform.localScale = new Vector3(3.35f,4.7f,1f);
			MenuBack.transform.localPosition = new Vector3(-1.35f,-0.18f,0f);	
		}
		else if(CurrentView == "Save Game" || CurrentView == "Load Game")
		{
			MenuBack.transform.localScale = new Vector3(5.5f,4.75f,1f);
			MenuBack.transform.localPosition = new Vector3(0f,0.15f,0f);	
			
			GameObject ScrollBack = new GameObject("ScrollBack");
			ScrollBack.AddComponent<SpriteRenderer>();
			ScrollBack.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
			ScrollBack.GetComponent<SpriteRenderer>().color = new Color(0.45f,0.45f,0.45f,1);
			// Sorting order 1 draws this scroll strip in front of the backdrop at order 0.
			ScrollBack.GetComponent<SpriteRenderer>().sortingOrder = 1;
			ScrollBack.layer = 14;
			ScrollBack.transform.parent = MenuParent.transform;	
			ScrollBack.transform.localScale = new Vector3(0.32f,5.3f,1f);
			ScrollBack.transform.localPosition = new Vector3(0.75f,0.3f,0f);
		}
		else if(CurrentView == "Options")
		{
			MenuBack.transform.localScale = new Vector3(1.85f,1.5f,1f);

		}
		else if(CurrentView == "Main")
		{
			GameObject FKBanner = new GameObject("FKBanner");
			FKBanner.AddComponent<SpriteRenderer>();
			FKBanner.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/FKBanner");
			FKBanner.GetComponent<SpriteRenderer>().sortingOrder = 0;
			FKBanner.layer = 14;
			FKBanner.transform.parent = MenuParent.transform;
			FKBanner.transform.localScale = new Vector3(1f,1f,1f);
			FKBanner.transform.localPosition = new Vector3(0f,3.8f,0f);
		}
	}

	public void ShowMain()
	{
		CurrentView = "Main";
		NewMenuParent();

		GameObject NewGameButton = new GameObject("NewGameButton");
		NewGameButton.AddComponent<MenuButton>();
		NewGameButton.GetComponent<MenuButton>().Init("NewGame",new Vector2(0,2.8f));

		GameObject LoadButton = new GameObject("LoadButton");
		LoadButton.AddComponent<MenuButton>();
		LoadButton.GetComponent<MenuButton>().Init("Load Game",new Vector2(0,2.45f));

		GameObject OptionsButton = new GameObject("OptionsButton");
		OptionsButton.AddComponent<MenuButton>();
		OptionsButton.GetComponent<MenuButton>().Init("Options",new Vector2(0,2.1f));

		GameObject ExitButton = new GameObject("ExitButton");
		ExitButton.AddComponent<MenuButton>();
		ExitButton.GetComponent<MenuButton>().Init("Exit",new Vector2(0,1.4f));
	}
	
	public void ShowNewGame()
	{
		CurrentView = "NewGame";
		NewMenuParent();

		GameObject ScenariosButton = new GameObject("ScenariosButton");
		ScenariosButton.AddComponent<MenuButton>();
		ScenariosButton.GetComponent<MenuButton>().Init("Scenarios",new Vector2(0f,2.8f));

		GameObject SkirmishButton = new GameObject("SkirmishButton");
		SkirmishButton.AddComponent<MenuButton>();
		SkirmishButton.GetComponent<MenuButton>().Init("Skirmish",new Vector2(0f,2.45f));
		
		GameObject BackButton = new GameObject("BackButton");
		BackButton.AddComponent<MenuButton>();
		BackButton.GetComponent<MenuButton>().Init("Back",new Vector2(0,1.4f));
	}
	
	public void ShowScenarios()
	{
		CurrentView = "Scenarios";
		NewMenuParent();

		GameObject PlayButton = new GameObject("PlayButton");
		PlayButton.AddComponent<MenuButton>();
		PlayButton.GetComponent<MenuButton>().Init("Play",new Vector2(-0.21f, -2.8f));
		
		GameObject BackButton = new GameObject("BackButton");
		BackButton.AddComponent<MenuButton>();
		BackButton.GetComponent<MenuButton>().Init("Back",new Vector2(-2.52f,-2.8f));

		GameObject ScenarioInfo = new GameObject("ScenarioInfo");
		ScenarioInfo.AddComponent<MenuButton>();
		ScenarioInfo.GetComponent<MenuButton>().Init("Info",new Vector2(2.1f, -0.182f));
		ScenarioInfo.GetComponent<MenuButton>().InitDestcription(new Vector2(2f,9.35f));		
		ScenDescription = ScenarioInfo.GetComponent<MenuButton>().TextObj.GetComponent<GUIText>();

		// Starts at 1 because index 0 is the skirmish entry chosen by the Skirmish button, not a
		// listed scenario. Each row sits 0.35 lower: scenario 1 at y 2.45, scenario 2 at 2.1.
		for(int i = 1; i < Arc.ScenarioStructure.ScenarioCount; i++)
		{
			GameObject ScenarioButton = new GameObject("ScenarioButton");
			ScenarioButton.AddComponent<MenuButton>();
			ScenarioButton.GetComponent<MenuButton>().Init("Scenario",new Vector2(-1.4f, 2.8f -(i*0.35f)));
			ScenarioButton.GetComponent<MenuButton>().InitScenrio(i);
		}
	}

	public void ShowSkirmish()
	{
		CurrentView = "Skirmish";
		NewMenuParent();

		GameObject PeacefulButton = new GameObject("PeacefulButton");
		PeacefulButton.AddComponent<MenuButton>();
		PeacefulButton.GetComponent<MenuButton>().Init("Peaceful",new Vector2(0f,2.8f));

		GameObject EasyButton = new GameObject("EasyButton");
		EasyButton.AddComponent<MenuButton>();
		EasyButton.GetComponent<MenuButton>().Init("Easy",new Vector2(0f,2.45f));

		GameObject NormalButton = new GameObject("NormalButton");
		NormalButton.AddComponent<MenuButton>();
		NormalButton.GetComponent<MenuButton>().Init("Normal",new Vector2(0f,2.1f));
		
		GameObject HardButton = new GameObject("HardButton");
		HardButton.AddComponent<MenuButton>();
		HardButton.GetComponent<MenuButton>().Init("Hard",new Vector2(0f,1.75f));
		
		GameObject BackButton = new GameObject("BackButton");
		BackButton.AddComponent<MenuButton>();
		BackButton.GetComponent<MenuButton>().Init("Back",new Vector2(0,1.4f));
	}
	
	public void ShowOptions()
	{
		CurrentView = "Options";
		NewMenuParent();
		
		GameObject BackButton = new GameObject("BackButton");
		BackButton.AddComponent<MenuButton>();
		BackButton.GetComponent<MenuButton>().Init("Back",new Vector2(0,1.4f));


		
		
		GameObject ResolutionButton = new GameObject("ResolutionButton");
		ResolutionButton.AddComponent<MenuButton>();
		ResolutionButton.GetComponent<MenuButton>().Init("Resolution",new Vector2(0,2.8f));
		ResolutionButton.GetComponent<MenuButton>().InitLabel();


		
		GameObject ResolutionUPButton = new GameObject("ResolutionUPButton");
		ResolutionUPButton.AddComponent<MenuButton>();
		ResolutionUPButton.GetComponent<MenuButton>().Init("ResolutionUP",new Vector2(0.95f,2.8f));
		// The arrow keeps the label button as its OptionParent, which MenuFunction passes to
		// DataCommand.ChangeOption together with the +1 or -1 step.
		ResolutionUPButton.GetComponent<MenuButton>().InitOption(">",ResolutionButton.GetComponent<MenuButton>());
		
		GameObject ResolutionDOWNButton = new GameObject("ResolutionDOWNButton");
		ResolutionDOWNButton.AddComponent<MenuButton>();
		ResolutionDOWNButton.GetComponent<MenuButton>().Init("ResolutionDOWN",new Vector2(-0.95f,2.8f));
		ResolutionDOWNButton.GetComponent<MenuButton>().InitOption("<",ResolutionButton.GetComponent<MenuButton>());




		GameObject FullscreenButton = new GameObject("FullscreenButton");
		FullscreenButton.AddComponent<MenuButton>();
		FullscreenButton.GetComponent<MenuButton>().Init("Fullscreen",new Vector2(0f,2.45f));
		FullscreenButton.GetComponent<MenuButton>().InitLabel();

		GameObject FullscreenUPButton = new GameObject("FullscreenUPButton");
		FullscreenUPButton.AddComponent<MenuButton>();
		FullscreenUPButton.GetComponent<MenuButton>().Init("FullscreenUP",new Vector2(0.95f,2.45f));
		FullscreenUPButton.GetComponent<MenuButton>().InitOption(">",FullscreenButton.GetComponent<MenuButton>());
		
		GameObject FullscreenDOWNButton = new GameObject("FullscreenDOWNButton");
		FullscreenDOWNButton.AddComponent<MenuButton>();
		FullscreenDOWNButton.GetComponent<MenuButton>().Init("FullscreenDOWN",new Vector2(-0.95f,2.45f));
		FullscreenDOWNButton.GetComponent<MenuButton>().InitOption("<",FullscreenButton.GetComponent<MenuButton>());




		GameObject SoundButton = new GameObject("SoundButton");
		SoundButton.AddComponent<MenuButton>();
		SoundButton.GetComponent<MenuButton>().Init("Sound",new Vector2(0f,2.1f));
		SoundButton.GetComponent<MenuButton>().InitLabel();

		GameObject SoundUPButton = new GameObject("SoundUPButton");
		SoundUPButton.AddComponent<MenuButton>();
		SoundUPButton.GetComponent<MenuButton>().Init("SoundUP",new Vector2(0.95f,2.1f));
		SoundUPButton.GetComponent<MenuButton>().InitOption(">",SoundButton.GetComponent<MenuButton>());
		
		GameObject SoundDOWNButton = new GameObject("SoundDOWNButton");
		SoundDOWNButton.AddComponent<MenuButton>();
		SoundDOWNButton.GetComponent<MenuButton>().Init("SoundDOWN",new Vector2(-0.95f,2.1f));
		SoundDOWNButton.GetComponent<MenuButton>().InitOption("<",SoundButton.GetComponent<MenuButton>());




		GameObject MusicButton = new GameObject("MusicButton");
		MusicButton.AddComponent<MenuButton>();
		MusicButton.GetComponent<MenuButton>().Init("Music",new Vector2(0f,1.75f));
		MusicButton.GetComponent<MenuButton>().InitLabel();

		GameObject MusicUPButton = new GameObject("MusicUPButton");
		MusicUPButton.AddComponent<MenuButton>();
		MusicUPButton.GetComponent<MenuButton>().Init("MusicUP",new Vector2(0.95f,1.75f));
		MusicUPButton.GetComponent<MenuButton>().InitOption(">",MusicButton.GetComponent<MenuButton>());
		
		GameObject MusicDOWNButton = new GameObject("MusicDOWNButton");
		MusicDOWNButton.AddComponent<MenuButton>();
		MusicDOWNButton.GetComponent<MenuButton>().Init("MusicDOWN",new Vector2(-0.95f,1.75f));
		MusicDOWNButton.GetComponent<MenuButton>().InitOption("<",MusicButton.GetComponent<MenuButton>());


	}
	public void ShowPause()
	{
		// The in-game UI is closed before the pause menu is built; the win and loss screens do the
		// same.
		Arc.UICommand.CloseGameUI();
		CurrentView = "Pause";
		NewMenuParent();
		
		GameObject ResumeButton = new GameObject("ResumeButton");
		ResumeButton.AddComponent<MenuButton>();
		ResumeButton.GetComponent<MenuButton>().Init("Resume",new Vector2(0,2.8f));

		GameObject SaveButton = new GameObject("SaveButton");
		SaveButton.AddComponent<MenuButton>();
		SaveButton.GetComponent<MenuButton>().Init("Save Game",new Vector2(0f,2.45f));
		
		GameObject LoadButton = new GameObject("LoadButton");
		LoadButton.AddComponent<MenuButton>();
		LoadButton.GetComponent<MenuButton>().Init("Load Game",new Vector2(0f,2.1f));

		GameObject ReturnButton = new GameObject("ReturnButton");
		ReturnButton.AddComponent<MenuButton>();
		ReturnButton.GetComponent<MenuButton>().Init("Main Menu",new Vector2(0f,1.4f));
	}
	
	/// <summary>
	/// SentType is either "Save Game" or "Load Game". Only the save view gets the name field and
	/// sets SaveLoadInput. Both views list the files from DataCommand.LoadSaveFiles, fifteen rows
	/// at a time.
	/// </summary>
	public void ShowSaveLoad(string SentType)
	{
		CurrentView = SentType;
		NewMenuParent();



		GameObject SaveInfo = new GameObject("SaveInfo");
		SaveInfo.AddComponent<MenuButton>();
		SaveInfo.GetComponent<MenuButton>().Init("Back",new Vector2(2.13f,0.3f));
		SaveInfo.GetComponent<MenuButton>().InitDestcription(new Vector2(1.8f,8.3f));	
		SaveInfoDescription = SaveInfo.GetComponent<MenuButton>().TextObj.GetComponent<GUIText>();

		if(SentType == "Save Game")
		{
			GameObject SaveInput = new GameObject("SaveInput");
			SaveInput.AddComponent<MenuButton>();
			SaveInput.GetComponent<MenuButton>().Init("SaveInput",new Vector2(-1.4f, 3.388f));
			SaveInput.GetComponent<MenuButton>().InitInput();
			SaveLoadInput = SaveInput.GetComponent<MenuButton>().TextObj.GetComponent<GUIText>();

			GameObject SaveButton = new GameObject("SaveButton");
			SaveButton.AddComponent<MenuButton>();
			SaveButton.GetComponent<MenuButton>().Init("Save",new Vector2(-2.52f,-2.52f));
		}
		else
		{
			GameObject LoadButton = new GameObject("LoadButton");
			LoadButton.AddComponent<MenuButton>();
			LoadButton.GetComponent<MenuButton>().Init("Load",new Vector2(-2.52f,-2.52f));
		}

		GameObject DeleteButton = new GameObject("DeleteButton");
		DeleteButton.AddComponent<MenuButton>();
		DeleteButton.GetComponent<MenuButton>().Init("Delete",new Vector2(-0.95f,-2.52f));
		
		GameObject BackButton = new GameObject("BackButton");
		BackButton.AddComponent<MenuButton>();
		BackButton.GetComponent<MenuButton>().Init("Back",new Vector2(2.52f,-2.52f));


		
		GameObject ScrollUPButton = new GameObject("ScrollUPButton");
		ScrollUPButton.AddComponent<MenuButton>();
		ScrollUPButton.GetComponent<MenuButton>().Init("ScrollUP",new Vector2(0.75f,2.8f));
		
		GameObject ScrollDOWNButton = new GameObject("ScrollDOWNButton");
		ScrollDOWNButton.AddComponent<MenuButton>();
		ScrollDOWNButton.GetComponent<MenuButton>().Init("ScrollDOWN",new Vector2(0.75f,-2.2f));

		int FileCount = 0;


		// Two passes: the first counts the files to bound FileScroll, and the second builds one
		// button per file and hides the rows outside the window.
		FileInfo[] SaveFiles = Arc.DataCommand.LoadSaveFiles();
		foreach(FileInfo CurrentFile in SaveFiles)
		{
			if(CurrentFile.ToString() != string.Empty)
			{
				FileCount ++;
			}
		}
		// The lower bound is 15 minus the file count, capped at zero. With 20 files FileScroll
		// stays in -5..0. With 10 files both bounds are 0, so no scrolling happens.
		FileScroll = Mathf.Clamp(FileScroll,Mathf.Min(-FileCount+15,0),0);
		FileCount = 0;
		foreach(FileInfo CurrentFile in SaveFiles)
		{
			
			GameObject SaveFileButton = new GameObject("SaveFileButton");
			SaveFileButton.AddComponent<MenuButton>();
			// The row's slot is FileCount + FileScroll, and each slot sits 0.35 lower than the one
			// before. With FileScroll -5, file 5 takes slot 0 at y 2.8.
			SaveFileButton.GetComponent<MenuButton>().Init("SaveFile",new Vector2(-1.4f, 2.8f -(FileCount + FileScroll) * 0.35f));
			// The shown name is the file name with its last eight characters cut off. The date
			// string comes from File.GetCreationTime, so its format follows the current culture.
			SaveFileButton.GetComponent<MenuButton>().InitFile(Path.GetFileName(CurrentFile.ToString()).Substring(0,Path.GetFileName(CurrentFile.ToString()).Length-8),File.GetCreationTime(CurrentFile.ToString()).ToString());

			// Only slots 0 to 14 stay visible, 15 rows in all. The rest are built but deactivated.
			if(FileCount+FileScroll < 0)
			{
					SaveFileButton.SetActive(false);
			}
			else if(FileCount+FileScroll > 14)
			{
					SaveFileButton.SetActive(false);
			}
			FileCount ++;
		}
	}

	public void ShowWin()
	{
		Arc.UICommand.CloseGameUI();
		CurrentView = "Win";
		NewMenuParent();
		
		GameObject WonButton = new GameObject("WonButton");
		WonButton.AddComponent<MenuButton>();
		WonButton.GetComponent<MenuButton>().Init("You won!",new Vector2(0,2.8f));
		WonButton.GetComponent<MenuButton>().InitLabel();

		// The component is added here, but Init runs in the branch below, because the Resume row
		// moves down to y 2.1 when a Next Mission row is added above it.
		GameObject ResumeButton = new GameObject("ResumeButton");
		ResumeButton.AddComponent<MenuButton>();
		
		if(Arc.ScenarioStructure.ScenarioSelected < Arc.ScenarioStructure.ScenarioCount )
		{
			GameObject ContinueButton = new GameObject("ContinueButton");
			ContinueButton.AddComponent<MenuButton>();
			ContinueButton.GetComponent<MenuButton>().Init("Next Mission",new Vector2(0,2.45f));
			ResumeButton.GetComponent<MenuButton>().Init("Resume",new Vector2(0,2.1f));
		}
		else
		{
			ResumeButton.GetComponent<MenuButton>().Init("Resume",new Vector2(0,2.45f));
		}
		GameObject ReturnButton = new GameObject("ReturnButton");
		ReturnButton.AddComponent<MenuButton>();
		ReturnButton.GetComponent<MenuButton>().Init("Main Menu",new Vector2(0f,1.4f));

		// The Resume button sets ScenarioContinued, so a win screen shown again after resuming
		// does not replay the victory sound.
		if(!Arc.ScenarioStructure.ScenarioContinued)
		{
			Arc.AudioCommand.PlayUI("Game","Victory");
		}
	}
	
	public void ShowLoss()
	{
		Arc.UICommand.CloseGameUI();
		CurrentView = "Lost";
		NewMenuParent();
		
		GameObject LostButton = new GameObject("LostButton");
		LostButton.AddComponent<MenuButton>();
		LostButton.GetComponent<MenuButton>().Init("Defeated",new Vector2(0,2.8f));
		LostButton.GetComponent<MenuButton>().InitLabel();



		GameObject RestartButton = new GameObject("RestartButton");
		RestartButton.AddComponent<MenuButton>();
		RestartButton.GetComponent<MenuButton>().Init("Restart",new Vector2(0,2.45f));
		if(Arc.ScenarioStructure.ScenarioSelected < Arc.ScenarioStructure.ScenarioCount)
		{
			GameObject ContinueButton = new GameObject("ContinueButton");
			ContinueButton.AddComponent<MenuButton>();
			ContinueButton.GetComponent<MenuButton>().Init("Next",new Vector2(0,2.1f));
		}

		GameObject ReturnButton = new GameObject("ReturnButton");
		ReturnButton.AddComponent<MenuButton>();
		ReturnButton.GetComponent<MenuButton>().Init("Main Menu",new Vector2(0f,1.4f));
		
		Arc.AudioCommand.PlayUI("Game","Defeat");
	}

	/// <summary>
	/// Coroutine that shows a Yes/Cancel prompt under SentView. It yields every frame until
	/// MenuFunction sets UserInput to 1 or 2, then closes the prompt. The caller reads UserInput
	/// afterwards.
	/// </summary>
	public IEnumerator ShowConfirmationWarning(string SentView, string SentMessage)
	{
		// The prompt reuses NewMenuParent, so it replaces whatever menu was open and takes its
		// backdrop layout from SentView.
		CurrentView = SentView;
		NewMenuParent();
		MenuParent.SetActive(true);
		
		GameObject SureButton = new GameObject("SureButton");
		SureButton.AddComponent<MenuButton>();
		SureButton.GetComponent<MenuButton>().Init(SentMessage,new Vector2(0,2.8f));	
		SureButton.GetComponent<MenuButton>().InitLabel();

		
		GameObject YesButton = new GameObject("YesButton");
		YesButton.AddComponent<MenuButton>();
		YesButton.GetComponent<MenuButton>().Init("Yes",new Vector2(0f,1.75f));
		
		GameObject CancelButton = new GameObject("CancelButton");
		CancelButton.AddComponent<MenuButton>();
		CancelButton.GetComponent<MenuButton>().Init("Cancel",new Vector2(0f,1.4f));
		
		// Cleared before waiting so an answer left over from an earlier prompt does not end this
		// loop at once.
		UserInput = 0;
		while(UserInput == 0)
		{
			yield return null;
		}
		CloseMenu();

		
	}
	
	/// <summary>
	/// Dispatches on the action string a MenuButton was set up with. SentButton is used only by the
	/// cases that need the pressed row, the name field or an option arrow.
	/// </summary>
	public void MenuFunction(string SentType, MenuButton SentButton)
	{
		Debug.Log("SentType : "+SentType+ " SentButton : "+SentButton);
		switch(SentType)
		{
		case "Back":
		{
			Debug.Log(CurrentView);
			switch(CurrentView)
			{
			case "NewGame":
				{
					ShowMain();
				} break;


			case "Scenarios":
				{
					// The scenario selection is reset when leaving the scenario or skirmish
					// screen.
					Arc.ScenarioStructure.Reset();
					ShowNewGame();
				} break;

			case "Skirmish":
				{
					Arc.ScenarioStructure.Reset();
					ShowNewGame();
				} break;


			case "Options":
				{
					// Preferences are written when leaving the options screen, not on each arrow
					// press.
					Arc.DataCommand.SavePrefs();
					ShowMain();
				} break;


			case "Save Game":
				{
					// The save and load screens are opened from both the pause menu and the main
					// menu, so the paused flag decides where Back leads.
					if(Arc.GameCommand.Paused)
					{
						ShowPause();
					}
					else
					{
						ShowMain();
					}
				} break;

			case "Load Game":
				{
					if(Arc.GameCommand.Paused)
					{
						ShowPause();
					}
					else
					{
						ShowMain();
					}
				} break;
			}
		}
			break;



		case "NewGame":
		{
			ShowNewGame();
		}
			break;

		case "Skirmish":
		{
			// Scenario 0 is the skirmish entry. Back from this screen resets the selection again.
			Arc.ScenarioStructure.SelectScenario(0);
			ShowSkirmish();
		}
			break;

		case "Scenarios":
		{
			ShowScenarios();
		}
			break;
		case "Play":
		{
			Arc.GameCommand.ChangeState(GameState.Skirmish);
		}
			break;

		case "Peaceful":
		{
			Arc.GameCommand.Difficulty = 0;
			// Only Peaceful clears these two enemy flags. The other difficulties leave them as
			// they are.
			Arc.ScenarioStructure.DestroyEnemy = false;
			Arc.ScenarioStructure.SpawnEnemy = false;
			Arc.GameCommand.ChangeState(GameState.Skirmish);
		}
			break;

		case "Easy":
		{
			Arc.GameCommand.Difficulty = 1;
			Arc.GameCommand.ChangeState(GameState.Skirmish);
		}
			break;

		case "Normal":
		{
			Arc.GameCommand.Difficulty = 2;
			Arc.GameCommand.ChangeState(GameState.Skirmish);
		}
			break;

		case "Hard":
		{
			Arc.GameCommand.Difficulty = 3;
			Arc.GameCommand.ChangeState(GameState.Skirmish);
		}
			break;

		case "Options":
		{
			ShowOptions();
		}
			break;
		case "Exit":
		{
			Application.Quit();
		}
			break;

		case "Resume":
		{
			// Marking the scenario as continued keeps the victory sound from playing again if the
			// win screen reappears.
			Arc.ScenarioStructure.ScenarioContinued = true;
			Arc.GameCommand.PauseGame(false);
		}
			break;

		case "Main Menu":
		{
			Arc.GameCommand.ChangeState(GameState.MainMenu);
			Debug.Log ("Main Menu");
		}
			break;

		case "Load Game":
		{
			ShowSaveLoad(SentType);
		}
			break;

		case "Save Game":
		{
			ShowSaveLoad(SentType);
		}
			break;

		case "SaveFile":
		{
			// Focus is dropped whenever a file row is picked, because the field's text is replaced
			// with that file's name below.
			bool HadFocus = InputFocus;
			InputFocus = false;
			if(CurrentButton)
			{
				CurrentButton.SprRend.material.color/= 0.8f;
			}
			CurrentButton = SentButton;
			CurrentButton.ButtonPress();
			Arc.DataCommand.CurrentSave = CurrentButton.SaveFile;
			if(SaveLoadInput)
			{
				// The name field loses its tint as well if it had it. Its text is replaced by the
				// picked file name, so saving overwrites that file.
				if(HadFocus) { SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color /= 0.8f; }
				SaveLoadInput.text = CurrentButton.SaveFile;
			}
			if(SaveInfoDescription)
			{
				// The first space-separated part of the date string is shown as the date and the
				// second as the time. Any further part is not shown.
				string[] DateArr = CurrentButton.SaveDate.Split(' ');
				SaveInfoDescription.text = "Time Saved:\n"+DateArr[1]+"\n\nDate Saved:\n"+DateArr[0];
			}
			// Two clicks on save rows less than 0.25 s apart load the file at once. For clicks at
			// 10.0 and 10.2 the gap of 0.2 triggers the load. ClickTime is updated only on the
			// single-click path.
			if(Time.time-ClickTime < 0.25f)
			{
				// Same order as the Load case: switch state, close the menu, unpause, and load the
				// file last.
				Arc.GameCommand.ChangeState(GameState.Skirmish);
				CloseMenu();
				Arc.GameCommand.PauseGame(false);
				Arc.DataCommand.LoadFromFile(Arc.DataCommand.CurrentSave);

			}
			else
			{
				ClickTime = Time.time;
			}
		}
			break;
		case "Save":
		{
			if(InputFocus)
			{
				InputFocus = false;
				SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color /= 0.8f;
			}
			// Saves under CurrentSave, which Update keeps equal to the typed name and a file pick
			// sets to that file's name.
			StartCoroutine(Arc.DataCommand.SaveToFile(Arc.DataCommand.CurrentSave));
		}
			break;
		case "Load":
		{
			if(InputFocus)
			{
				InputFocus = false;
				SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color /= 0.8f;
			}

			Arc.GameCommand.ChangeState(GameState.Skirmish);
			CloseMenu();
			Arc.GameCommand.PauseGame(false);
			Arc.DataCommand.LoadFromFile(Arc.DataCommand.CurrentSave);
		}
			break;
		case "Delete":
		{
			StartCoroutine(Arc.DataCommand.DeleteFile(Arc.DataCommand.CurrentSave));
		}
			break;

		case "SaveInput":
		{
			// The first click empties the field and presses it. Clicks while it already has focus
			// do nothing, so text being typed is kept.
			if(!InputFocus)
			{
				SaveLoadInput.text = string.Empty;
				SentButton.ButtonPress();
				InputFocus = true;
			}
		}
			break;
		case "Scenario":
		{
			if(CurrentButton)
			{
				// Dividing by 0.8 undoes the colour change on the previous pick before the new row
				// is pressed.
				CurrentButton.SprRend.material.color/= 0.8f;
			}
			CurrentButton = SentButton;
			CurrentButton.ButtonPress();
			Arc.ScenarioStructure.SelectScenario(CurrentButton.Scenario);

			ChangeDescription(Arc.ScenarioStructure.ScenarioDescription);
		}
			break;
		case "Restart":
		{
			Arc.GameCommand.ChangeState(GameState.Skirmish);
		}
			break;
		case "Next":
		case "Next Mission":
		{
			// Read before ChangeState in case returning to the menu alters the selection. 0 is
			// skirmish and the last scenario is the end, so neither has a next mission.
			int ScenAffected = Arc.ScenarioStructure.ScenarioSelected;
			Arc.GameCommand.ChangeState(GameState.MainMenu);
			if(ScenAffected < Arc.ScenarioStructure.ScenarioCount - 1 && ScenAffected != 0)
			{
				ShowScenarios();
				Arc.ScenarioStructure.SelectScenario(ScenAffected+1);	

				// Must follow ShowScenarios, which creates the description text this writes into.
				ChangeDescription(Arc.ScenarioStructure.ScenarioDescription);
			}

		}
			break;

		case "ResolutionUP":
		{
			Arc.DataCommand.ChangeOption("Resolution",1,SentButton.OptionParent);
		}
			break;
		case "ResolutionDOWN":
		{
			Arc.DataCommand.ChangeOption("Resolution",-1,SentButton.OptionParent);
		}
			break;
		case "FullscreenUP":
		{
			Arc.DataCommand.ChangeOption("Fullscreen",1,SentButton.OptionParent);
		}
			break;
		case "FullscreenDOWN":
		{
			Arc.DataCommand.ChangeOption("Fullscreen",-1,SentButton.OptionParent);
		}
			break;

		case "SoundUP":
		{
			Arc.DataCommand.ChangeOption("Sound",1,SentButton.OptionParent);
		}
			break;
		case "SoundDOWN":
		{
			Arc.DataCommand.ChangeOption("Sound",-1,SentButton.OptionParent);
		}
			break;

		case "MusicUP":
		{
			Arc.DataCommand.ChangeOption("Music",1,SentButton.OptionParent);
		}
			break;
		case "MusicDOWN":
		{
			Arc.DataCommand.ChangeOption("Music",-1,SentButton.OptionParent);
		}
			break;

		case "Yes":
		{
			UserInput = 1;
		}
			break;


		case "Cancel":
		{
			UserInput = 2;
		}
			break;

		case "ScrollUP":
		{
			// Rebuilds the whole view with the new offset. ShowSaveLoad clamps FileScroll, so a
			// press at either end leaves the list as it was.
			FileScroll ++;
			ShowSaveLoad(CurrentView);
		}
			break;

		case "ScrollDOWN":
		{
			FileScroll --;
			ShowSaveLoad(CurrentView);
		}
			break;
		}
	}

	/// <summary>
	/// Wraps Sent into ScenDescription at about 20 characters a line. This needs ShowScenarios to
	/// have run first so that ScenDescription exists.
	/// </summary>
	public void ChangeDescription(string Sent)
	{
		ScenDescription.text = string.Empty;

		int LineSize = 0;
		for(int i = 0; i < Sent.Length; i++)
		{
			// Once 20 characters are on the line, the loop steps back through Sent and trims the
			// output until it reaches a space, and the line break takes that space's place. For
			// "The northern pass must be held", the cut at "mu" gives "The northern pass" and then
			// "must be held" on the next line.
			if(LineSize > 19)
			{
				LineSize = 0;
				while(Sent[i] != ' ')
				{
					ScenDescription.text = ScenDescription.text.Substring(0, ScenDescription.text.Length-1);
					i--;
				}
				ScenDescription.text += "\n";
				// Skips the space that the line break replaced, so the next line does not start
				// with a blank.
				i++;
			}
			ScenDescription.text += Sent[i];

			LineSize ++;
		}
	}

	public void Update()
	{
		if(InputFocus && SaveLoadInput)
		{
			// Copied before this frame's keys are applied, so CurrentSave holds the text as it was
			// at the end of the previous frame.
			Arc.DataCommand.CurrentSave = SaveLoadInput.text;
			foreach (char letter in Input.inputString) {
				// Backspace removes the last character. It is ignored when the field is already
				// empty.
				if (letter == "\b"[0]) {
					
					if (SaveLoadInput.text.Length != 0){
						
						SaveLoadInput.text = SaveLoadInput.text.Substring(0, SaveLoadInput.text.Length - 1);
					}
				}

				else if(letter.ToString() == "\n" || letter.ToString() == "\r")
				{
					// Enter or Return ends editing and divides the field's colour by 0.8, matching
					// the other paths that drop focus.
					InputFocus = false;

					SaveLoadInput.transform.parent.GetComponent<MenuButton>().SprRend.material.color /= 0.8f;
				}

				else {
					SaveLoadInput.text += letter;
				}
			}
		}
	}
}
