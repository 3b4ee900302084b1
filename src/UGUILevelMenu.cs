using UnityEngine;
using UnityEngine.UI;
using Arc;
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
        GameCommand.Difficulty = 0;
        // Peaceful is difficulty 0 with enemies neither spawned nor destroyed. The other buttons
        // leave these two flags as they are.
        ScenarioStructure.DestroyEnemy = false;
        ScenarioStructure.SpawnEnemy = false;
        GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
	}
    void OnEasyBtnEvent()
    {
        this.gameObject.SetActive(false);
        // Difficulty runs from 0 (peaceful) to 3 (hard), and each button sets it before entering
        // Skirmish.
        GameCommand.Difficulty = 1;
        GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
    }
	void OnNormalBtnEvent ()
	{
        this.gameObject.SetActive(false);
        GameCommand.Difficulty = 2;
        GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
    }
    void OnHardBtnEvent()
    {
        this.gameObject.SetActive(false);
        GameCommand.Difficulty = 3;
        GameCommand.ChangeState(GameState.Skirmish);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
    }
    void OnBackBtnEvent()
    {
        this.gameObject.SetActive (false);
        // Only Back resets the scenario structure. The difficulty buttons keep it.
        ScenarioStructure.Reset ();
        mMain.GetComponent<UGUIMain>().ShowNodeMenu(true);
    }
}
