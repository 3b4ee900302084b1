/*
 * Victory screen: Resume keeps playing the won scenario, Next returns to the scenario list, and
 * Main Menu returns to the title screen. Both exits switch the state to MainMenu and hide the
 * in-game arrow canvas before showing their menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUIWinMenu : MonoBehaviour {


		[SerializeField]
		private Canvas mMain;
		

		[SerializeField]
		private UnityEngine.UI.Button mResumeBtn;

		[SerializeField]
		private UnityEngine.UI.Button mNextBtn;

		[SerializeField]
		private UnityEngine.UI.Button mMainMenuBtn;

		// Use this for initialization
		void Start () {
			
			mResumeBtn.onClick.AddListener( OnResumeBtnEvent );
			mNextBtn.onClick.AddListener( OnNextMissionBtnEvent );
			mMainMenuBtn.onClick.AddListener( OnMainMenuBtnEvent );
		}
		

		#region	Event
		
		void OnResumeBtnEvent()
		{
			// Resumes as the pause menu's Resume does.
			Arc.ScenarioStructure.ScenarioContinued = true;
			Arc.GameCommand.PauseGame( false );

			this.gameObject.SetActive( false );
		}


		void OnNextMissionBtnEvent()
		{	
			Arc.GameCommand.ChangeState( GameState.MainMenu );
			
			this.gameObject.SetActive( false );
			
			mMain.GetComponent< UGUIMain >().ShowArrowMenu( false );
			// ShowScenariosMenu rebuilds the list, so the highlight starts again on scenario 1
			// rather than on the one just won.
			mMain.GetComponent< UGUIMain >().ShowScenariosMenu( true );
		}
		
		void OnMainMenuBtnEvent()
		{	
			Arc.GameCommand.ChangeState( GameState.MainMenu );
			
			this.gameObject.SetActive( false );

			mMain.GetComponent< UGUIMain >().ShowArrowMenu( false );
			mMain.GetComponent< UGUIMain >().ShowMainMenu( true );
		}
		

		#endregion
}
