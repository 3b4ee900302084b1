/*
 * Builds and updates two parts of the in-game HUD: a resource bar along the bottom of the screen
 * showing wood, food and stone counts, and a scenario objectives list with checkboxes. ResourceBar
 * creates a root object under the UI camera, a background sprite and three ResourceDisplay slots.
 * PositionUI stretches the background to the screen width and then has each slot place itself
 * against it, while SetText copies counts from Arc.DataCommand.GameResources at indices 0, 1 and
 * 2. ScenarioStructure holds the chosen scenario's goals: SelectScenario resets and fills them,
 * InitScenario builds one ScenarioCheckbox row per goal, and CheckScenario ticks rows and opens
 * the win menu once every goal is met. Reset or SelectScenario must run before InitScenario, and
 * InitScenario before CheckScenario, because the goal array and the objective objects are created
 * in those calls.
 */
using UnityEngine;

public class ResourceBar
{
    /// <summary>
    /// Root object for the whole bar, so Reset can remove the background and all three slots with
    /// one destroy.
    /// </summary>
    GameObject ResourceBarParent;

    public GameObject BarBackground;

    public ResourceDisplay Wood;
    public ResourceDisplay Food;
    public ResourceDisplay Stone;

    public ResourceBar()
    {
        this.ResourceBarParent = new GameObject("ResourceBarParent");
        this.ResourceBarParent.transform.parent = Arc.UICommand.UICam.transform;

        this.BarBackground = new GameObject("ResourceBarBackground");
        this.BarBackground.layer = 10;
        this.BarBackground.AddComponent<SpriteRenderer>();
        this.BarBackground.GetComponent<SpriteRenderer>().sortingOrder = 10;
        this.BarBackground.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/ResourceBar/ResourceBarBack");
        this.BarBackground.GetComponent<SpriteRenderer>().color = Color.white;
        // Only the half height matters here, because PositionUI overwrites the x scale to match
        // the screen width.
        this.BarBackground.transform.localScale = new Vector3(1, .5f, 1);
        this.BarBackground.transform.parent = this.ResourceBarParent.transform;
        // Created inactive, so the background stays hidden until SetActive(true) is called on this
        // public field.
        this.BarBackground.SetActive(false);

        // The type string also selects the icon sprite and the GameResources index that SetText
        // reads, so it must be exactly "Wood", "Food" or "Stone".
        this.Wood = new ResourceDisplay("Wood", this.ResourceBarParent);
        this.Food = new ResourceDisplay("Food", this.ResourceBarParent);
        this.Stone = new ResourceDisplay("Stone", this.ResourceBarParent);
    }

    public void Reset()
    {
        // Unity's bool check is also false for an object that has already been destroyed, so
        // calling Reset twice does not destroy it a second time.
        if (this.ResourceBarParent)
        {
            Arc.DestroyObj(this.ResourceBarParent, 0f);
        }
    }

    public void PositionUI()
    {
        // The x scale becomes twice the world x of the right screen edge; with the camera centred
        // on x = 0 and that edge at x = 5 the scale is 10, which spans -5 to 5 if the sprite is
        // one unit wide at scale 1.
        this.BarBackground.transform.localScale = new Vector3(Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x * 2, this.BarBackground.transform.localScale.y, this.BarBackground.transform.localScale.z);
        // Centred on the bottom middle of the screen at depth 1, then raised by half its y scale
        // so that its lower edge rests on the screen edge.
        this.BarBackground.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width / 2f, 0, 1)) + new Vector3(0, this.BarBackground.transform.localScale.y / 2, 0);

        // Each slot reads the background's renderer bounds, so the background has to be sized and
        // placed before these calls.
        this.Food.SetPos(this.BarBackground.transform);
        this.Wood.SetPos(this.BarBackground.transform);
        this.Stone.SetPos(this.BarBackground.transform);
    }

    /// <summary>
    /// Only copies the current numbers into the labels and does not move them; call it after
    /// resource values change.
    /// </summary>
    public void SetText()
    {
        this.Wood.SetText();
        this.Food.SetText();
        this.Stone.SetText();
    }
}
public class ResourceDisplay
{
    /// <summary>
    /// Per-resource root; SetPos moves only this object, and the backing sprite, icon and label
    /// follow it as children.
    /// </summary>
    GameObject ResourceParent;

