/*
 * Pause menu shown during play: Resume clears the pause and hides the menu, Save and Load open the
 * save screen in their own modes so its Back returns here, and Main Menu switches the game state
 * and swaps the in-game arrow canvas for the title screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUIResumeMenu : MonoBehaviour {


		[SerializeField]
		private Canvas mMain;
		
		[SerializeField]
		private UnityEngine.UI.Button mResumeGameBtn;
		[SerializeField]
		private UnityEngine.UI.Button mSaveGameBtn;
		[SerializeField]
		private UnityEngine.UI.Button mLoadGameBtn;
		[SerializeField]
		private UnityEngine.UI.Button mMainMenuBtn;

		// Use this for initialization
		void Start () {
			
			mResumeGameBtn.onClick.AddListener( OnResumeGameBtnEvent );
			mLoadGameBtn.onClick.AddListener( OnLoadGameBtnEvent );
			mSaveGameBtn.onClick.AddListener( OnSaveGameBtnEvent );
			mMainMenuBtn.onClick.AddListener( OnMainMenuBtnEvent );

		}
		

		#region	Event
		
		void OnResumeGameBtnEvent()
		{
			// ScenarioContinued is set before unpausing; the win screen's Resume makes the same
			// pair of calls.
			Arc.ScenarioStructure.ScenarioContinued = true;
			Arc.GameCommand.PauseGame( false );

			this.gameObject.SetActive( false );
		}
		
		void OnLoadGameBtnEvent()
		{
			this.gameObject.SetActive( false );
			mMain.GetComponent< UGUIMain >().ShowSaveGameMenu( true , "RESUME_LOAD");
		}
		

		
		void OnSaveGameBtnEvent()
		{
			this.gameObject.SetActive( false );
			mMain.GetComponent< UGUIMain >().ShowSaveGameMenu( true , "RESUME_SAVE");
		}
		
		void OnMainMenuBtnEvent()
		{
			// The state changes first, then the arrow canvas is hidden so it does not stay over
			// the title screen.
			Arc.GameCommand.ChangeState( GameState.MainMenu );

			this.gameObject.SetActive( false );
			
			mMain.GetComponent< UGUIMain >().ShowArrowMenu( false );
			mMain.GetComponent< UGUIMain >().ShowMainMenu( true );
		}


		#endregion
}
