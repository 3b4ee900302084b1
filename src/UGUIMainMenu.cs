/*
 * Title screen: Start wires the four buttons, and each handler hides this screen and hands off to
 * UGUIMain through the mMain canvas, except Exit, which quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUIMainMenu : MonoBehaviour {

		[SerializeField]
		private Canvas mMain;

		[SerializeField]
		private UnityEngine.UI.Button mNewGameBtn;

		[SerializeField]
		private UnityEngine.UI.Button mLoadGameBtn;

		[SerializeField]
		private UnityEngine.UI.Button mOptionsBtn;

		[SerializeField]
		private UnityEngine.UI.Button mExitBtn;



		// Use this for initialization
		void Start () {

			mNewGameBtn.onClick.AddListener( OnNewGameBtnEvent );
			mLoadGameBtn.onClick.AddListener( OnLoadGameBtnEvent );
			mOptionsBtn.onClick.AddListener( OnOptionsBtnEvent );
			mExitBtn.onClick.AddListener( OnExitBtnEvent );

		}
		





		#region	Event

		void OnNewGameBtnEvent()
		{
			// Scenario 0 is selected before the mode menu opens; the scenario list starts at index
			// 1 and never offers 0.
			Arc.ScenarioStructure.SelectScenario( 0 );


			this.gameObject.SetActive( false );
			mMain.GetComponent< UGUIMain >().ShowNodeMenu( true );
		}

		void OnLoadGameBtnEvent()
		{
			this.gameObject.SetActive( false );
			// "HOME" puts the save screen in load mode and makes its Back return here.
			mMain.GetComponent< UGUIMain >().ShowSaveGameMenu( true , "HOME" );
		}

		void OnOptionsBtnEvent()
		{
			this.gameObject.SetActive( false );
			mMain.GetComponent< UGUIMain >().ShowOptionsMenu( true );
		}

		void OnExitBtnEvent()
		{

			Application.Quit();
		}


		#endregion

}