    string ResourceType;

    public GameObject ResourceIcon;
    GameObject ResourceText;
    GameObject ResourceSprite;

    /// <summary>
    /// World-unit gap added to each slot's width when SetPos spaces the slots.
    /// </summary>
    float ResourcePadding = .1f;

    public ResourceDisplay(string SentType, GameObject SentParent)
    {
        this.ResourceType = SentType;

        this.ResourceParent = new GameObject(SentType + " Resource Display");
        this.ResourceParent.transform.parent = SentParent.transform;
        this.ResourceParent.layer = 10;

        this.ResourceSprite = new GameObject(SentType + " Resource Sprite");
        this.ResourceSprite.layer = 10;
        this.ResourceSprite.AddComponent<SpriteRenderer>();
        this.ResourceSprite.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
        this.ResourceSprite.GetComponent<SpriteRenderer>().color = new Color(.7450980f, .6666667f, .5686275f);
        this.ResourceSprite.GetComponent<SpriteRenderer>().sortingOrder = 11;
        this.ResourceSprite.transform.localScale = new Vector3(.75f, .25f, 1);
        this.ResourceSprite.transform.parent = this.ResourceParent.transform;
        this.ResourceSprite.tag = "ResourceDisplay";
        // Added after the sprite is assigned, so the collider takes the sprite's size.
        this.ResourceSprite.AddComponent<BoxCollider2D>();

        this.ResourceIcon = new GameObject(SentType + " Resource Icon");
        this.ResourceIcon.layer = 10;
        this.ResourceIcon.AddComponent<SpriteRenderer>();
        this.ResourceIcon.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/ResourceBar/" + SentType + "Icon");
        // One above the backing sprite, so the icon draws on top of it.
        this.ResourceIcon.GetComponent<SpriteRenderer>().sortingOrder = this.ResourceSprite.GetComponent<SpriteRenderer>().sortingOrder + 1;
        this.ResourceIcon.transform.localScale = new Vector3(.225f, .225f, 1);
        // Shifts the icon left by the difference between the two half-widths, which lines up its
        // left edge with the backing's left edge; this runs while both objects still sit at the
        // world origin.
        this.ResourceIcon.transform.position -= new Vector3(this.ResourceSprite.GetComponent<SpriteRenderer>().bounds.extents.x - this.ResourceIcon.GetComponent<SpriteRenderer>().bounds.extents.x, 0, 0);
        this.ResourceIcon.transform.parent = this.ResourceParent.transform;

        this.ResourceText = Arc.InstantiateObj(Resources.Load("Prefabs/UI/TextUI") as GameObject, Vector2.zero);
        this.ResourceText.name = SentType + " Resource Text";
        this.ResourceText.layer = 10;
        // Right-anchored, so the number grows leftward from the point SetPos gives it near the
        // slot's right edge.
        this.ResourceText.GetComponent<GUIText>().anchor = TextAnchor.MiddleRight;
        // Maps a global size of 16 to 12; for example, a GlobalFontSize of 20 gives (int)(20 / 16
        // * 12) = 15.
        this.ResourceText.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16f * 12);
        this.ResourceText.transform.parent = this.ResourceParent.transform;
        // Fills in the label at once, so it shows the current count before the bar's first SetText
        // call.
        this.SetText();
    }

    public void SetPos(Transform SentBar)
    {
        // Moves onto the bar's height first; the x placement below keeps this y.
        this.ResourceParent.transform.position = new Vector3(this.ResourceParent.transform.position.x, SentBar.position.y, this.ResourceParent.transform.position.z);
        // An unmatched type keeps 0, which centres the slot on the bar's right edge.
        float Multiplier = 0;
        // Slots step left from the bar's right edge by one slot width (sprite width plus padding)
        // each. Example: right edge x = 5 and slot width 0.85 put Stone at 4.575, Food at 3.725
        // and Wood at 2.875, so from right to left the order is Stone, Food, Wood.
        switch (this.ResourceType)
        {
            case "Wood":
                Multiplier = 2.5f;
                break;
            case "Food":
                Multiplier = 1.5f;
                break;
            case "Stone":
                Multiplier = .5f;
                break;
        }

        //Set position in the world
        this.ResourceParent.transform.position = new Vector3(SentBar.position.x + SentBar.GetComponent<SpriteRenderer>().bounds.extents.x - (this.ResourceSprite.GetComponent<SpriteRenderer>().bounds.size.x + this.ResourcePadding) * Multiplier, this.ResourceParent.transform.position.y, this.ResourceParent.transform.position.z);

        //Set position of text relative to world position
        this.ResourceText.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(new Vector3(this.ResourceParent.transform.position.x + this.ResourceSprite.GetComponent<SpriteRenderer>().bounds.extents.x - .05f, this.ResourceParent.transform.position.y, 0));
        // GUIText positions are in viewport units from 0 to 1, so the pixel point is divided by
        // the screen size; for example, pixel (960, 40) on a 1920x1080 screen becomes (0.5,
        // 0.037).
        this.ResourceText.transform.position = new Vector3(this.ResourceText.transform.position.x * (1 / (float)Screen.width), this.ResourceText.transform.position.y * (1 / (float)Screen.height), this.ResourceText.transform.position.z);

    }

    /// <summary>
    /// The index mapping Wood 0, Food 1, Stone 2 matches the order of ScenarioStructure's resource
    /// goals; an unmatched type leaves the text unchanged.
    /// </summary>
    public void SetText()
    {
        switch (this.ResourceType)
        {
            case "Wood":
                this.ResourceText.GetComponent<GUIText>().text = Arc.DataCommand.GameResources[0].ToString();
                break;
            case "Food":
                this.ResourceText.GetComponent<GUIText>().text = Arc.DataCommand.GameResources[1].ToString();
                break;
            case "Stone":
                this.ResourceText.GetComponent<GUIText>().text = Arc.DataCommand.GameResources[2].ToString();
                break;
        }
    }   
}
/// <summary>
/// One objective row with a checkbox sprite, a text-box backing and a GUIText label; Init has to
/// run once after AddComponent, before PositionText or Completed.
/// </summary>
public class ScenarioCheckbox : MonoBehaviour
{
    GameObject TextObj;

