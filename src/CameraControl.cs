/*
 * Moves the orthographic main camera over the generated map. Zoom comes from the mouse wheel or a
 * value set from outside, and panning from middle-mouse dragging or axis values set from outside.
 * Each frame the camera eases toward its targets and stays inside the map. MouseLocked and
 * KeyboardLocked switch those inputs off, and losing application focus during a skirmish pauses
 * the game.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
	public Camera MainCam;
	public bool MouseLocked;
	public bool KeyboardLocked;
	public Vector2 newPos;
	public float newSize;

	Vector3 InitialPos;
	Vector3 InitialMiddlePos;

	bool GameFocus = true;

	float MoveSpeed = 0.5f;
	float SizeSpeed = 25;
	float MoveSmooth = 20;
	float SizeSmooth = 5;
	float MouseEdgeBorder = 10.0f;

	float fScrollWheelSize = 0;
	float fV = 0;
	float fH = 0;

	public void Awake()
	{
		gameObject.name = "Main Camera";
		MainCam = GetComponent<Camera>();

		// Starts centred on the map; newPos and newSize are the targets that later frames ease
		// toward.
		transform.position = new Vector3(Arc.MapGen.mapWidth / 2f, Arc.MapGen.mapHeight / 2f, 0);
		newPos = transform.position;
		newSize = MainCam.orthographicSize;
	}

	public void OnApplicationFocus(bool focusStatus)
	{
		GameFocus = focusStatus;

		if(Arc.GameCommand.CurrentState == GameState.Skirmish)
		{
			if(GameFocus == false && !Arc.GameCommand.Paused)
			{
				Arc.GameCommand.PauseGame(true);
			}
		}
	}

	public void SetScrollWheelSize(float fScrollWheelSizeValue)
	{
		fScrollWheelSize = fScrollWheelSizeValue;
	}

	public void SetAxis(float fV_Value, float fH_Value)
	{
		fV = fV_Value;
		fH = fH_Value;
	}

	public void Update()
	{
		if(Arc.GameCommand.CurrentState != GameState.Inactive)
		{
			if(GameFocus && !MouseLocked)
			{
				//Zooming with the mouse wheel
				float ScrollWheelSize = Input.GetAxis("Mouse ScrollWheel");
				// A nonzero wheel reading wins; the value from SetScrollWheelSize is used only
				// when the wheel reports zero, and it keeps applying each frame until it is set
				// again.
				if(ScrollWheelSize == 0)
				{
					ScrollWheelSize = fScrollWheelSize;
				}
				newSize -= ScrollWheelSize * SizeSpeed;
				// Zoom stays between 20 and the smaller of 126 and the size that fits the map's
				// shorter side at this aspect; a 200x200 map at aspect 1.6 gives floor(62.5) = 62.
				newSize = Mathf.Clamp(newSize, 20, Mathf.Min(Mathf.Floor(Mathf.Min(Arc.MapGen.mapWidth, Arc.MapGen.mapHeight) / 2f / MainCam.aspect), 126));
			}
			MainCam.orthographicSize = Mathf.Lerp(MainCam.orthographicSize, newSize, Time.deltaTime * SizeSmooth);

			Vector3 VisibleSize = MainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)) - MainCam.ScreenToWorldPoint(Vector3.zero);
			// Pan speed grows with zoom: 0.5 units per frame at size 20, 1.0 at size 40.
			float CurrentMoveSpeed = MoveSpeed * MainCam.orthographicSize / 20;

			if(GameFocus)
			{
				if(!MouseLocked)
				{
					Vector2 mousePos = Input.mousePosition;

					//mid mouse dragging
					if(Input.GetMouseButtonDown(2))
					{
						InitialPos = newPos;
						InitialMiddlePos = MainCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y));
					}
					if(Input.GetMouseButton(2))
					{
						// The drag is measured from the point fixed when the button went down and
						// moves the target by twice that offset.
						newPos = InitialPos - 2 * (MainCam.ScreenToWorldPoint(new Vector3(mousePos.x, mousePos.y)) - InitialMiddlePos);
					}
				}

				if(!KeyboardLocked)
				{
					float h = Input.GetAxis("Horizontal");
					float v = Input.GetAxis("Vertical");
					v = fV;
					h = fH;

					newPos.x += h * CurrentMoveSpeed;
					newPos.y += v * CurrentMoveSpeed;
				}


				// Keeps the target at least half the visible area from each map edge, so the view
				// never shows beyond the map.
				newPos.x = Mathf.Clamp(newPos.x, VisibleSize.x / 2, Arc.MapGen.mapWidth - VisibleSize.x / 2);
				newPos.y = Mathf.Clamp(newPos.y, VisibleSize.y / 2, Arc.MapGen.mapHeight - VisibleSize.y / 2);

			}

			transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * MoveSmooth);
			// Clamps again after easing because the visible size changes while the zoom is still
			// easing.
			transform.position = new Vector3(Mathf.Clamp(transform.position.x, VisibleSize.x / 2, Arc.MapGen.mapWidth - VisibleSize.x / 2),
											 Mathf.Clamp(transform.position.y, VisibleSize.y / 2, Arc.MapGen.mapHeight - VisibleSize.y / 2),
											 transform.position.z);
		}
	}
}
