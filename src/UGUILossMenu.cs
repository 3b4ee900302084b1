/*
 * Menu with restart, next and main-menu buttons. Restart hides it, shows the arrow menu again and
 * re-enters Skirmish. Next and main menu switch to the MainMenu state, hide the arrow menu and
 * open either the scenarios menu or the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
public class UGUILossMenu : MonoBehaviour
{
	[SerializeField]
	Canvas mMain;
	[SerializeField]
	Button mDefeatedBtn;
	[SerializeField]
	Button mRestartBtn;
	[SerializeField]
	Button mNextBtn;
	[SerializeField]
	Button mMainMenuBtn;
	// Use this for initialization
	void Start ()
	{
		mDefeatedBtn.onClick.AddListener(OnDefeatedBtnEvent);
		mRestartBtn.onClick.AddListener(OnRestartBtnEvent);
		mNextBtn.onClick.AddListener(OnNextBtnEvent);
		mMainMenuBtn.onClick.AddListener(OnMainMenuBtnEvent);
	}
	void OnDefeatedBtnEvent()
	{
	}
	void OnRestartBtnEvent()
	{
		this.gameObject.SetActive(false);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(true);
        Arc.GameCommand.ChangeState(GameState.Skirmish);
	}
	void OnNextBtnEvent()
	{
        // Here the state changes before the menus are swapped, while restart shows the arrow menu
        // first and changes state afterwards.
        Arc.GameCommand.ChangeState(GameState.MainMenu);
        this.gameObject.SetActive(false);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(false);
        mMain.GetComponent<UGUIMain>().ShowScenariosMenu(true);
	}
	void OnMainMenuBtnEvent()
	{
        Arc.GameCommand.ChangeState(GameState.MainMenu);
        this.gameObject.SetActive(false);
        mMain.GetComponent<UGUIMain>().ShowArrowMenu(false);
        mMain.GetComponent<UGUIMain>().ShowMainMenu(true);
	}
}
