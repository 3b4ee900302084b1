/*
 * Builds one clickable menu entry: a sprite and collider on layer 14 under the menu parent, and a
 * GUIText label placed over it. Init must run first, since the other Init methods change the label
 * and scale it creates; most of them end with PositionText to re-place the label after resizing.
 * Press darkens the sprite; release restores it and, when released over the button, hands MenuType
 * to MenuFunction. Flag fields choose the label layout, and label buttons ignore clicks.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
		private string MenuType;
		
		public GameObject TextObj;
		
		public SpriteRenderer SprRend;

		private bool IsInput = false;

		private bool IsSave = false;

		private bool IsScenario = false;

		private bool IsDescription = false;

		private bool IsLabel = false;

		public MenuButton OptionParent;
		
		public string SaveFile;
		public string SaveDate;

		public string ScenarioName;

		public int Scenario;

		public void Init(string SentType, Vector2 SentPos)
		{
				MenuType = SentType;
				
				gameObject.layer = 14;
				
				gameObject.transform.parent = Arc.MenusCommand.MenuStructure.MenuParent.transform;
				
				SprRend = gameObject.AddComponent<SpriteRenderer>();
				
				SprRend.sprite = Resources.Load<Sprite>("Materials/Textures/UI/Menus/ButtonBack");
				
				SprRend.sortingOrder = 1;
				
				gameObject.transform.localScale = new Vector2 (1.2f, 0.5f);
				gameObject.transform.position = SentPos;
				
				gameObject.AddComponent<BoxCollider2D>();
				
				TextObj = (GameObject)Instantiate (Resources.Load("Prefabs/UI/TextUI"));

				TextObj.GetComponent<GUIText>().text = SentType;

				TextObj.GetComponent<GUIText>().color = new Color(0.55f, 0.5f, 0.43f, 1f);

				TextObj.GetComponent<GUIText>().fontSize = Arc.UICommand.GlobalFontSize;

				TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleCenter;
				TextObj.GetComponent<GUIText>().alignment = TextAlignment.Center;

				TextObj.transform.parent = gameObject.transform;

				if (SentType == "Resolution" || SentType == "Fullscreen" || SentType == "Sound" || SentType == "Music") {

						// These buttons use 13/16 of the global font size; with a size of 16 that
						// is 13.
						TextObj.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16f * 13f);

				}

				if (SentType == "ScrollUP") {

						SprRend.sortingOrder = 2;

						gameObject.transform.localScale = new Vector2 (0.25f, 0.5f);

						TextObj.GetComponent<GUIText>().text = "▲";

				} else if (SentType == "ScrollDOWN") {

						SprRend.sortingOrder = 2;

						gameObject.transform.localScale = new Vector2 (0.25f, 0.5f);

						TextObj.GetComponent<GUIText>().text = "▼";

						TextObj.GetComponent<GUIText>().anchor = TextAnchor.LowerCenter;

				}

				PositionText ();
		}

		public void InitFile(string SentSaveFile, string SentSaveDate)
		{

			IsSave = true;

			SaveFile = SentSaveFile;

			SaveDate = SentSaveDate;

			TextObj.GetComponent<GUIText>().text = SaveFile;

			TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
			TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;

			gameObject.transform.localScale = new Vector2 (3f, 0.5f);

				PositionText ();
		}

		public void InitInput()
		{
				IsInput = true;
			
				TextObj.GetComponent<GUIText>().text = "Enter Save Name";

				TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
				TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;

				TextObj.GetComponent<GUIText>().color *= 0.75f;

				SprRend.sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
				SprRend.color *= 0.8f;
			
				gameObject.transform.localScale = new Vector2 (3.85f, 0.35f);

			PositionText ();
		}

		public void InitScenrio(int SentScenario)
		{
				IsScenario = true;

				Scenario = SentScenario;

				// The scenario is selected only to read its name, then Reset is called on the
				// scenario structure.
				Arc.ScenarioStructure.SelectScenario(Scenario);

				ScenarioName = Arc.ScenarioStructure.ScenarioName;

				Arc.ScenarioStructure.Reset ();

				TextObj.GetComponent<GUIText>().text = ScenarioName;

				
				TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
				TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
				
				gameObject.transform.localScale = new Vector2 (3f, 0.5f);

				PositionText ();
		}

		public void InitDestcription(Vector2 SentScale)
		{
				IsDescription = true;

				TextObj.GetComponent<GUIText>().text = string.Empty;

				TextObj.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16f * 12f);

				TextObj.GetComponent<GUIText>().lineSpacing = 1.25f;

				TextObj.GetComponent<GUIText>().anchor = TextAnchor.UpperLeft;
				TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
				
				gameObject.transform.localScale = SentScale;

				PositionText ();
		}
		
		public void InitOption(string Sentstring, MenuButton SentParent)
		{
				OptionParent = SentParent;
				
				TextObj.GetComponent<GUIText>().text = Sentstring;
		
				gameObject.transform.localScale = new Vector2 (0.25f, 0.5f);
				
				PositionText ();

				// Strips the direction suffix from MenuType: a name ending in P loses two
				// characters and any other loses four, so "MusicUP" and "MusicDOWN" both give
				// "Music". MenuType must be long enough for the cut.
				string OptionType = MenuType;
		
				if (OptionType[OptionType.Length - 1] == 'P') {
						OptionType = OptionType.Substring(0, OptionType.Length - 2);
						
				} else {
						OptionType = OptionType.Substring(0, OptionType.Length - 4);
						
				}
		
				// Sound and Music are left out of the ChangeOption call with 0 that every other
				// type gets.
				if (OptionType != "Sound" && OptionType != "Music") {
						Arc.DataCommand.ChangeOption (OptionType, 0, OptionParent);
				}
				
		}

		public void InitLabel()
		{
				IsLabel = true;

				SprRend.color *= 0.75f;
				// Multiplying a Color scales alpha too, so alpha is set back to 1 after darkening.
				SprRend.color = new Color(SprRend.color.r, SprRend.color.g, SprRend.color.b, 1);

				TextObj.GetComponent<GUIText>().color *= 0.75f;
				TextObj.GetComponent<GUIText>().color = new Color(TextObj.GetComponent<GUIText>().color.r, TextObj.GetComponent<GUIText>().color.g, TextObj.GetComponent<GUIText>().color.b, 1);
		}
		
		/// <summary>
		/// GUIText positions are given as fractions of the screen, so the UI camera's screen point
		/// is divided by the screen size at the end. Save, input and scenario labels start 0.25 in
		/// from the button's left edge, and descriptions start near its top-left corner.
		/// </summary>
		public void PositionText()
		{
				if (IsSave || IsInput || IsScenario) {
						TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint (new Vector3 (gameObject.transform.position.x - gameObject.GetComponent<SpriteRenderer> ().bounds.extents.x + 0.25f, gameObject.transform.position.y, 0));
				} else if (IsDescription) {
						TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint (new Vector3 (gameObject.transform.position.x - gameObject.GetComponent<SpriteRenderer> ().bounds.extents.x + 0.15f, gameObject.transform.position.y + gameObject.GetComponent<SpriteRenderer> ().bounds.extents.y - 0.25f, 0));
				} else {
						TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint (new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, 0));
				}

				TextObj.transform.position = new Vector3 (TextObj.transform.position.x * (1f / Screen.width), TextObj.transform.position.y * (1f / Screen.height), 1);
		}

		public void ButtonPress()
		{
				if (!IsLabel) {
						Arc.AudioCommand.PlayUI ("Button", "Press");

						// Release divides by the same 0.8, so each press needs a matching release
						// to restore the colour.
						gameObject.GetComponent<Renderer>().material.color *= 0.8f;
				}
		}
		
		public void ButtonRelease(bool OnButton)
		{
				if (!IsLabel) {
						Arc.AudioCommand.PlayUI ("Button", "Release");

						gameObject.GetComponent<Renderer>().material.color /= 0.8f;
				
						if (OnButton)
						{
								Arc.MenusCommand.MenuStructure.MenuFunction(MenuType, this);
						}
				}
		}
}
