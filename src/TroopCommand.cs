/*
 * Keeps the player's troops in a fixed-size array, lets the player box-select them by dragging
 * with the left mouse button and send the selected ones to a point with the right button, and
 * drives their movement and automatic targeting on timers. Init must run first: it creates the
 * selection sprite, allocates the array and starts the repeating Run and DistanceCheck calls. Live
 * troops fill slots 0 to CurrentArmy-1 with no gaps, and each troop's TroopIndex matches its slot.
 * A Dest of -Vector2.one marks a troop as idle.
 */
using UnityEngine;

public class TroopCommand : MonoBehaviour {

    /// <summary>
    /// Caps the Troops array; Add ignores any request once 500 troops exist.
    /// </summary>
    private int MaxArmy = 500;
    public GameObject TroopParent;
    public FKTroop[] Troops;

    public int CurrentArmy;

    private bool Dragging;

    private Vector2 SelectStartPos;
    private Vector2 SelectEndPos;
    private Bounds SelectionBounds;

    private GameObject SelectionSquare;

    private float ClickTime;

    public void Init() {

        SelectionSquare = new GameObject("SelectionSquare");
        SelectionSquare.transform.parent = Arc.UICommand.UICam.transform;
        SelectionSquare.AddComponent<SpriteRenderer>();
        SelectionSquare.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
        SelectionSquare.GetComponent<SpriteRenderer>().color = new Color(.5f,.5f,.8f,0.25f);


        CurrentArmy = 0;

        TroopParent = new GameObject("TroopParent");
        Troops = new FKTroop[MaxArmy];

        // Run fires every 0.02 s and moves a troop 0.1 units per call, so travelling troops cover
        // 5 units per second.
        InvokeRepeating ("Run", 0, 0.02f);
        InvokeRepeating ("DistanceCheck", 0f, 0.1f);
    }

    /// <summary>
    /// Does nothing unless Init has created TroopParent, so an extra call is harmless. CancelInvoke
    /// stops both repeating calls and Troops becomes null, so Init must run again before Add is
    /// called.
    /// </summary>
    public void Reset() {
        if(TroopParent) {
            CancelInvoke ();
            Destroy (TroopParent);
            Troops = null;
            CurrentArmy = 0;
        }
    }

    public void Add(string SentType, FKBuild SentBuild) {
        if (CurrentArmy < MaxArmy) {
            // The new troop is given its slot number as its index.
            Troops[CurrentArmy] = new FKTroop(SentType, SentBuild, CurrentArmy);
            CurrentArmy++;
        }
    }

    /// <summary>
    /// SentCount must be below CurrentArmy. For example, with 4 troops, removing slot 1 moves slots
    /// 2 and 3 down to 1 and 2, rewrites their TroopIndex, nulls slot 3 and leaves 3 troops.
    /// </summary>
    public void Remove(int SentCount) {
        Destroy (Troops[SentCount].GameObj);

        int i = SentCount;
        for (; i < CurrentArmy - 1; i++) {
            Troops [i] = Troops [i + 1];
            Troops [i].TroopIndex = i;
        }
        Troops [i] = null;
        CurrentArmy--;
    }

    /// <summary>
    /// Troops whose renderer bounds touch the area become selected. The others are deselected
    /// unless LeftShift is held, which adds to the selection. ClickTime is updated on every call,
    /// so a second hit within 0.25 s selects the whole army.
    /// </summary>
    public void SelectTroops(Bounds SentArea) {
        bool Intersect = false;
        for (int i = 0; i < CurrentArmy; i++) {
            if (SentArea.Intersects (Troops [i].FKRenderer.bounds)) {
                Intersect = true;
                Troops [i].Select (true);
            }
            else if (!Input.GetKey (KeyCode.LeftShift)) {
                Troops [i].Select (false); //false
            }
        }
        //when player double clicks on one troop
        if (Intersect && Time.time - ClickTime < 0.25f) {
            for (int i = 0; i < CurrentArmy; i++) {
                Troops [i].Select (true);
            }
        }
        ClickTime = Time.time;
    }

    public void MoveTroops(Vector2 SentDest) {

        for (int i = 0; i < CurrentArmy; i++) {
            if (Troops[i].Selected) {
                Troops[i].SetDest(SentDest);
            }
        }
    }