    GameObject Check;
    GameObject BackBox;

    /// <summary>
    /// Starts the row at the top-left corner of the screen, then moves it right and down by SentPos
    /// rows.
    /// </summary>
    public void Init(string Sent, int SentPos)
    {
        this.gameObject.layer = 14;
        this.gameObject.transform.parent = Arc.ScenarioStructure.ObjectivesParent.transform;
        this.gameObject.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(0, Screen.height, 1));

        this.BackBox = new GameObject("BackBox");
        this.BackBox.layer = 14;
        this.BackBox.transform.parent = this.gameObject.transform;
        this.BackBox.transform.localPosition = new Vector3(-1.08f, 0, 0);
        this.BackBox.AddComponent<SpriteRenderer>();
        this.BackBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/Menus/TextBox");

        this.Check = new GameObject("Checkbox");
        this.Check.layer = 14;
        this.Check.transform.parent = this.gameObject.transform;
        // Dividing by the row's own scale keeps the checkbox at a quarter unit whatever that scale
        // is.
        this.Check.transform.localScale = new Vector2(.25f / this.gameObject.transform.localScale.x, .25f / this.gameObject.transform.localScale.y);
        this.Check.transform.localPosition = new Vector3(-1.3f, 0, 0);
        this.Check.AddComponent<SpriteRenderer>();
        this.Check.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/Menus/CheckboxEmpty");

