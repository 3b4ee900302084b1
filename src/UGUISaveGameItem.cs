/*
 * One row of the save list: SetDisplay stores the file name and creation time the row shows, and a
 * click on its Button is forwarded through HandleClickEvent with the row itself, so the owning
 * list can read those fields and move the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UGUISaveGameItem : MonoBehaviour {
	

		public delegate void ClickEvent( UGUISaveGameItem uGUISaveGameItem );
		public ClickEvent HandleClickEvent;

		
		[SerializeField]
		private UnityEngine.UI.Text mTextContent;

		[SerializeField]
		private UnityEngine.UI.Image mSelectedImage;



		public string mCreateTime = "";


		public string mFileName = "";

				// Use this for initialization
		void Start () {

			GetComponent< UnityEngine.UI.Button >().onClick.AddListener( OnClickEvent );

		}


		/// <summary>
		/// strContent becomes both the label and mFileName, so the visible text is exactly the name
		/// later used to load or delete.
		/// </summary>
		public void SetDisplay( string strContent , string strTime )
		{
			mFileName = strContent;
			mTextContent.text = strContent;
			mCreateTime = strTime;
		}
		

		#region event
		
		void OnClickEvent( )
		{
			if( HandleClickEvent != null )
				HandleClickEvent( this );
		}
		
		public void SetSelected( bool bSelected )
		{
			mSelectedImage.gameObject.SetActive( bSelected );
		}
		
		#endregion
}
