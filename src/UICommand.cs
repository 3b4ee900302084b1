/*
 * Drives the in-game interface every frame. It owns a UI camera, creates and tears down a resource
 * bar and a build bar, shows hover tooltips, and turns mouse and key input into build-menu
 * choices, blueprint placement, wall dragging and building-window selection. CreateBars must run
 * before Update does its main work, because everything after the Escape check is skipped while
 * either bar is null; DestroyBars reverses CreateBars. Each unpaused frame casts one ray into UI
 * layer 10 through the UI camera and one into layer 11 through the main camera, and a UI hit is
 * handled before clicks on the world. Build state is shared through Arc.BuildCommand (held
 * blueprint, wall-drag flag) and through BuildBar.CurrentBuild and CurrentWindow, which this class
 * opens, closes and clears.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable CS0219
#pragma warning disable CS0618

/// <summary>
/// At most one tooltip exists at a time, because each new one is created only after the old
/// HoverBox is destroyed.
/// </summary>
public class UICommand : MonoBehaviour
{
    /// <summary>
    /// Created from a prefab in Start and used by Update for raycasts and tooltip coordinates, so
    /// Start must run before Update.
    /// </summary>
    public Camera UICam;
    /// <summary>
    /// The tooltip box; HoverText is parented to it, so destroying the box also removes the text.
    /// </summary>
    private GameObject HoverBox;
    private GameObject HoverText;

    /// <summary>
    /// Results of the latest raycasts: hit is UI layer 10 through UICam, hitBuild is layer 11
    /// through the main camera. While the game is paused they keep their last values, because the
    /// raycasts are skipped.
    /// </summary>
    public RaycastHit2D hit, hitBuild;

    public ResourceBar ResourceBar;
    public BuildBar BuildBar;

    /// <summary>
    /// The screen size the bars were last laid out for. A mismatch in Update triggers a new layout,
    /// and zero forces one.
    /// </summary>
    private Vector2 PreviousScreenSize;
    /// <summary>
    /// Overwritten in Start and in every Update from the screen height, so the 16 only shows before
    /// Start runs. Tooltips use it scaled by 12/16.
    /// </summary>
    public int GlobalFontSize = 16;

    /// <summary>
    /// Grid-rounded world points of a wall drag. WallStart is set on the press, and WallEnd is
    /// refreshed near the end of Update while a wall is being placed.
    /// </summary>
    private Vector2 WallStart, WallEnd;

    public void Start()
    {
        // Integer division makes this step in whole multiples. A 1080-pixel screen gives 1080/800
        // = 1, so the size is 16; a 600-pixel screen gives 0, which is raised to 1. Update
        // recomputes the value with float division.
        GlobalFontSize = Mathf.Max((Screen.height / 800) * 16, 1);

        // The prefab is loaded by its Resources path and must carry a Camera component.
        UICam = Instantiate(Resources.Load("Prefabs/UI/UICamera") as GameObject).GetComponent<Camera>();
        UICam.name = "UI Camera";
    }

    public void CreateBars()
    {
        // ResourceBar is built first because BuildBar is constructed on its BarBackground.
        ResourceBar = new ResourceBar();
        BuildBar = new BuildBar(ResourceBar.BarBackground);

        // The scenario is initialised only after both bars exist. Update runs InitScenario again
        // on every screen-size change.
        Arc.ScenarioStructure.InitScenario();
    }

    public void DestroyBars()
    {
        // Does nothing unless both bars exist, so a second call in a row has no effect.
        if (ResourceBar != null && BuildBar != null)
        {
            // Zeroing the stored size makes the first Update after a later CreateBars see a
            // change, so it lays out the bars and initialises the scenario again.
            PreviousScreenSize = Vector2.zero;

            ResourceBar.Reset();
            BuildBar.Reset();

            ResourceBar = null;
            BuildBar = null;

            Arc.ScenarioStructure.ClearScenario();
        }
    }

    /// <summary>
    /// Closes the transient UI: the tooltip, the selected building button, the open category and
    /// the open building window, clearing each reference after closing it.
    /// </summary>
    public void CloseGameUI()
    {
        if (HoverBox)
        {
            Destroy(HoverBox);
        }

        if (BuildBar != null)
        {
            // The selected child is deselected before its category closes.
            if (BuildBar.CurrentBuild)
            {
                if (BuildBar.CurrentBuild.SelectedChild)
                {
                    BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().DeselectBuilding();
                }

                BuildBar.CurrentBuild.CloseCategory();
                BuildBar.CurrentBuild = null;
            }
            if (BuildBar.CurrentWindow)
            {
                BuildBar.CurrentWindow.CloseWindow();
                BuildBar.CurrentWindow = null;
            }
        }
    }

    public void Update()
    {
        // Uses float division, unlike Start. A 1080-pixel screen gives 1.35 × 16 = 21.6, which the
        // cast turns into 21.
        GlobalFontSize = (int)Mathf.Max((Screen.height / 800f) * 16, 1);

        // Escape toggles pause on any frame, even before the bars exist, except while the menu
        // view is "Win".
        if (Input.GetKeyUp(KeyCode.Escape) && Arc.MenusCommand.MenuStructure.CurrentView != "Win")
        {
            Arc.GameCommand.PauseGame(!Arc.GameCommand.Paused);
        }

        if (ResourceBar != null && BuildBar != null)
        {
            // True on the first frame after CreateBars, because the stored size is zero, and on
            // any resize.
            if (Screen.width != PreviousScreenSize.x || Screen.height != PreviousScreenSize.y)
            {
                PreviousScreenSize.x = Screen.width;
                PreviousScreenSize.y = Screen.height;

                ResourceBar.PositionUI();
                // The build bar is positioned only once its Labour member is set.
                if (BuildBar.Labour != null) BuildBar.PositionUI();

                Arc.ScenarioStructure.InitScenario();
            }

            // While paused, nothing below runs: no scenario checks, raycasts, tooltips or clicks.
            if (!Arc.GameCommand.Paused)
            {
                Arc.ScenarioStructure.CheckScenario();

                // Both rays start at the cursor's world point at depth 1 and travel 2 units along
                // the camera's forward axis. The masks 1 << 10 and 1 << 11 select only layers 10
                // and 11.
                hit = Physics2D.Raycast(UICam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f)), UICam.transform.forward, 2f, 1 << 10);
                hitBuild = Physics2D.Raycast(Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f)), Arc.CameraControl.MainCam.transform.forward, 2f, 1 << 11);

                // UI hover and clicks are handled only when KeepPlaced is true. Otherwise a UI hit
                // falls through to the world-click branches below.
                if (hit.collider && Arc.BuildCommand.KeepPlaced)
                {
                    // Three kinds of UI element get a tooltip: a build button, found on the
                    // collider's parent; a sub-button, found on the collider itself; or a resource
                    // display, identified by its tag.
                    if (hit.collider.transform.parent.GetComponent<BuildButton>() || hit.collider.transform.GetComponent<BuildSub>() || hit.collider.tag == "ResourceDisplay")
                    {
                        // The tooltip is rebuilt when no box exists or when the stored text
                        // differs from the hovered element's name. Otherwise the existing box is
                        // only moved.
                        if (HoverBox == null || (HoverText && hit.collider.transform.parent.GetComponent<BuildButton>() && HoverText.GetComponent<GUIText>().text != hit.collider.transform.parent.GetComponent<BuildButton>().BBType) || (HoverText && hit.collider.transform.GetComponent<BuildSub>() && HoverText.GetComponent<GUIText>().text != hit.collider.transform.GetComponent<BuildSub>().SubName) || (HoverText && hit.collider.tag == "ResourceDisplay" && HoverText.GetComponent<GUIText>().text != hit.collider.name.Substring(0, hit.collider.name.Length - 16)))
                        {
                            if (HoverBox)
                            {
                                Destroy(HoverBox);
                            }

                            // Counts the text lines to size the box height: one for the name plus
                            // one for each nonzero cost.
                            int linecount = 1;

                            HoverText = Instantiate(Resources.Load("Prefabs/UI/TextUI") as GameObject);
                            HoverText.GetComponent<GUIText>().anchor = TextAnchor.UpperLeft;
                            HoverText.GetComponent<GUIText>().fontSize = (int)((Arc.UICommand.GlobalFontSize / 16f) * 12);
                            if (hit.collider.transform.parent.GetComponent<BuildButton>())
                            {
                                HoverText.GetComponent<GUIText>().text = hit.collider.transform.parent.GetComponent<BuildButton>().BBType;
                                // Costs are read as [0] wood, [1] food and [2] stone, and zero
                                // costs are left out. Costs {50, 0, 20} give three lines: the
                                // name, "50 Wood" and "20 Stone".
                                if (hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts != null)
                                {
                                    if (hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts[0] != 0)
                                    {
                                        HoverText.GetComponent<GUIText>().text += "\n" + hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts[0] + " Wood";
                                        linecount++;
                                    }
                                    if (hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts[1] != 0)
                                    {
                                        HoverText.GetComponent<GUIText>().text += "\n" + hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts[1] + " Food";
                                        linecount++;
                                    }
                                    if (hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts[2] != 0)
                                    {
                                        HoverText.GetComponent<GUIText>().text += "\n" + hit.collider.transform.parent.GetComponent<BuildButton>().BuildCosts[2] + " Stone";
                                        linecount++;
                                    }
                                }
                            }
                            else if (hit.collider.transform.GetComponent<BuildSub>())
                            {
                                HoverText.GetComponent<GUIText>().text = hit.collider.transform.GetComponent<BuildSub>().SubName;
                                if (hit.collider.transform.GetComponent<BuildSub>().BuildCosts != null)
                                {
                                    if (hit.collider.transform.GetComponent<BuildSub>().BuildCosts[0] != 0)
                                    {
                                        HoverText.GetComponent<GUIText>().text += "\n" + hit.collider.transform.GetComponent<BuildSub>().BuildCosts[0] + " Wood";
                                        linecount++;
                                    }
                                    if (hit.collider.transform.GetComponent<BuildSub>().BuildCosts[1] != 0)
                                    {
                                        HoverText.GetComponent<GUIText>().text += "\n" + hit.collider.transform.GetComponent<BuildSub>().BuildCosts[1] + " Food";
                                        linecount++;
                                    }
                                    if (hit.collider.transform.GetComponent<BuildSub>().BuildCosts[2] != 0)
                                    {
                                        HoverText.GetComponent<GUIText>().text += "\n" + hit.collider.transform.GetComponent<BuildSub>().BuildCosts[2] + " Stone";
                                        linecount++;
                                    }
                                }
                            }
                            else if (hit.collider.tag == "ResourceDisplay")
                            {
                                // The label is the object's name minus its last 16 characters, so
                                // the name must be at least 16 characters long or Substring
                                // throws.
                                HoverText.GetComponent<GUIText>().text = hit.collider.name.Substring(0, hit.collider.name.Length - 16);
                            }
                            HoverText.GetComponent<GUIText>().color = new Color(0.45f, 0.45f, 0.45f, 1f);
                            HoverText.GetComponent<GUIText>().GetScreenRect();

                            HoverBox = new GameObject("InfoBox");
                            HoverBox.layer = 10;
                            HoverBox.AddComponent<SpriteRenderer>();
                            // Drawn 10 sorting steps above the hovered element, which must have a
                            // SpriteRenderer.
                            HoverBox.GetComponent<SpriteRenderer>().sortingOrder = hit.collider.GetComponent<SpriteRenderer>().sortingOrder + 10;
                            HoverBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/HoverBox");
                            // For the width, the text's pixel width is added to the screen
                            // centre's x, converted to a UI-camera world x and padded by 10%. For
                            // the height, each line adds 0.7 with a minimum of 1, so one line
                            // gives 1 and three lines give 2.1.
                            HoverBox.transform.localScale = new Vector3((UICam.ScreenToWorldPoint(new Vector3((Screen.width / 2f) + HoverText.GetComponent<GUIText>().GetScreenRect().width, 1, 1))).x * 1.1f, Mathf.Max((linecount * 0.7f), 1f), 1f);

                            // The box is parented to the UI camera, and the text to the box, so
                            // one Destroy(HoverBox) removes both.
                            HoverText.transform.parent = HoverBox.transform;
                            HoverBox.transform.parent = UICam.transform;
                        }
                        if (HoverBox)
                        {
                            // The box's centre is placed half its scale to the right of and above
                            // the cursor's world point.
                            HoverBox.transform.position = new Vector3(HoverBox.transform.localScale.x / 2, HoverBox.transform.localScale.y / 2, 0f) + UICam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
                            // The text anchor is placed 0.05 units in from the box's left edge at
                            // its vertical centre and converted to pixels. The next line divides
                            // it by the screen size to get the 0–1 range that GUIText positions
                            // use; for example, pixel x 960 on a 1920-wide screen becomes 0.5.
                            HoverText.transform.position = UICam.WorldToScreenPoint(new Vector3(HoverBox.transform.position.x - HoverBox.transform.localScale.x / 2 + 0.05f, HoverBox.transform.position.y, 0f));
                            HoverText.transform.position = new Vector3(HoverText.transform.position.x * (1f / Screen.width), HoverText.transform.position.y * (1f / Screen.height), HoverText.transform.position.z);
                        }
                    }
                    else if (HoverBox)
                    {
                        // Hovering any other UI element removes the tooltip.
                        Destroy(HoverBox);
                    }

                    // UI clicks: a category button toggles its category, a leaf building button
                    // toggles its selection and queues a blueprint, and a sub-button gets press
                    // and release calls.
                    if (Input.GetMouseButtonDown(0))
                    {
                        // A button with ChildButtons is a category. Clicking the open one closes
                        // it; clicking another closes the open one first, so at most one category
                        // is open.
                        if (hit.collider.transform.parent.GetComponent<BuildButton>() != null && hit.collider.transform.parent.GetComponent<BuildButton>().ChildButtons != null)
                        {
                            if (BuildBar.CurrentBuild && BuildBar.CurrentBuild == hit.collider.transform.parent.GetComponent<BuildButton>())
                            {
                                BuildBar.CurrentBuild.CloseCategory();
                                BuildBar.CurrentBuild = null;
                            }
                            else
                            {
                                if (BuildBar.CurrentBuild)
                                {
                                    BuildBar.CurrentBuild.CloseCategory();
                                    BuildBar.CurrentBuild = null;
                                }

                                BuildBar.CurrentBuild = hit.collider.transform.parent.GetComponent<BuildButton>();
                                BuildBar.CurrentBuild.OpenCategory(BuildBar.BuildBarBackground.transform);
                            }
                        }
                        else if (hit.collider.transform.parent.GetComponent<BuildButton>())
                        {
                            // Leaf buttons are handled through BuildBar.CurrentBuild, so this
                            // branch needs an open category. Clicking the selected button
                            // deselects it. Clicking any other one deselects the previous button
                            // and passes the new type, the category type and the costs to
                            // Arc.BuildCommand.Add.
                            if (BuildBar.CurrentBuild.SelectedChild && BuildBar.CurrentBuild.SelectedChild == hit.collider.transform.parent.gameObject)
                            {
                                BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().DeselectBuilding();
                            }
                            else
                            {
                                if (BuildBar.CurrentBuild.SelectedChild)
                                {
                                    BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().DeselectBuilding();
                                }

                                BuildBar.CurrentBuild.SelectedChild = hit.collider.transform.parent.gameObject;
                                BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().SelectBuilding();
                                Arc.BuildCommand.Add(BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BBType, BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BuildCosts);
                            }
                        }
                        else if (hit.collider.GetComponent<BuildSub>())
                        {
                            hit.collider.GetComponent<BuildSub>().SubPress();
                        }
                    }
                    else if (Input.GetMouseButtonUp(0) && hit.collider.GetComponent<BuildSub>())
                    {
                        // The release call is sent only if the cursor is still over the sub-button
                        // in the release frame.
                        hit.collider.GetComponent<BuildSub>().SubRelease();
                    }
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    // A world click with a blueprint in hand tries to place it at the cursor's
                    // rounded cell. Without a blueprint, the click closes the open category.
                    if (Arc.BuildCommand.CurrentBlueprint != null)
                    {
                        Vector3 mousePos = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
                        // A wall is dragged: the press starts it here and the release places it.
                        if (Arc.BuildCommand.CurrentBlueprint.FKType == "StoneWall")
                        {
                            // The cursor point is rounded to whole world units, so (3.4, -1.6)
                            // becomes (3, -2).
                            Arc.BuildCommand.PlacingWall = true;
                            WallStart = new Vector2(Mathf.Round(mousePos.x), Mathf.Round(mousePos.y));
                        }
                        else if (Arc.BuildCommand.CurrentBlueprint.SetBlueprintPos((int)Mathf.Round(mousePos.x), (int)Mathf.Round(mousePos.y)))
                        {
                            // Placement happens only when SetBlueprintPos accepts the cell. Costs
                            // are checked with false first, and the call with true is made only
                            // after that check passes.
                            if (Arc.BuildCommand.CheckCosts(Arc.BuildCommand.CurrentBlueprint.BuildCosts, false))
                            {
                                Arc.BuildCommand.CheckCosts(Arc.BuildCommand.CurrentBlueprint.BuildCosts, true);
                                Arc.BuildCommand.CurrentBlueprint.SetInitPos((int)Mathf.Round(mousePos.x), (int)Mathf.Round(mousePos.y));

                                // After a placement the same building is queued again so the
                                // player can keep placing. A GateRight is re-queued by that name
                                // rather than by the selected button's type, so the orientation
                                // chosen with R carries over.
                                if (Arc.BuildCommand.CurrentBlueprint.FKType == "GateRight")
                                {
                                    Arc.BuildCommand.CurrentBlueprint = null;
                                    if (BuildBar.CurrentBuild) Arc.BuildCommand.Add("GateRight", BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BuildCosts);
                                }
                                else
                                {
                                    Arc.BuildCommand.CurrentBlueprint = null;
                                    if (BuildBar.CurrentBuild) Arc.BuildCommand.Add(BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BBType, BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BuildCosts);
                                }

                                // The selection is cleared only when no new blueprint could be
                                // queued, so the queued one stays under the cursor.
                                if (Arc.BuildCommand.CurrentBlueprint == null)
                                {
                                    Arc.BuildCommand.RemoveBlueprint();

                                    if (BuildBar.CurrentBuild && BuildBar.CurrentBuild.SelectedChild)
                                    {
                                        BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().DeselectBuilding();
                                    }
                                }
                            }
                        }
                    }
                    else if (BuildBar.CurrentBuild)
                    {
                        BuildBar.CurrentBuild.CloseCategory();
                        BuildBar.CurrentBuild = null;
                    }
                }
                else if (Input.GetMouseButtonUp(0) && Arc.BuildCommand.PlacingWall)
                {
                    // A release with matching start and end cells places a single wall piece the
                    // same way as an ordinary blueprint; otherwise PlaceWalls places the dragged
                    // run. WallEnd here still holds the previous frame's cell, because it is
                    // refreshed only near the end of Update.
                    if (WallStart == WallEnd)
                    {
                        Vector3 mousePos = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
                        if (Arc.BuildCommand.CurrentBlueprint.SetBlueprintPos((int)Mathf.Round(mousePos.x), (int)Mathf.Round(mousePos.y)))
                        {
                            if (Arc.BuildCommand.CheckCosts(Arc.BuildCommand.CurrentBlueprint.BuildCosts, false))
                            {
                                Arc.BuildCommand.CheckCosts(Arc.BuildCommand.CurrentBlueprint.BuildCosts, true);
                                Arc.BuildCommand.CurrentBlueprint.SetInitPos((int)Mathf.Round(mousePos.x), (int)Mathf.Round(mousePos.y));

                                Arc.BuildCommand.CurrentBlueprint = null;
                                if (BuildBar.CurrentBuild) Arc.BuildCommand.Add(BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BBType, BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BuildCosts);
                                // PlacingWall is cleared only when the piece is placed. If the
                                // position or the cost check fails, the drag flag stays set.
                                Arc.BuildCommand.PlacingWall = false;
                            }
                        }
                    }
                    else
                    {
                        // PlaceWalls receives no arguments here; it works from state kept in
                        // Arc.BuildCommand.
                        Arc.BuildCommand.PlaceWalls();
                    }
                }
                else if (Arc.BuildCommand.CurrentBlueprint != null && !Arc.BuildCommand.PlacingWall)
                {
                    // Between clicks, the held blueprint follows the cursor's rounded cell.
                    Vector3 mousePos = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
                    Arc.BuildCommand.CurrentBlueprint.SetBlueprintPos((int)Mathf.Round(mousePos.x), (int)Mathf.Round(mousePos.y));

                    // An info tooltip shows the selected button's BBInfo unless that text is
                    // "None".
                    if (BuildBar.CurrentBuild && BuildBar.CurrentBuild.SelectedChild && BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BBInfo != "None")
                    {
                        if (HoverBox == null || HoverText.GetComponent<GUIText>().text != BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BBInfo)
                        {
                            if (HoverBox)
                            {
                                Destroy(HoverBox);
                            }

                            HoverText = Instantiate(Resources.Load("Prefabs/UI/TextUI") as GameObject);
                            HoverText.GetComponent<GUIText>().anchor = TextAnchor.UpperLeft;
                            HoverText.GetComponent<GUIText>().fontSize = (int)((Arc.UICommand.GlobalFontSize / 16f) * 12);
                            HoverText.GetComponent<GUIText>().color = new Color(0.45f, 0.45f, 0.45f, 1f);
                            HoverText.GetComponent<GUIText>().GetScreenRect();

                            HoverText.GetComponent<GUIText>().text = BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BBInfo;

                            HoverBox = new GameObject("InfoBox");
                            HoverBox.layer = 10;
                            HoverBox.AddComponent<SpriteRenderer>();
                            // A fixed sorting order is used because no hovered element gives a
                            // base.
                            HoverBox.GetComponent<SpriteRenderer>().sortingOrder = 10;
                            HoverBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/HoverBox");
                            // The height works out as Mathf.Max(0.7, 1), which is 1, so this
                            // tooltip is sized for one line.
                            HoverBox.transform.localScale = new Vector3((UICam.ScreenToWorldPoint(new Vector3((Screen.width / 2f) + HoverText.GetComponent<GUIText>().GetScreenRect().width, 1, 1))).x * 1.1f, Mathf.Max(0.7f, 1f), 1f);

                            HoverText.transform.parent = HoverBox.transform;
                            HoverBox.transform.parent = UICam.transform;
                        }
                    }
                    if (HoverBox)
                    {
                        HoverBox.transform.position = new Vector3(HoverBox.transform.localScale.x / 2, HoverBox.transform.localScale.y / 2, 0f) + UICam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
                        HoverText.transform.position = UICam.WorldToScreenPoint(new Vector3(HoverBox.transform.position.x - HoverBox.transform.localScale.x / 2 + 0.05f, HoverBox.transform.position.y, 0f));
                        HoverText.transform.position = new Vector3(HoverText.transform.position.x * (1f / Screen.width), HoverText.transform.position.y * (1f / Screen.height), HoverText.transform.position.z);
                    }

                    // Blueprints whose TS is 15 or 16 can be switched with R, which queues the
                    // other of Gate and GateRight. This needs an open category with a selected
                    // child.
                    if (Arc.BuildCommand.CurrentBlueprint.TS == 15 || Arc.BuildCommand.CurrentBlueprint.TS == 16)
                    {
                        if (Input.GetKeyDown("r"))
                        {
                            Arc.BuildCommand.Add(Arc.BuildCommand.CurrentBlueprint.FKType == "Gate" ? "GateRight" : "Gate", BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().BuildCosts);
                        }
                    }
                }
                else if (HoverBox)
                {
                    // With no blueprint in hand and no UI hover, any leftover tooltip is removed.
                    Destroy(HoverBox);
                }

                // Building clicks count only when the cursor is not over UI. A press selects a
                // BuildWindow, but only while no blueprint is held, and pressing the same one
                // again closes it. The window opens on a later release while the cursor is still
                // over a building.
                if (hitBuild.collider && !hit.collider)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (hitBuild.collider.GetComponent<BuildWindow>() && Arc.BuildCommand.CurrentBlueprint == null)
                        {
                            if (BuildBar.CurrentWindow && BuildBar.CurrentWindow == hitBuild.collider.GetComponent<BuildWindow>())
                            {
                                BuildBar.CurrentWindow.CloseWindow();
                                BuildBar.CurrentWindow = null;
                            }
                            else
                            {
                                if (BuildBar.CurrentWindow)
                                {
                                    BuildBar.CurrentWindow.CloseWindow();
                                    BuildBar.CurrentWindow = null;
                                }

                                BuildBar.CurrentWindow = hitBuild.collider.GetComponent<BuildWindow>();
                            }
                        }
                    }
                    else if (Input.GetMouseButtonUp(0) && BuildBar.CurrentWindow)
                    {
                        BuildBar.CurrentWindow.OpenWindow();
                    }
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    // A press anywhere else closes the open window, except a press on UI tagged
                    // "Window".
                    if (!hit.collider || hit.collider.tag != "Window")
                    {
                        if (BuildBar.CurrentWindow)
                        {
                            BuildBar.CurrentWindow.CloseWindow();
                            BuildBar.CurrentWindow = null;
                        }
                    }
                }

                // The open window is repositioned on every unpaused frame.
                if (BuildBar.CurrentWindow)
                {
                    BuildBar.CurrentWindow.SetPos();
                }

                // Releasing the right button cancels the held blueprint and deselects the building
                // button, but only when KeepPlaced is true.
                if (Input.GetMouseButtonUp(1) && Arc.BuildCommand.KeepPlaced)
                {
                    Arc.BuildCommand.RemoveBlueprint();

                    if (BuildBar.CurrentBuild && BuildBar.CurrentBuild.SelectedChild)
                    {
                        BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton>().DeselectBuilding();
                    }
                }

                // During a wall drag, WallEnd tracks the cursor's rounded cell. AddWall is called
                // on each frame the end differs from the start, receiving both cells and the
                // blueprint's costs.
                if (Arc.BuildCommand.PlacingWall && Arc.BuildCommand.CurrentBlueprint != null)
                {
                    Vector3 mousePos = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
                    WallEnd = new Vector2(Mathf.Round(mousePos.x), Mathf.Round(mousePos.y));
                    if (WallStart != WallEnd)
                    {
                        Arc.BuildCommand.AddWall(WallStart, WallEnd, Arc.BuildCommand.CurrentBlueprint.BuildCosts);
                    }
                }
            }
        }
    }
}