        // Instantiated without a position; PositionText places the label at the end of Init.
        this.TextObj = GameObject.Instantiate(Resources.Load("Prefabs/UI/TextUI") as GameObject);
        this.TextObj.GetComponent<GUIText>().text = Sent;
        this.TextObj.GetComponent<GUIText>().color = Color.gray;
        this.TextObj.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16f * 12);
        this.TextObj.GetComponent<GUIText>().anchor = TextAnchor.LowerLeft;
        this.TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;
        this.TextObj.transform.parent = this.gameObject.transform;

        // The backing widens with the label length; a 15-character label gives an x scale of 2.
        this.BackBox.transform.localScale = new Vector3(Sent.Length / 7.5f, 1, 1);
        // Rows sit 0.25 below the top edge and step down 1.1 backing heights each; SentPos 2
        // places the row 2.2 heights below the first. Only the x scale was changed, so the height
        // in the bounds is unaffected.
        this.gameObject.transform.position += new Vector3(1.5f, -.25f - this.BackBox.GetComponent<SpriteRenderer>().bounds.size.y * 1.1f * SentPos, 0);
        this.PositionText();
    }

    public void PositionText()
    {
        // Places the label 0.95 world units left of the row centre, converts that point to pixels,
        // and then converts it to the viewport units that GUIText uses.
        this.TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(new Vector3(this.gameObject.transform.position.x - .95f, this.gameObject.transform.position.y, 0));
        this.TextObj.transform.position = new Vector3(this.TextObj.transform.position.x * (1 / (float)Screen.width), this.TextObj.transform.position.y * (1 / (float)Screen.height), this.TextObj.transform.position.z);
    }

    /// <summary>
    /// Loads the full or empty sprite on every call, so CheckScenario reloads it each time it runs.
    /// </summary>
    public void Completed(bool SetState)
    {
        if (SetState)
        {
            this.Check.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/Menus/CheckboxFull");
        }
        else
        {
            this.Check.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/Menus/CheckboxEmpty");
        }
    }
}
public class ScenarioStructure : MonoBehaviour
{
    /// <summary>
    /// While this is true, CheckScenario skips the enemy objective entirely.
    /// </summary>
    bool EnemySpawned = false;
    public bool SpawnEnemy = false;
    public bool DestroyEnemy = false;

    /// <summary>
    /// Wood, food and stone amounts, in GameResources index order; a zero means that resource has
    /// no goal.
    /// </summary>
    int[] ResourceRequirements;
    int CitizenRequirements;
    int TroopRequirements;

    public int ScenarioCount = 4;
    public int ScenarioSeed = 0;
    public string ScenarioName;
    public string ScenarioDescription;
    public bool ScenarioContinued = false;
    /// <summary>
    /// Index passed to SelectScenario; case 0 is the skirmish.
    /// </summary>
    public int ScenarioSelected = 0;

    public GameObject ObjectivesParent;

    GameObject WoodObjective;
    GameObject FoodObjective;
    GameObject StoneObjective;
    GameObject CitizenObjective;
    GameObject TroopObjective;
    GameObject EnemyObjective;

