/*
 * Mode selection screen reached from New Game: Scenarios opens the scenario list, Skirmish goes to
 * the purchase confirmation, and Back returns to the title screen, each hiding this canvas first
 * and switching the next one through UGUIMain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUIModeMenu : MonoBehaviour {


		[SerializeField]
		private Canvas mMain;
		
		[SerializeField]
		private UnityEngine.UI.Button mScenariosBtn;
		
		[SerializeField]
		private UnityEngine.UI.Button mSkirmishBtn;
		
		[SerializeField]
		private UnityEngine.UI.Button mBackBtn;

		

		public void SetDisplay( bool bShow )
		{
			this.gameObject.SetActive( bShow );

		}
		
		// Use this for initialization
		void Start () {

			mScenariosBtn.onClick.AddListener( OnScenariosBtnEvent );
			mSkirmishBtn.onClick.AddListener( OnSkirmishBtnEvent );
			mBackBtn.onClick.AddListener( OnBackBtnEvent );
			
		}


		#region	Event

		void OnScenariosBtnEvent()
		{
			this.gameObject.SetActive( false );
			mMain.GetComponent< UGUIMain >().ShowScenariosMenu( true );

		}
		
		void OnSkirmishBtnEvent()
		{


			this.gameObject.SetActive( false );
			// Skirmish starts no game here; it only shows the purchase confirmation with
			// enFunc_Mode.
			mMain.GetComponent< UGUIMain >().ShowBuyComfirmMenu( true , enFunc.enFunc_Mode );
		}
		
		void OnBackBtnEvent()
		{
			this.gameObject.SetActive( false );
			mMain.GetComponent< UGUIMain >().ShowMainMenu( true );
		}
		#endregion
}
