/*
 * Builds one action button inside a building window: a grey backing sprite and a collider on layer
 * 10 tagged Window, plus a child icon whose sprite is loaded by the button's name. Pressing it
 * plays a sound and passes the name to the owning BuildWindow's RunAction.
 */
using UnityEngine;

public class BuildSub : MonoBehaviour
{
		public string SubName;

		private SpriteRenderer SubRenderer;

		private GameObject SubIcon;

		public int[] BuildCosts;

		private BuildWindow BuildWindow;

		public void Init(string SentName, BuildWindow SentWindow)
		{
				SubName = SentName;

				BuildWindow = SentWindow;

				SubRenderer = gameObject.AddComponent<SpriteRenderer> ();

				SubRenderer.sortingOrder = 2;
				SubRenderer.sprite = Resources.Load<Sprite> ("Materials/Textures/UI/BuildWindow");
				SubRenderer.color = new Color(0.4f, 0.4f, 0.4f);


				SubIcon = new GameObject ("SubIcon");

				SubIcon.layer = 10;
				SubIcon.tag = "Window";


				SubIcon.AddComponent<SpriteRenderer> ();

				SubIcon.GetComponent<SpriteRenderer> ().sortingOrder = 3;
				SubIcon.GetComponent<SpriteRenderer> ().sprite = Resources.Load<Sprite> ("Materials/Textures/UI/BuildBar/BuildSubIcons/" + SubName);
				SubIcon.GetComponent<SpriteRenderer> ().color = Color.white;

				SubIcon.transform.localScale = new Vector3 (0.65f, 0.65f, 1f);
				// The icon sits at the backing sprite's horizontal extent, so that sprite must be
				// assigned first. Parenting before the final 0.8 scale makes the icon shrink with
				// the button.
				SubIcon.transform.position = transform.position + new Vector3 (gameObject.GetComponent<SpriteRenderer> ().bounds.extents.x, 0f);
				SubIcon.transform.parent = transform;


				gameObject.name = SentName + " Sub";
				gameObject.layer = 10;
				gameObject.tag = "Window";

				gameObject.AddComponent<BoxCollider2D>();

				transform.localScale = new Vector3 (0.8f, 0.8f, 1f);

				// BuildCosts is set only for these two names and stays null for any other.
				if (SubName == "Build Troop") {
						BuildCosts = new int[] {0, 5, 1};
				} else if (SubName == "Build Archer") {
						BuildCosts = new int[] {2, 8, 0};
				}
		}


		public void SubPress()
		{
				Arc.AudioCommand.PlayUI ("Sub", "Press");

				BuildWindow.RunAction (SubName);
		}

		public void SubRelease()
		{
				Arc.AudioCommand.PlayUI ("Sub", "Release");
		}
}