    public void InitScenario()
    {
        // Each row parents itself under ObjectivesParent, so destroying the old parent removes
        // every previous row; the new parent is assigned at once, so new rows never join the old
        // one.
        this.ClearScenario();
        this.ObjectivesParent = new GameObject("ObjectivesParent");

        // Post-increment gives consecutive rows only to goals that exist; food and troop goals
        // alone take rows 0 and 1.
        int Counter = 0;
        if (this.ResourceRequirements[0] != 0)
        {
            this.WoodObjective = new GameObject("WoodObjective");
            this.WoodObjective.AddComponent<ScenarioCheckbox>().Init("Collect " + this.ResourceRequirements[0].ToString() + " wood", Counter++);
        }
        if (this.ResourceRequirements[1] != 0)
        {
            this.FoodObjective = new GameObject("FoodObjective");
            this.FoodObjective.AddComponent<ScenarioCheckbox>().Init("Collect " + this.ResourceRequirements[1].ToString() + " food", Counter++);
        }
        if (this.ResourceRequirements[2] != 0)
        {
            this.StoneObjective = new GameObject("StoneObjective");
            this.StoneObjective.AddComponent<ScenarioCheckbox>().Init("Collect " + this.ResourceRequirements[2].ToString() + " stone", Counter++);
        }
        if (this.CitizenRequirements != 0)
        {
            this.CitizenObjective = new GameObject("CitizenObjective");
            this.CitizenObjective.AddComponent<ScenarioCheckbox>().Init(this.CitizenRequirements.ToString() + " citizens", Counter++);
        }
        if (this.TroopRequirements != 0)
        {
            this.TroopObjective = new GameObject("TroopObjective");
            this.TroopObjective.AddComponent<ScenarioCheckbox>().Init(this.TroopRequirements.ToString() + " troops", Counter++);
        }
        // The enemy row depends on DestroyEnemy, not SpawnEnemy; case 2 spawns an enemy but has no
        // enemy row.
        if (this.DestroyEnemy)
        {
            this.EnemyObjective = new GameObject("EnemyObjective");
            this.EnemyObjective.AddComponent<ScenarioCheckbox>().Init("Destroy Enemy", Counter++);
        }
    }

    public void Reset()
    {
        this.ClearScenario();

        this.ScenarioSeed = 0;
        this.ScenarioSelected = 0;
        this.ScenarioName = string.Empty;
        this.ScenarioDescription = string.Empty;
        this.ScenarioContinued = false;
        this.EnemySpawned = false;

        this.SpawnEnemy = false;
        this.DestroyEnemy = false;
        // A fresh zeroed array means no resource goals until SelectScenario replaces it.
        this.ResourceRequirements = new int[3];
        this.CitizenRequirements = 0;
        this.TroopRequirements = 0;
    }

    public void ClearScenario()
    {
        if (this.ObjectivesParent) { Destroy(this.ObjectivesParent); }
    }

