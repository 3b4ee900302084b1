/*
 * Bootstraps the game from one scene object: it attaches a set of command components to its own
 * GameObject, spawns the main camera from a Resources prefab, and stores each in a static field so
 * other code can reach them without lookups. Only once all are created does it reset and load
 * data, initialise the game command and hide the loading menu. It also offers static helpers to
 * spawn an object at a position and to destroy one after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Arc:MonoBehaviour 
{
	//----------------------
	// 			Commands
	//----------------------
	public static DataCommand DataCommand;
	public static GameCommand GameCommand;
	public static MenusCommand MenusCommand;
	public static AtlasCommand AtlasCommand;
    public static AudioCommand AudioCommand;
	public static UICommand UICommand;
	public static MapGen MapGen;
	public static FogMap FogMap;
	public static MiniMap MiniMap;
	public static CameraControl CameraControl;
	public static BuildCommand BuildCommand;
	public static EnemyBuildCommand EnemyBuildCommand;
	public static CitizenCommand CitizenCommand;
	public static TroopCommand TroopCommand;
	public static EnemyCommand EnemyCommand;
	public static ScenarioStructure ScenarioStructure;
    public static UGUIMain UGUIMain;

	public IEnumerator Start() 
	{
		// Yielding the coroutine makes Start wait until LoadScripts finishes, so every static
		// field is set before RunScripts uses them.
		yield return LoadScripts();

		RunScripts();
	}

	public IEnumerator LoadScripts()
	{
		DataCommand = gameObject.AddComponent<DataCommand>();
		MenusCommand = gameObject.AddComponent<MenusCommand>();
		AtlasCommand = gameObject.AddComponent<AtlasCommand>();
		AudioCommand = gameObject.AddComponent<AudioCommand>();
		UICommand = gameObject.AddComponent<UICommand>();
		MapGen = gameObject.AddComponent<MapGen>();
		FogMap = gameObject.AddComponent<FogMap>();
		MiniMap = gameObject.AddComponent<MiniMap>();
        // Found among existing scene objects rather than added, so one must already be in the
        // scene.
        UGUIMain = FindObjectOfType<UGUIMain>();

        GameObject newMainCamera = Instantiate(Resources.Load("Prefabs/Main Camera") as GameObject);
		// Attached to the spawned camera instance, not to this object.
		CameraControl = newMainCamera.AddComponent<CameraControl>();
		BuildCommand = gameObject.AddComponent<BuildCommand>();
		EnemyBuildCommand = gameObject.AddComponent<EnemyBuildCommand>();
		CitizenCommand = gameObject.AddComponent<CitizenCommand>();
		TroopCommand = gameObject.AddComponent<TroopCommand>();
		EnemyCommand = gameObject.AddComponent<EnemyCommand>();
		GameCommand = gameObject.AddComponent<GameCommand>();
		ScenarioStructure = gameObject.AddComponent<ScenarioStructure>();

        // Waits one frame before RunScripts runs.
        yield return null;
    }

	public void RunScripts()
	{
		DataCommand.Reset ();
		DataCommand.LoadPrefs ();

		GameCommand.Init ();
        UGUIMain.ShowLoadingMenu(false);
    }

	public static GameObject InstantiateObj(GameObject SentObj, Vector2 SentPos)
	{
		GameObject TempGO;
		TempGO = Instantiate (SentObj);
		// The Vector2 becomes a Vector3 with z set to 0.
		TempGO.transform.position = SentPos;
		return TempGO;
	}

	public static void DestroyObj(GameObject SentObj, float SentTime)
	{
		// The delay is in seconds.
		Destroy (SentObj,SentTime);
	}
}
