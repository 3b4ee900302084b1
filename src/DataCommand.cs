/*
 * Manages the player's settings, resources and save files: it picks a per-platform save folder in
 * Awake, keeps the three resource counts, and reads and writes screen and audio options through
 * PlayerPrefs. Saving walks the map, buildings, citizens, troops and enemies and joins them into
 * one text line of sixteen "$"-separated sections whose fields are split by "/". Loading splits
 * that line back up and rebuilds the world in a fixed order. The map must come first, then removed
 * trees and rocks, then buildings, then citizens (which look up their home and work buildings by
 * position), then troops and enemies.
 */
using UnityEngine;
using System.IO;
using System.Linq;
using System;

public class DataCommand : MonoBehaviour
{
	private string SavePath;
	private int CurrentResolution;
	private Resolution UserResolution;
	private int UserFullscreen;
	public int UserSound;
	public int UserMusic;


	public bool Loading; 

	public int[] GameResources;

	public string CurrentSave;

	public void Awake() {
		if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			// On Windows saves go under the roaming AppData folder; every other platform first
			// gets a path under the user's Library/Application Support folder.
			SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/Keep/Saves/";
		} else {
			SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "/Library/Application Support/Keep/Saves/";
		}
		// Mobile players override the desktop path with Unity's writable persistent data folder,
		// so this check must come after the one above.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player) {
			SavePath = Application.persistentDataPath + "/Keep/";
			
		}
		if(!Directory.Exists(SavePath)) { Directory.CreateDirectory(SavePath); }
	}

	public void Reset() {
		//Starting resources
		GameResources = new int[3] { 50, 50, 10 };
	}

	/// <summary>
	/// SentRes indexes GameResources (0 wood, 1 food, 2 stone, by the icons used below); a negative
	/// amount is a cost and takes from the total.
	/// </summary>
	public void AddResource(int SentRes, int SentAmount) {
		GameResources[SentRes] += SentAmount;
		Arc.UICommand.ResourceBar.SetText();
		StartCoroutine(ResourceParticle(SentRes, SentAmount));
	}

	/// <summary>
	/// Spawns one short-lived particle per unit of the change at that resource's icon, spread over
	/// about a quarter second. Example: -3 wood loads "Prefabs/Particles/ResourceCost0", spawns 3
	/// particles each destroyed after 1 second, waiting 0.25/3 ≈ 0.083 s between them. An amount of
	/// 0 spawns nothing, and an index other than 0–2 leaves the position at zero.
	/// </summary>
	public System.Collections.IEnumerator ResourceParticle(int SentRes, int SentAmount) {

		bool IsCost = false;
		Vector2 ResourcePos = Vector2.zero;

		if(SentAmount < 0) { 
			IsCost = true;
			SentAmount = Mathf.Abs(SentAmount); 
		}

		switch(SentRes) {
		case 0: 
			ResourcePos = Arc.UICommand.ResourceBar.Wood.ResourceIcon.transform.position; 
			break;
		case 1: 
			ResourcePos = Arc.UICommand.ResourceBar.Food.ResourceIcon.transform.position; 
			break;
		case 2: 
			ResourcePos = Arc.UICommand.ResourceBar.Stone.ResourceIcon.transform.position; 
			break;
		}
		for(int i = 0; i < SentAmount; i++) {
			Arc.DestroyObj(Arc.InstantiateObj(Resources.Load("Prefabs/Particles/Resource" + (IsCost ? "Cost" : string.Empty) + SentRes.ToString()) as GameObject, ResourcePos), 1f);
			yield return new WaitForSeconds(0.25f / SentAmount);
		}
	}

	public void LoadPrefs() {
		// Saved prefs are used only when the resolution key exists; otherwise the current screen
		// mode is taken and sound and music default to 8 and 7.
		if(UserResolution.width == 0) { UserResolution = new Resolution(); }

		if(PlayerPrefs.HasKey("UserResolutionX")) {
			UserResolution.width = PlayerPrefs.GetInt("UserResolutionX");
			UserResolution.height = PlayerPrefs.GetInt("UserResolutionY");
			UserFullscreen = PlayerPrefs.GetInt("UserFullscreen");
			UserSound = PlayerPrefs.GetInt("UserSound");
			UserMusic = PlayerPrefs.GetInt("UserMusic");

			Screen.SetResolution(UserResolution.width, UserResolution.height, UserFullscreen == 1 ? true : false);
		}
		else {
			UserResolution.width = Screen.currentResolution.width;
			UserResolution.height = Screen.currentResolution.height;
			UserFullscreen = Screen.fullScreen ? 1 : 0;
			UserSound = 8;
			UserMusic = 7;
		}

		// Matches on width only and keeps the last matching index, which becomes the starting
		// point for stepping through resolutions in ChangeOption.
		for(int i = 0; i < Screen.resolutions.Length; i++) {
			if(UserResolution.width == Screen.resolutions[i].width) {
				CurrentResolution = i;
			}
		}

		// Writes the values straight back, so first-run defaults get stored and the resolution is
		// applied either way.
		SavePrefs();
	}

	public void SavePrefs() {
		PlayerPrefs.SetInt("UserResolutionX", UserResolution.width);
		PlayerPrefs.SetInt("UserResolutionY", UserResolution.height);
		PlayerPrefs.SetInt("UserFullscreen", UserFullscreen);
		PlayerPrefs.SetInt("UserSound", UserSound);
		PlayerPrefs.SetInt("UserMusic", UserMusic);

		Screen.SetResolution(UserResolution.width, UserResolution.height, UserFullscreen == 1 ? true : false);
	}

	/// <summary>
	/// Dir is the step to take. A step that would leave the range is ignored: resolution index 0 up
	/// to the number of screen resolutions, fullscreen 0 or 1, sound and music 0 to 10. For
	/// example, sound at 10 with Dir +1 gives 11, which is not below 11, so it stays 10. Values
	/// only change in memory; SavePrefs stores and applies them. Sound and Music accept a null
	/// parent and then update no label.
	/// </summary>
	public void ChangeOption(string SentOption, int Dir, MenuButton SentParent = null) {

		switch(SentOption) {
		case "Resolution":
			if(CurrentResolution + Dir >= 0 && CurrentResolution + Dir < Screen.resolutions.Length) {
				CurrentResolution += Dir;
				UserResolution = Screen.resolutions[CurrentResolution];
				SentParent.TextObj.GetComponent<GUIText>().text = UserResolution.width + "x" + UserResolution.height; 
			}
			break;
		case "Fullscreen": 
			if(UserFullscreen + Dir >= 0 && UserFullscreen + Dir < 2) {
				UserFullscreen += Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = (UserFullscreen == 1 ? "Fullscreen" : "Windowed"); 
			}
			break;
		case "Sound":
			if(UserSound + Dir >= 0 && UserSound + Dir < 11) {
				UserSound += Dir;
				if(SentParent != null) { SentParent.TextObj.GetComponent<GUIText>().text = UserSound.ToString(); }
			}
			break;
		case "Music":
			if(UserMusic + Dir >= 0 && UserMusic + Dir < 11) {
				UserMusic += Dir;
				if(SentParent != null) { SentParent.TextObj.GetComponent<GUIText>().text = UserMusic.ToString(); }
			}
			break;
		}
	}

	public int GetSound() {
		return UserSound;
	}

	public int GetMusic() {
		return UserMusic;
	}

	/// <summary>
	/// Deletes the save at once; the save menu is refreshed whether or not the file existed.
	/// </summary>
	public void DeleteFileIn(string fileName) {
		fileName = SavePath + fileName + "_sav.dat";
		if(File.Exists(fileName)) {
			File.Delete(fileName);
		}
		Arc.UGUIMain.RreshSaveGameMenu();
	}

	/// <summary>
	/// Coroutine form of DeleteFileIn that waits one frame before deleting an existing file.
	/// </summary>
	public System.Collections.IEnumerator DeleteFile(string fileName) {
		fileName = SavePath + fileName + "_sav.dat";
		if(File.Exists(fileName)) {
			
			yield return null;
			File.Delete(fileName);
		}
		Arc.UGUIMain.RreshSaveGameMenu();
	}

	/// <summary>
	/// Returns null when the save folder is missing, otherwise every .dat file with the newest
	/// creation time first.
	/// </summary>
	public FileInfo[] LoadSaveFiles() {
		FileInfo[] Files = null;
		if(Directory.Exists(SavePath)) {
			DirectoryInfo info = new DirectoryInfo(SavePath);
			Files = info.GetFiles("*.dat").OrderByDescending(f => f.CreationTime).ToArray();
		}
		return Files;
	}

	/// <summary>
	/// Coroutine that builds the save line. Section order: 0 camera "x/y/size", 1 map seed, 2
	/// trees, 3 rocks, 4 resources, 5 buildings, 6 citizens, 7 troops, 8 enemy buildings, 9
	/// enemies, 10 scenario, 11 continued flag, 12 keep-placed flag, 13 game time, 14 attack
	/// period, 15 difficulty. LoadFromFile reads by these indices, so the order must match.
	/// </summary>
	public System.Collections.IEnumerator SaveToFile(string fileName) {

		fileName = SavePath + fileName + "_sav.dat";

		string prevView = Arc.MenusCommand.MenuStructure.CurrentView;

		if(File.Exists(fileName)) {
			// Waits for the confirmation dialog; a UserInput of 1 means overwrite, and any other
			// answer ends the coroutine without writing.
			yield return StartCoroutine(Arc.MenusCommand.MenuStructure.ShowConfirmationWarning("OverwriteFile", "Overwrite?"));
			if(Arc.MenusCommand.MenuStructure.UserInput == 1) {
				File.Delete(fileName);
			}
			else {
				yield break;
			}
		}

		int i = 0;
		string fileContents = string.Empty;
		//camera position + size, map seed

		fileContents += Arc.CameraControl.newPos.x + "/" + Arc.CameraControl.newPos.y + "/" + Arc.CameraControl.newSize + "$";
		fileContents += Arc.MapGen.mapSeed.ToString() + "$";

		//tree
		for(i = 0; i < Arc.MapGen.TreeCount; i++) {
			// Only trees whose object is gone are written, so loading removes these positions from
			// a freshly generated map.
			if(!Arc.MapGen.Trees[i].GameObj) {
				fileContents += Arc.MapGen.Trees[i].Pos.x + "/" + Arc.MapGen.Trees[i].Pos.y + "/";
			}
		}
		fileContents += "$";
		//rock 
		for(i = 0; i < Arc.MapGen.RockCount; i++) {
			if(!Arc.MapGen.Rocks[i].GameObj) {
				fileContents += Arc.MapGen.Rocks[i].Pos.x + "/" + Arc.MapGen.Rocks[i].Pos.y + "/";
			}
		}
		fileContents += "$";

		//resource
		fileContents += GameResources[0] + "/" + GameResources[1] + "/" + GameResources[2] + "$";

		//buildcommand
		for(i = 0; i < Arc.BuildCommand.BuildCount; i++) {
			// Unplaced buildings are skipped. Each placed one writes 8 fields: x, y, type,
			// category and four build costs.
			if(!Arc.BuildCommand.Buildings[i].Placed) { continue; }
			fileContents += Arc.BuildCommand.Buildings[i].Pos.x + "/" + Arc.BuildCommand.Buildings[i].Pos.y + "/";
			fileContents += Arc.BuildCommand.Buildings[i].FKType + "/" + Arc.BuildCommand.Buildings[i].FKCategory + "/";
			fileContents += Arc.BuildCommand.Buildings[i].BuildCosts[0] + "/";
			fileContents += Arc.BuildCommand.Buildings[i].BuildCosts[1] + "/";
			fileContents += Arc.BuildCommand.Buildings[i].BuildCosts[2] + "/";
			fileContents += Arc.BuildCommand.Buildings[i].BuildCosts[3] + "/";
		}
		fileContents += "$";

		//popcommand

		for(i = 0; i < Arc.CitizenCommand.CurrentPopulation; i++) {
			fileContents += Arc.CitizenCommand.Citizens[i].Pos.x + "/" + Arc.CitizenCommand.Citizens[i].Pos.y + "/";
			// A missing home or work building is written as -1/-1, which loading reads back as
			// "none".
			if(Arc.CitizenCommand.Citizens[i].Home != null) { fileContents += Arc.CitizenCommand.Citizens[i].Home.Pos.x + "/" + Arc.CitizenCommand.Citizens[i].Home.Pos.y + "/"; }
			else { fileContents += -1 + "/" + -1 + "/"; }
			if(Arc.CitizenCommand.Citizens[i].Work != null) { fileContents += Arc.CitizenCommand.Citizens[i].Work.Pos.x + "/" + Arc.CitizenCommand.Citizens[i].Work.Pos.y + "/"; }
			else { fileContents += -1 + "/" + -1 + "/"; }
		}
		fileContents += "$";

		//troopcommand
		for(i = 0; i < Arc.TroopCommand.CurrentArmy; i++) {
			fileContents += Arc.TroopCommand.Troops[i].FKType + "/";
			fileContents += Arc.TroopCommand.Troops[i].Pos.x + "/";
			fileContents += Arc.TroopCommand.Troops[i].Pos.y + "/";
		}
		fileContents += "$";

		//enemy buildcommand

		for(i = 0; i < Arc.EnemyBuildCommand.BuildCount; i++) {
			fileContents += Arc.EnemyBuildCommand.Buildings[i].Pos.x + "/" + Arc.EnemyBuildCommand.Buildings[i].Pos.y + "/";
			fileContents += Arc.EnemyBuildCommand.Buildings[i].FKType + "/";
		}
		fileContents += "$";

		//enemy
		for(i = 0; i < Arc.EnemyCommand.CurrentArmy; i++) {
			fileContents += Arc.EnemyCommand.Enemies[i].Pos.x + "/" + Arc.EnemyCommand.Enemies[i].Pos.y + "/";
		}

		fileContents += "$" + Arc.ScenarioStructure.ScenarioSelected;

		fileContents += "$" + (Arc.ScenarioStructure.ScenarioContinued ? 1 : 0);

		fileContents += "$" + (Arc.BuildCommand.KeepPlaced ? 1 : 0);

		fileContents += "$" + Arc.GameCommand.GameTime;

		fileContents += "$" + Arc.EnemyCommand.AttackTimePeriod;

		fileContents += "$" + Arc.GameCommand.Difficulty;

		// The whole save is one line with a trailing "/" inside each list section, which the load
		// loops rely on.
		StreamWriter file = File.CreateText(fileName);
		file.WriteLine(fileContents);
		file.Close();

		Arc.UGUIMain.RreshSaveGameMenu();
	}

	/// <summary>
	/// Does nothing if the file is missing. Otherwise Loading stays true until the rebuild
	/// finishes.
	/// </summary>
	public void LoadFromFile(string fileName) {
		fileName = SavePath + fileName + "_sav.dat";
		if(File.Exists(fileName)) {
			Loading = true;
			int i = 0;
			
			StreamReader Reader = File.OpenText(fileName);

			string Data = Reader.ReadLine();
			Reader.Close();
			string[] Splits = Data.Split("$"[0]);
			
			string scenarioMode = Splits[10];
			// Scenario, continued flag and difficulty are set before the map is rebuilt;
			// difficulty 0 also turns off enemy spawning and destruction.
			Arc.ScenarioStructure.SelectScenario(int.Parse(scenarioMode));
			string continued = Splits[11];
			Arc.ScenarioStructure.ScenarioContinued = int.Parse(continued) == 1 ? true : false;
			string diff = Splits[15];
			Arc.GameCommand.Difficulty = int.Parse(diff);
			if(Arc.GameCommand.Difficulty == 0) {
				Arc.ScenarioStructure.DestroyEnemy = false;
				Arc.ScenarioStructure.SpawnEnemy = false;
			}

			string[] Size = Splits[0].Split("/"[0]);
			Arc.CameraControl.newSize = float.Parse(Size[2]);
			Arc.CameraControl.MainCam.orthographicSize = Arc.CameraControl.newSize;
			Arc.CameraControl.newPos = new Vector2(float.Parse(Size[0]), float.Parse(Size[1]));

			// The saved seed is applied only for scenario 0; other scenarios keep their own map
			// generation.
			if(Arc.ScenarioStructure.ScenarioSelected == 0) {
				Arc.MapGen.customSeed = true;
				Arc.MapGen.mapSeed = int.Parse(Splits[1]);
			}
			
			// The map has to be rebuilt before trees and rocks are removed and buildings are
			// placed. Its reset clears the match time and raid time, so they are read after it.
			Arc.MapGen.NewMap();
			string loadTime = Splits[13];
			Arc.GameCommand.GameTime = float.Parse(loadTime);
			string attackTime = Splits[14];
			Arc.EnemyCommand.AttackTimePeriod = int.Parse(attackTime);

			// Each list ends with "/", so n pairs split into 2n+1 parts. Example: "3/4/7/1/" gives
			// 5 parts, so r = 0 and 2 pass the r + 2 < Length test and r = 4 stops. Positions are
			// parsed as integers and every tree at a listed position is removed.
			string[] Tree = Splits[2].Split("/"[0]);
			if(Tree[0] != string.Empty) {
				for(int r = 0; r + 2 < Tree.Length; r += 2) {
					i = 0;
					for(; i < Arc.MapGen.TreeCount; i++) {
						if(Arc.MapGen.Trees[i].Pos == new Vector2(int.Parse(Tree[r]), int.Parse(Tree[r + 1]))) {
							Arc.MapGen.Trees[i].RemoveObj();
						}
					}
				}
			}

			string[] Rock = Splits[3].Split("/"[0]);
			// Same pair layout and removal as the tree section, applied to rocks.
			if(Rock[0] != string.Empty) {
				for(int r = 0; r + 2 < Rock.Length; r+=2) {
					i = 0;
					for(; i < Arc.MapGen.RockCount; i++) {
						if(Arc.MapGen.Rocks[i].Pos == new Vector2(int.Parse(Rock[r]), int.Parse(Rock[r + 1]))) {
							Arc.MapGen.Rocks[i].RemoveObj();
						}
					}
				}
			}

			string[] ResourcesStr = Splits[4].Split("/"[0]);
			GameResources[0] = int.Parse(ResourcesStr[0]);
			GameResources[1] = int.Parse(ResourcesStr[1]);
			GameResources[2] = int.Parse(ResourcesStr[2]);

			Arc.UICommand.ResourceBar.SetText();
				
			string[] Builds = Splits[5].Split("/"[0]);
			if(Builds[0] != string.Empty) {
				i = 0;
				// Eight fields per building, 8n+1 parts with the trailing "/". Add creates the
				// building as the current blueprint, which is then placed at the saved position
				// and cleared so the next Add starts fresh.
				for(; i + 8 < Builds.Length; i += 8) {
					int[] BuildCosts = new int[4] { int.Parse(Builds[i + 4]), int.Parse(Builds[i + 5]), int.Parse(Builds[i + 6]), int.Parse(Builds[i + 7]) };
					Arc.BuildCommand.Add(Builds[i + 2], Builds[i + 3], BuildCosts);
					Arc.BuildCommand.CurrentBlueprint.SetInitPos(int.Parse(Builds[i]), int.Parse(Builds[i + 1]));
					Arc.BuildCommand.CurrentBlueprint = null;
				}
			}

			// Six fields per citizen: position, home, work. Buildings are already recreated above,
			// so home and work can be found by matching position.
			string[] Citizens = Splits[6].Split("/"[0]);
			i = 0;
			for(; i + 6 < Citizens.Length; i += 6) {
				Vector2 Home = new Vector2(int.Parse(Citizens[i + 2]), int.Parse(Citizens[i + 3]));
				Vector2 Work = new Vector2(int.Parse(Citizens[i + 4]), int.Parse(Citizens[i + 5]));
				FKBuild HomeBuild = null, WorkBuild = null;
				if(Home != -Vector2.one) {
					for(int j = 0; j < Arc.BuildCommand.BuildCount; j++) {
						if(Home == Arc.BuildCommand.Buildings[j].Pos) {
							HomeBuild = Arc.BuildCommand.Buildings[j];
						}
					}
				}
				if(Work != -Vector2.one) {
					for(int j = 0; j < Arc.BuildCommand.BuildCount; j++) {
						if(Work == Arc.BuildCommand.Buildings[j].Pos) {
							WorkBuild = Arc.BuildCommand.Buildings[j];
							// The worker count is rebuilt here because it is not stored in the
							// save.
							WorkBuild.Workers += 1;
						}
					}
				}

				Arc.CitizenCommand.Add(HomeBuild);
				if(WorkBuild != null) {
					Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].AddWork(WorkBuild);
					Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Work = WorkBuild;
				}
				// A destination of -1,-1 and a move position equal to the saved position keep the
				// citizen standing where it was saved.
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Dest = -Vector2.one;
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos.x = int.Parse(Citizens[i]);
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos.y = int.Parse(Citizens[i + 1]);
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].MovePos = Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos;
			}

			FKBuild ParentBuild = null;
			string[] Troops = Splits[7].Split("/"[0]);
			i = 0;
			
			// Three fields per troop (type, x, y). Troops are added with no parent building and
			// are given their own position as destination so they stay put.
			for(; i + 2 < Troops.Length; i += 3) {
				Arc.TroopCommand.Add(Troops[i], ParentBuild);
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos = new Vector2(int.Parse(Troops[i + 1]), int.Parse(Troops[i + 2]));
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].MovePos = Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos;
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].SetDest(Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos);
			}
			
			string keepPlaced = Splits[12];
			Arc.BuildCommand.KeepPlaced = (int.Parse(keepPlaced) == 1 ? true : false);
			// If no keep had been placed at save time, a Keep is started again with zero costs.
			if(!Arc.BuildCommand.KeepPlaced) { Arc.BuildCommand.Add("Keep", "Keep", new int[4]); }

			string[] EnemyBuilds = Splits[8].Split("/"[0]);
			i = 0;
			// Three fields per enemy building: x, y, type, each added with the "Enemy" tag.
			for(; i + 3 < EnemyBuilds.Length; i += 3) {
				Arc.EnemyBuildCommand.Add(new Vector2(int.Parse(EnemyBuilds[i]), int.Parse(EnemyBuilds[i + 1])), EnemyBuilds[i + 2], "Enemy");
			}

			FKEnemyBuild EnemyParentBuild = null;
			string[] Enemies = Splits[9].Split("/"[0]);
			i = 0;
			// Two fields per enemy; each enemy is added with no parent building and held at its
			// saved position.
			for(; i + 2 < Enemies.Length; i += 2) {
				Arc.EnemyCommand.Add(EnemyParentBuild);
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos = new Vector2(int.Parse(Enemies[i]), int.Parse(Enemies[i + 1]));
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].MovePos = Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos;
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].SetDest(Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos);
			}
			
			Loading = false;
		}
	}
}
