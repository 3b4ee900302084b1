/*
 * Difficulty picker. Each difficulty button hides this menu, writes a level from 0 to 3 into
 * Arc.GameCommand.Difficulty, switches the game state to Skirmish and shows the arrow menu through
 * the UGUIMain on mMain. Back instead resets Arc.ScenarioStructure and returns to the node menu.
 */
using UnityEngine;
using UnityEngine.UI;
public class UGUILevelMenu : MonoBehaviour
{
    [SerializeField]
    Canvas mMain;
	[SerializeField]
	Button mPeacefulBtn;
	[SerializeField]
	Button mEasyBtn;
	[SerializeField]
	Button mNormalBtn;
	[SerializeField]
	Button mHardBtn;
	[SerializeField]
	Button mBackBtn;
	// Use this for initialization
	void Start ()
	{
		mPeacefulBtn.onClick.AddListener (OnPeacefulBtnEvent);
		mEasyBtn.onClick.AddListener (OnEasyBtnEvent);
        mNormalBtn.onClick.AddListener(OnNormalBtnEvent);
		mHardBtn.onClick.AddListener (OnHardBtnEvent);
		mBackBtn.onClick.AddListener (OnBackBtnEvent);
	}
	void OnPeacefulBtnEvent ()
	{
        
		this.gameObject.SetActive(false);
        // Peaceful, level 0, is the only level that also clears both enemy flags on the scenario
        // structure. Easy, Normal and Hard do not write these flags, so they keep whatever value
        // they already had.
        Arc.GameCommand.Difficulty = 0;
        Arc.ScenarioStructure.DestroyEnemy = false;
        Arc.ScenarioStructure.SpawnEnemy = false;
        Arc.GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
	}
    void OnEasyBtnEvent()
    {
        this.gameObject.SetActive(false);
        Arc.GameCommand.Difficulty = 1;
        Arc.GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
    }
	void OnNormalBtnEvent ()
	{
        this.gameObject.SetActive(false);
        Arc.GameCommand.Difficulty = 2;
        Arc.GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
    }
    void OnHardBtnEvent()
    {
        this.gameObject.SetActive(false);
        Arc.GameCommand.Difficulty = 3;
        Arc.GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
    }
    void OnBackBtnEvent()
    {
        this.gameObject.SetActive (false);
        Arc.ScenarioStructure.Reset ();
        mMain.GetComponent<UGUIMain>().ShowNodeMenu(true);
    }
}
