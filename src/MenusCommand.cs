/*
 * Handles mouse clicks on world-space menu buttons. Each frame it raycasts from the cursor through
 * the UI camera against layer 14 only. A press on a button calls ButtonPress and remembers that
 * button. A release calls ButtonRelease(true) if the cursor is over any button and
 * ButtonRelease(false) if not, so dragging off a button cancels it.
 */
using UnityEngine;

public class MenusCommand : MonoBehaviour
{
	public MenuStructure MenuStructure;
	private MenuButton SelectedButton;

	public void Awake() {
		MenuStructure = gameObject.AddComponent<MenuStructure>();
	}

	public void Update() {
		if(Arc.UICommand.UICam) {
			RaycastHit2D RayHit;
			Vector2 RayPosition = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
			RayHit = Physics2D.Raycast(RayPosition, Arc.UICommand.UICam.transform.forward, 2, 1 << 14);

			if(RayHit) {
				if(Input.GetMouseButtonDown(0)) {
					SelectedButton = RayHit.collider.GetComponent<MenuButton>();
					SelectedButton.ButtonPress();
				}
				else if(Input.GetMouseButtonUp(0)) {
					if(SelectedButton) {
						SelectedButton.ButtonRelease(true);
						SelectedButton = null;
					}
				}

			}
			else {
				if(Input.GetMouseButtonUp(0)) {
					if(SelectedButton) {
						SelectedButton.ButtonRelease(false);
						SelectedButton = null;
					}
				}
			}
		}
	}
}

public enum enFunc {
	enFunc_Default,
	enFunc_Mode,
	enFunc_Scenarios,
}