    //called 10 times a second (0.1f), if a Troop isn't moving this checks to find an enemy near it to automatically attack
    public void DistanceCheck() {
        if (!Arc.GameCommand.Paused) {
            for (int i = 0; i < CurrentArmy; i++) {
                if (Troops [i].Dest == -Vector2.one) {
                    //used for empty comparison
                    FKEnemy myEnemy = null;
                    //ranges custom for archers and other troops
                    float dist = 20f; //change to archer value for archers
                    float MaxRange = 2f;
                    if (Troops [i].FKType == "Archer") {
                        dist = 30f;
                        MaxRange = 27f;
                    }
                    //find which enemy in entire enemy list is closest to troop
                    for (int j = 0; j < Arc.EnemyCommand.CurrentArmy; j++) {
                        if (Vector2.Distance (Troops [i].MovePos, Arc.EnemyCommand.Enemies [j].MovePos) < dist) {
                            myEnemy = Arc.EnemyCommand.Enemies [j];
                            dist = Vector2.Distance (Troops [i].MovePos, Arc.EnemyCommand.Enemies [j].MovePos);
                        }
                    }

                    //prevents null exception
                    if (myEnemy != null) {
                        //if close enough, attack
                        if (Vector2.Distance (Troops [i].MovePos, myEnemy.MovePos) < MaxRange) {
                            Troops [i].AttackEnemy (myEnemy);
                            //stand still when attacking enemy
                            if (Troops [i].FKType == "Archer" && Troops [i].Dest == -Vector2.one && Vector2.Distance (Troops [i].MovePos, myEnemy.MovePos) > MaxRange - 2)
                                Troops [i].SetDest (Troops [i].MovePos);
                        //else walk toward enemy
                        } else if (Troops [i].Dest == -Vector2.one)
                                Troops [i].SetDest (myEnemy.MovePos);
                    //no enemies available
                    } else {
                        //used for empty comparison
                        FKEnemyBuild myBuild = null;
                        // This search only runs when no enemy was in range, so dist is still the
                        // starting radius. Distance is measured to the building's centre, Pos +
                        // Size/2.
                        for (int k = 0; k < Arc.EnemyBuildCommand.BuildCount; k++) {
                            if (Vector2.Distance (Troops [i].MovePos, Arc.EnemyBuildCommand.Buildings [k].Pos + Arc.EnemyBuildCommand.Buildings [k].Size / 2) < dist) {
                                myBuild = Arc.EnemyBuildCommand.Buildings [k];
                                dist = Vector2.Distance (Troops [i].MovePos, Arc.EnemyBuildCommand.Buildings [k].Pos + Arc.EnemyBuildCommand.Buildings [k].Size / 2);
                            }
                        }
                        //prevent null exception
                        if (myBuild != null) {
                            // Reach grows with the building's larger side: a non-archer next to a
                            // 4x2 building attacks within 2 - 1 + 4 = 5 units.
                            if (Vector2.Distance (Troops [i].MovePos, myBuild.Pos + myBuild.Size / 2) < MaxRange - 1 + Mathf.Max (myBuild.Size.x, myBuild.Size.y)) {
                                Troops [i].AttackBuild (myBuild);
                                //switch for static troops
                                if (Troops [i].FKType == "Archer" && Troops [i].Dest == -Vector2.one && Vector2.Distance (Troops [i].MovePos, myBuild.Pos + myBuild.Size / 2) > MaxRange - 1 + Mathf.Max (myBuild.Size.x, myBuild.Size.y) - 2)
                                    Troops [i].SetDest (Troops [i].MovePos);
                            }
                            //else walk toward
                            else if (Troops [i].Dest == -Vector2.one)
                                Troops [i].SetDest (myBuild.Pos + myBuild.Size / 2);
                        }
                    }
                }
            }
        }
    }

    public void Run()
    {
        if (!Arc.GameCommand.Paused) {

            for (int i = 0; i < CurrentArmy; i++) {
                // A troop only moves when it has a destination, a path and a non-null entry at its
                // current Waypoint. This method never advances Waypoint.
                if (Troops [i].Dest != -Vector2.one && Troops [i].Pathing.Path != null && Troops [i].Pathing.Path [Troops [i].Waypoint] != null)
                    Troops [i].SetMove (Troops [i].MovePos + (Troops [i].Pathing.Path [Troops [i].Waypoint].Pos - Troops [i].MovePos).normalized * 0.1f);
            }
        }
    }

    public void Update() {
        if (Arc.GameCommand.CurrentState != GameState.MainMenu) {
            //Dragging Logic to select Troops
            if (Input.GetMouseButtonDown (0) && !Arc.GameCommand.Paused && !Arc.UICommand.hit.collider && !Arc.BuildCommand.PlacingWall && !Arc.MiniMap.hit.collider) {
                Dragging = true;
                // A drag starts only when the click is not over the UI or the minimap and no wall
                // is being placed.
                SelectStartPos = Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1f));
            } else if (Input.GetMouseButton (0) && !Arc.GameCommand.Paused && Dragging) {
                SelectEndPos = Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1f));
                // Each side of the box is at least 0.1, so a plain click still gives a small box
                // that can hit a single troop.
                SelectionBounds = new Bounds ((SelectEndPos - SelectStartPos) * 0.5f + SelectStartPos, new Vector2(Mathf.Max(Mathf.Abs(SelectEndPos.x - SelectStartPos.x), 0.1f), Mathf.Max(Mathf.Abs(SelectEndPos.y - SelectStartPos.y), 0.1f)));
                // The square is only drawn once the box diagonal passes 0.5; a 0.1 by 0.1 click
                // box has a diagonal of about 0.14 and stays hidden.
                if (SelectionBounds.size.magnitude > 0.5f) {
                    SelectionSquare.SetActive (true);
                    SelectionSquare.transform.position = SelectionBounds.center;
                    SelectionSquare.transform.localScale = SelectionBounds.size;
                }
            } else if (Input.GetMouseButtonUp (0) && Dragging) {
                Dragging = false;
                SelectionSquare.SetActive (false);
                // Releasing the button while paused hides the square but selects nothing.
                if (!Arc.GameCommand.Paused)
                    SelectTroops (SelectionBounds);
            }

            //Moving Troops based upon selected region
            if (Input.GetMouseButtonDown (1) && !Arc.GameCommand.Paused) {
                // The depth of 1 passed to ScreenToWorldPoint is a distance from the camera, and
                // every selected troop gets the same destination.
                MoveTroops (Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1f)));
            }
        }

    }
}
