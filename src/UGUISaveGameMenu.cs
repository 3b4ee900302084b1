/*
 * Save and load screen whose mode comes from SetFromStr: "HOME" and "RESUME_LOAD" load,
 * "RESUME_SAVE" saves under a typed name. SetData rebuilds the list from
 * Arc.DataCommand.LoadSaveFiles, one UGUISaveGameItem per file, and selects the first. Row clicks
 * update strSelectedFileName and the time label. The action button then loads the selected file or
 * saves under the input field's text, and Back returns to the screen the mode names.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UGUISaveGameMenu : MonoBehaviour {


		[SerializeField]
		private Canvas mMain;


		[SerializeField]
		private UnityEngine.UI.Button mBackBtn;
		[SerializeField]
		private UnityEngine.UI.Button mLoadBtn;
		[SerializeField]
		private UnityEngine.UI.Button mDelBtn;
		

		[SerializeField]
		private UnityEngine.UI.Text mText;
		
		[SerializeField]
		private UnityEngine.UI.Text mLoadText;

		[SerializeField]
		private UnityEngine.UI.InputField mInputField;



		public GameObject mItemPrefab;
		public GameObject mPrefabRoot;


		/// <summary>
		/// Any other mode value leaves the label and input field as they were, makes the action
		/// button do nothing, and makes Back only hide this screen.
		/// </summary>
		string mFromStr = "";


		string mSaveStr = "";


		/// <summary>
		/// Name of the highlighted file, minus the last eight characters of its file name; null
		/// when the list is empty.
		/// </summary>
		string strSelectedFileName = "";

		// Use this for initialization
		void Start () {
	
			mBackBtn.onClick.AddListener( OnBackBtnEvent );
			mLoadBtn.onClick.AddListener( OnLoadBtnEvent );
			mDelBtn.onClick.AddListener( OnDelBtnEvent );

			// onEndEdit fires when editing of the field ends, so CurrentSave follows the typed
			// name even before Save is pressed.
			mInputField.onEndEdit.AddListener( OnEndEditEvent );
		}

		void OnEndEditEvent( string strContent )
		{

			mSaveStr = strContent;

			Arc.DataCommand.CurrentSave = strContent;
		}

		public void SetFromStr( string strFrom )
		{
			mFromStr = strFrom;
			
			// Both load modes look the same; they differ only in where Back returns.
			if( "HOME".Equals( mFromStr ) || "RESUME_LOAD".Equals( mFromStr ))
			{
				mLoadText.text = "Load";
				mInputField.gameObject.SetActive( false );
			}
			else if( "RESUME_SAVE".Equals( mFromStr ) )
			{
				mLoadText.text = "Save";
				mInputField.gameObject.SetActive( true );
			}
		}
		
		public void SetData()
		{
			//清除原来的
			for( int i = 0 ; i < mPrefabRoot.transform.childCount ; i++ )
			{
				// Destroy is deferred to the end of the frame, so childCount does not shrink
				// during the loop and every old row is reached; the old rows still exist while the
				// new ones are added.
				GameObject goItem = mPrefabRoot.transform.GetChild( i ).gameObject;
				
				if( goItem != null )
					Destroy( goItem );
				
			}
			
			int iCount = 0;
			
			
			//添加新创建的
			FileInfo[] files = Arc.DataCommand.LoadSaveFiles();
			
			// The selection and time text are cleared, so with no save files nothing is selected.
			strSelectedFileName = null;
			mText.text = "";
			foreach( FileInfo file in files )
			{
				iCount++;
				
				// Drops the last eight characters of the file name, e.g. a 13-character name keeps
				// its first 5; a name shorter than eight characters makes Substring throw.
				string strName = Path.GetFileName( file.ToString() ).Substring( 0 , Path.GetFileName( file.ToString() ).Length - 8  );
				// The time text is the file's creation time, formatted by the current culture.
				string strTime = File.GetCreationTime( file.ToString() ).ToString();
				
				
				
				GameObject goItem = GameObject.Instantiate( mItemPrefab );
				if( goItem != null )
				{
					goItem.transform.parent = mPrefabRoot.transform;
					// Rows are stacked 62 units apart from the root's origin: the first at y 0,
					// the third at y -124.
					goItem.transform.localPosition = new Vector3( 0 , -( iCount - 1 ) * 62 , 0 );
					goItem.GetComponent< RectTransform >().localScale = new Vector3( 1 , 1 , 1 );
					UGUISaveGameItem uGUISaveGameItem = goItem.GetComponent< UGUISaveGameItem >();
					
					if( uGUISaveGameItem != null )
					{
						uGUISaveGameItem.SetDisplay( strName , strTime );
						// Rows are recreated on every SetData, so each row gets this handler once.
						uGUISaveGameItem.HandleClickEvent += HandleClickEvent;

						uGUISaveGameItem.SetSelected( false );

						// The first file gets the highlight, the time text and the selection, so
						// load works without a click.
						if( iCount == 1 )
						{
							mText.text = strTime;
							uGUISaveGameItem.SetSelected( true );
							strSelectedFileName = strName;

						}
					}
				}
				
				
			}
		}
		
		void HandleClickEvent( UGUISaveGameItem uGUISaveGameItem )
		{
			mText.text = uGUISaveGameItem.mCreateTime;

			strSelectedFileName = uGUISaveGameItem.mFileName;


			// Clears the highlight on every child, including old rows not yet destroyed, then
			// marks the clicked row.
			for( int i = 0 ; i < mPrefabRoot.transform.childCount ; i++ )
			{
				GameObject goItem = mPrefabRoot.transform.GetChild( i ).gameObject;
				
				if( goItem != null )
				{

					UGUISaveGameItem uGUISaveGameItemBefore = goItem.GetComponent< UGUISaveGameItem >();

					if( uGUISaveGameItemBefore != null )
					{
						uGUISaveGameItemBefore.SetSelected( false );
					}
				
				}
				
			}

			uGUISaveGameItem.SetSelected( true );



		}

		#region	Event

		void OnBackBtnEvent()
		{
			this.gameObject.SetActive( false );

			// "RESUME_LOAD" and "RESUME_SAVE" both return to the pause menu; "HOME" returns to the
			// title screen.
			if( "HOME".Equals( mFromStr ) )
			{
				mMain.GetComponent< UGUIMain >().ShowMainMenu( true );
			}
			else if( "RESUME_LOAD".Equals( mFromStr ))
			{
				mMain.GetComponent< UGUIMain >().ShowResumeMenu( true );
			}
			else if( "RESUME_SAVE".Equals( mFromStr ) )
			{
				mMain.GetComponent< UGUIMain >().ShowResumeMenu( true );
			}

		}

		void OnLoadBtnEvent()
		{
			
			// In load modes nothing happens until a file is selected.
			if( ( "HOME".Equals( mFromStr ) || "RESUME_LOAD".Equals( mFromStr ) ) && strSelectedFileName != null )
			{
				// Loading switches to play state and unpauses before reading the file, then shows
				// the in-game arrow canvas in place of this screen.
				Arc.GameCommand.ChangeState( GameState.Skirmish );
				Arc.GameCommand.PauseGame( false );

				Arc.DataCommand.CurrentSave = strSelectedFileName;
				Arc.DataCommand.LoadFromFile( Arc.DataCommand.CurrentSave );

				this.gameObject.SetActive( false );

				mMain.GetComponent< UGUIMain >().ShowArrowMenu( true );
			}
			else if( "RESUME_SAVE".Equals( mFromStr ) )
			{


				// The field's text is read again here, so the save name does not depend on
				// onEndEdit having fired.
				mSaveStr = mInputField.text;
				Arc.DataCommand.CurrentSave = mSaveStr;
				
				// The save runs as a coroutine on this component, and this screen stays active in
				// save mode, so Unity keeps running it; deactivating this object would stop the
				// coroutine.
				StartCoroutine( Arc.DataCommand.SaveToFile( Arc.DataCommand.CurrentSave ) );
			}
			
		}

		void OnDelBtnEvent()
		{

			// Passes the selected name to the confirm screen without hiding this one.
			mMain.GetComponent< UGUIMain >().ShowComfirmMenu( true  , strSelectedFileName  );

		}
		#endregion
}
