/*
 * Scenario picker: SetData rebuilds one UGUIScenariosItem for each scenario index from 1 up to
 * ScenarioCount - 1, then selects scenario 1 and shows its description. Clicking a row selects its
 * scenario in Arc.ScenarioStructure, stores its index in mSelectIndex and moves the highlight.
 * Play hides the screen and either starts the game or, for index 3, goes to the purchase
 * confirmation. Back resets the scenario state and returns to the mode menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUIScenariosMenu : MonoBehaviour {


		[SerializeField]
		private Canvas mMain;
		[SerializeField]
		private UnityEngine.UI.Button mBackBtn;
		[SerializeField]
		private UnityEngine.UI.Button mPlayBtn;

		[SerializeField]
		private UnityEngine.UI.Text mText;


		/// <summary>
		/// Index of the chosen scenario; it stays -1 until a list with at least one row is built,
		/// and SetData leaves it unchanged when ScenarioCount is 1 or less.
		/// </summary>
		private int mSelectIndex = -1;

		public GameObject mItemPrefab;
		public GameObject mPrefabRoot;




		// Use this for initialization
		void Start () {

			mBackBtn.onClick.AddListener( OnBackBtnEvent );
			mPlayBtn.onClick.AddListener( OnPlayBtnEvent );
			
			
		}
		



		public void SetData()
		{
			//清除原来的
			for( int i = 0 ; i < mPrefabRoot.transform.childCount ; i++ )
			{
				// Destroy is deferred, so the loop reaches every old row before any is removed.
				GameObject goItem = mPrefabRoot.transform.GetChild( i ).gameObject;

				if( goItem != null )
					Destroy( goItem );

			}

			UGUIScenariosItem uGUIScenariosItemFirst = null;


			//添加新创建的
			for( int i = 1 ; i < Arc.ScenarioStructure.ScenarioCount ; i++ )
			{
				// Index 0 is skipped; with ScenarioCount 4 the rows are indices 1, 2 and 3.
				GameObject goItem = GameObject.Instantiate( mItemPrefab );
				if( goItem != null )
				{
					goItem.transform.parent = mPrefabRoot.transform;
					// Row i sits at y -(i-1)*62, so scenario 1 is at 0 and scenario 3 at -124.
					goItem.transform.localPosition = new Vector3( 0 , -( i - 1 ) * 62 , 0 );
					goItem.GetComponent< RectTransform >().localScale = new Vector3( 1 , 1 , 1 );
					UGUIScenariosItem uGUIScenariosItem = goItem.GetComponent< UGUIScenariosItem >();

					if( uGUIScenariosItem != null )
					{
						uGUIScenariosItem.SetDisplay( i );
						uGUIScenariosItem.HandleClickEvent += HandleClickEvent;

						uGUIScenariosItem.SetSelected( false );

						if( i == 1 )
						{
							uGUIScenariosItemFirst = uGUIScenariosItem;
							mSelectIndex = 1;
						}
					}
				}


			}

			// Each SetDisplay call above ended with Reset, so scenario 1 has to be selected again
			// here before its description is read.
			if( uGUIScenariosItemFirst != null )
			{
				Arc.ScenarioStructure.SelectScenario( 1 );

				string strScenariosDescription = Arc.ScenarioStructure.ScenarioDescription;

				mText.text = strScenariosDescription;

				uGUIScenariosItemFirst.SetSelected( true );


			}
		}

		void HandleClickEvent( UGUIScenariosItem uGUIScenariosItem )
		{			
			// Selecting the scenario is what makes ScenarioDescription return this row's text.
			Arc.ScenarioStructure.SelectScenario( uGUIScenariosItem.mScenario );

			string strScenariosDescription = Arc.ScenarioStructure.ScenarioDescription;

			mText.text = strScenariosDescription;

			mSelectIndex = uGUIScenariosItem.mScenario;

			for( int i = 0 ; i < mPrefabRoot.transform.childCount ; i++ )
			{
				GameObject goItem = mPrefabRoot.transform.GetChild( i ).gameObject;

				if( goItem != null )
				{	
					UGUIScenariosItem uGUIScenariosItemBefore = goItem.GetComponent< UGUIScenariosItem >();



					if( uGUIScenariosItemBefore != null )
					{
						uGUIScenariosItemBefore.SetSelected( false );
					}

				}
				
			}
			
			uGUIScenariosItem.SetSelected( true );


		}


		#region	Event

		void OnBackBtnEvent()
		{

			this.gameObject.SetActive( false );
			// Back resets Arc.ScenarioStructure after the selections made by SetData or row
			// clicks.
			Arc.ScenarioStructure.Reset();
			mMain.GetComponent< UGUIMain >().ShowNodeMenu( true );



		}

		void OnPlayBtnEvent()
		{
			this.gameObject.SetActive( false );

			// Index 3 is the one scenario sent to the purchase confirmation with enFunc_Scenarios;
			// every other index shows the arrow canvas and switches to play at once.
			if( mSelectIndex == 3 )
			{
	
				mMain.GetComponent< UGUIMain >().ShowBuyComfirmMenu( true , enFunc.enFunc_Scenarios );
			}
			else
			{
				
				mMain.GetComponent< UGUIMain >().ShowArrowMenu( true );
				Arc.GameCommand.ChangeState( GameState.Skirmish );
			}



		}

		#endregion
}