    /// <summary>
    /// Every goal refreshes its own checkbox on each call; WON turns false on any unmet goal and
    /// stays true when there are no goals at all.
    /// </summary>
    public bool CheckScenario()
    {
        bool WON = true;
        if (this.ResourceRequirements[0] != 0)
        {
            // A goal is met when current is at least required: 180 wood against 200 gives -20 and
            // fails, while exactly 200 passes.
            if (Arc.DataCommand.GameResources[0] - this.ResourceRequirements[0] < 0)
            {
                WON = false;
                // Relies on the row InitScenario built, so the goals must not change between
                // InitScenario and this call.
                this.WoodObjective.GetComponent<ScenarioCheckbox>().Completed(false);
            }
            else
            {
                this.WoodObjective.GetComponent<ScenarioCheckbox>().Completed(true);
            }
        }
        if (this.ResourceRequirements[1] != 0)
        {
            if (Arc.DataCommand.GameResources[1] - this.ResourceRequirements[1] < 0)
            {
                WON = false;
                this.FoodObjective.GetComponent<ScenarioCheckbox>().Completed(false);
            }
            else
            {
                this.FoodObjective.GetComponent<ScenarioCheckbox>().Completed(true);
            }
        }
        if (this.ResourceRequirements[2] != 0)
        {
            if (Arc.DataCommand.GameResources[2] - this.ResourceRequirements[2] < 0)
            {
                WON = false;
                this.StoneObjective.GetComponent<ScenarioCheckbox>().Completed(false);
            }
            else
            {
                this.StoneObjective.GetComponent<ScenarioCheckbox>().Completed(true);
            }
        }

        if (this.CitizenRequirements != 0)
        {
            if (Arc.CitizenCommand.CurrentPopulation - this.CitizenRequirements < 0)
            {
                WON = false;
                this.CitizenObjective.GetComponent<ScenarioCheckbox>().Completed(false);
            }
            else
            {
                this.CitizenObjective.GetComponent<ScenarioCheckbox>().Completed(true);
            }
        }

        if (this.TroopRequirements != 0)
        {
            if (Arc.TroopCommand.CurrentArmy - this.TroopRequirements < 0)
            {
                WON = false;
                this.TroopObjective.GetComponent<ScenarioCheckbox>().Completed(false);
            }
            else
            {
                this.TroopObjective.GetComponent<ScenarioCheckbox>().Completed(true);
            }
        }

        if (this.DestroyEnemy && !this.EnemySpawned)
        {
            // The enemy goal is met only when the enemy build count has dropped to 0.
            if (Arc.EnemyBuildCommand.BuildCount > 0)
            {
                WON = false;
                this.EnemyObjective.GetComponent<ScenarioCheckbox>().Completed(false);
            }
            else
            {
                this.EnemyObjective.GetComponent<ScenarioCheckbox>().Completed(true);
            }
        }

        // ScenarioContinued hides the win screen so play can go on, though the method still
        // returns true.
        if (WON && !ScenarioContinued)
        {
            // With selection 0 and no enemy goal, as Reset leaves things, a win returns true
            // without showing the menu.
            if (ScenarioSelected != 0 || DestroyEnemy)
            {
                // Pauses first, then swaps the game UI for the win menu.
                Arc.GameCommand.PauseGame(true);
                Arc.UICommand.CloseGameUI();
                Arc.UGUIMain.ShowResumeMenu(false);
                Arc.UGUIMain.ShowWonMenu(true);
                if (!Arc.ScenarioStructure.ScenarioContinued)
                {
                    Arc.AudioCommand.PlayUI("Game", "Victory");
                }
            }
        }
        return WON;
    }

    /// <summary>
    /// Reset first so goals from a previous scenario never carry over; every scenario then plays at
    /// difficulty 2.
    /// </summary>
    public void SelectScenario(int SentState)
    {
        this.Reset();
        this.ScenarioSelected = SentState;
        Arc.GameCommand.Difficulty = 2;

        // A value outside 0 to 3 keeps the empty goals and blank text from Reset, with only the
        // selection and difficulty set.
        switch (SentState)
        {
            case 0:
                this.ScenarioSeed = 0;
                this.SpawnEnemy = true;
                this.DestroyEnemy = true;
                this.ScenarioName = "Skirmish";
                this.ScenarioDescription = "This is our land now. Cleanse it.";
                break;
            case 1:
                this.ScenarioSeed = -23189;
                this.SpawnEnemy = false;
                this.ResourceRequirements = new int[] { 200, 500, 50 };
                this.ScenarioName = "Farmlands";
                this.ScenarioDescription = "In the safety of the Southern plains, gather resources for the upcoming march to enemy borders.";
                break;
            case 2:
                this.ScenarioSeed = -78988;
                this.SpawnEnemy = true;
                this.TroopRequirements = 30;
                this.ScenarioName = "Prepare for the hunt";
                this.ScenarioDescription = "Scouts have been spotted, muster a raiding party of thirty men to hunt them down and ensure our inflitration into enemy land is unhindered.";
                break;
            case 3:
                this.ScenarioSeed = -67943;
                this.SpawnEnemy = true;
                this.DestroyEnemy = true;
                this.ScenarioName = "Enemy Camps";
                this.ScenarioDescription = "A small unit has encamped in the area surrounding us, defend the keep. Destroy the camps";
                break;
        }
    }
}
