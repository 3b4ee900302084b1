/*
 * Paints a 128 by 128 minimap of the generated map into the top-right corner of the UI camera and
 * lets the player pan the main camera by dragging on it. Init builds the map quad, its border and
 * four view bars, then repeats MapUpdate every half second to repaint from heights, overlays and
 * fog and to re-pin the quad. Update lays the bars out around the main camera's view each frame
 * and turns held clicks into CameraControl.newPos.
 */
using UnityEngine;

public class MiniMap : MonoBehaviour
{
    /// <summary>
    /// Minimap quad from the prefab; its renderer bounds anchor the bar, alert and click math.
    /// </summary>
    private GameObject GameObj;
    private Texture2D MapTexture;
    private GameObject MapBorder;
    public RaycastHit2D hit;

    /// <summary>
    /// Map cells per texel, set in Init and used for both axes; a map 256 wide gives 2, so texel
    /// (3, 5) samples cell (6, 10).
    /// </summary>
    private float MapRatio;

    //Shows camera oordinates
    private GameObject TBox;
    private GameObject BBox;
    private GameObject RBox;
    private GameObject LBox;

    /// <summary>
    /// True while a left press that began over the minimap is held and the cursor stays over it.
    /// </summary>
    private bool MapSelection;

    /// <summary>
    /// Entries 5 to 8 are the overlay colors MapUpdate picks; the other entries are reached only by
    /// a height value.
    /// </summary>
    private Color[] MapColors = { new Color(0.39f, 0.6f, 0.69f), new Color(0.50f, 0.69f, 0.76f), new Color(0.6f, 0.58f, 0.35f), new Color(0.62f, 0.68f, 0.37f), new Color(0.67f, 0.74f, 0.41f), new Color(0.90f, 0.25f, 0.25f), new Color(0.65f, 0.45f, 0.45f), new Color(0.85f, 0.85f, 0.85f), new Color(0.60f, 0.60f, 0.60f), new Color(0.85f, 0.85f, 0.85f) };

    /// <summary>
    /// Builds the minimap objects and starts the repaint loop; Update skips bar layout until TBox
    /// exists.
    /// </summary>
    public void Init()
    {
        //Init minimap
        MapTexture = new Texture2D(128, 128);
        MapTexture.filterMode = FilterMode.Trilinear;
        MapTexture.wrapMode = TextureWrapMode.Clamp;
        GameObj = Instantiate(Resources.Load("Prefabs/UI/MiniMap") as GameObject);
        GameObj.name = "MiniMap";
        GameObj.transform.parent = Arc.UICommand.UICam.transform;
        GameObj.GetComponent<MeshRenderer>().material.mainTexture = MapTexture;
        GameObj.AddComponent<BoxCollider2D>();
        // Within the MiniMap sorting layer the border (0) draws under the map (1), which draws
        // under the view bars and alerts (2).
        GameObj.GetComponent<MeshRenderer>().sortingLayerName = "MiniMap";
        GameObj.GetComponent<MeshRenderer>().sortingOrder = 1;

        MapBorder = new GameObject("MapBorder");
        MapBorder.layer = 10;
        MapBorder.AddComponent<SpriteRenderer>();
        MapBorder.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/MiniMapBorder");
        MapBorder.GetComponent<SpriteRenderer>().sortingLayerName = "MiniMap";
        MapBorder.GetComponent<SpriteRenderer>().sortingOrder = 0;
        MapBorder.transform.localScale = new Vector2(1.5f, 1.5f);
        MapBorder.transform.parent = GameObj.transform;

        // The four boxes are stretched white sprites forming the main camera's view rectangle,
        // moved and scaled in Update.
        TBox = new GameObject("TBox");
        TBox.layer = 10;
        TBox.AddComponent<SpriteRenderer>();
        TBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
        TBox.GetComponent<SpriteRenderer>().sortingLayerName = "MiniMap";
        TBox.GetComponent<SpriteRenderer>().sortingOrder = 2;
        TBox.transform.parent = GameObj.transform;
        
        BBox = new GameObject("BBox");
        BBox.layer = 10;
        BBox.AddComponent<SpriteRenderer>();
        BBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
        BBox.GetComponent<SpriteRenderer>().sortingLayerName = "MiniMap";
        BBox.GetComponent<SpriteRenderer>().sortingOrder = 2;
        BBox.transform.parent = GameObj.transform;

        RBox = new GameObject("RBox");
        RBox.layer = 10;
        RBox.AddComponent<SpriteRenderer>();
        RBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
        RBox.GetComponent<SpriteRenderer>().sortingLayerName = "MiniMap";
        RBox.GetComponent<SpriteRenderer>().sortingOrder = 2;
        RBox.transform.parent = GameObj.transform;
        
        LBox = new GameObject("LBox");
        LBox.layer = 10;
        LBox.AddComponent<SpriteRenderer>();
        LBox.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/White");
        LBox.GetComponent<SpriteRenderer>().sortingLayerName = "MiniMap";
        LBox.GetComponent<SpriteRenderer>().sortingOrder = 2;
        LBox.transform.parent = GameObj.transform;

        // Set before InvokeRepeating, whose first MapUpdate comes with no delay.
        MapRatio = Arc.MapGen.mapWidth / MapTexture.width;
        InvokeRepeating("MapUpdate", 0, 0.5f);
    }

    /// <summary>
    /// Destroying the quad also removes its child border and bars, so Update's TBox check then
    /// skips the layout.
    /// </summary>
    public void Reset()
    {
        CancelInvoke();
        Object.Destroy(GameObj);
    }

    /// <summary>
    /// Marks an attack at its point on the minimap, placed as Update places the view bars. Only one
    /// alert is up at a time.
    /// </summary>
    public void MapWarning(Vector2 SentPos)
    {
        // The previous alert stays findable by tag until its 5-second life ends, so warnings in
        // that window are dropped.
        if (GameObj && !GameObject.FindWithTag("Warning"))
        {
            // Bottom-left corner plus the point as a 0-1 fraction times the quad width; (64, 32)
            // on a 128 by 128 map with a quad 2 wide lands 1 right and 0.5 up.
            NewWarning(GameObj.transform.position - GameObj.GetComponent<MeshRenderer>().bounds.extents + new Vector3(SentPos.x / Arc.MapGen.mapWidth, SentPos.y / Arc.MapGen.mapHeight, 0) * GameObj.GetComponent<MeshRenderer>().bounds.size.x);
        }
    }

    /// <summary>
    /// Takes an already-converted minimap position and does no single-alert check of its own.
    /// </summary>
    public void NewWarning(Vector2 WarnPos)
    {
        GameObject NewAlert = new GameObject("MapWarning");
        NewAlert.tag = "Warning";
        NewAlert.layer = 15;
        NewAlert.AddComponent<SpriteRenderer>();
        NewAlert.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Materials/Textures/UI/BuildBar/BuildSubIcons/Dismantle");
        NewAlert.GetComponent<SpriteRenderer>().sortingLayerName = "MiniMap";
        NewAlert.GetComponent<SpriteRenderer>().sortingOrder = 2;
        NewAlert.transform.localScale = new Vector3(0.2f, 0.2f, 1);
        NewAlert.transform.position = WarnPos;
        Destroy(NewAlert, 5);
        Arc.AudioCommand.PlayUI("Game", "Warning");
    }

    /// <summary>
    /// Repaints every texel, then re-pins the quad to the screen corner.
    /// </summary>
    public void MapUpdate()
    {
        for (int y = 0; y < MapTexture.height; y++)
        {
            for (int x = 0; x < MapTexture.width; x++)
            {
                // Base color uses the height value directly as a MapColors index.
                Color color = MapColors[Arc.MapGen.Heights[(int)(x * MapRatio), (int)(y * MapRatio)]];
                int WorldColor = 0;
                // The overlay window starts half a texel before the sample cell and runs half a
                // texel further, inclusive; with MapRatio 2 and x = 3 it covers columns 5 and 6.
                int MinY = (int)Mathf.Max((y * MapRatio) - MapRatio / 2, 0);
                int MinX = (int)Mathf.Max((x * MapRatio) - MapRatio / 2, 0);
                int MaxY = (int)Mathf.Min(MinY + (MapRatio / 2), Arc.MapGen.mapHeight);
                int MaxX = (int)Mathf.Min(MinX + (MapRatio / 2), Arc.MapGen.mapWidth);
                // WorldColor ranks the overlays found so far, from 5 (a visible enemy, which ends
                // the scan and is never darkened) down to 1, so a higher-ranked find is never
                // replaced by a lower one.
                for (int y1 = MinY; y1 <= MaxY && WorldColor != 5; y1++)
                {
                    for (int x1 = MinX; x1 <= MaxX && WorldColor != 5; x1++)
                    {
                        // Enemies count only on cells with fog visibility 1; the other overlays
                        // show through fog.
                        if (Arc.MapGen.Troopset[x1, y1] == 9 && WorldColor < 5 && Arc.FogMap.Visibility[x1, y1] == 1)
                        {
                            WorldColor = 5;
                            color = MapColors[5];
                        }
                        else if (Arc.MapGen.Tileset[x1, y1] == 5 && WorldColor < 4)
                        {
                            WorldColor = 3;
                            color = MapColors[6];
                        }
                        else if (Arc.MapGen.Troopset[x1, y1] == 8 && WorldColor < 3)
                        {
                            WorldColor = 2;
                            color = MapColors[7];
                        }
                        else if (Arc.MapGen.Tileset[x1, y1] == 4 && WorldColor < 2)
                        {
                            WorldColor = 1;
                            color = MapColors[8];
                        }
                    }
                }
                // Fog is read at the sample cell only; unseen texels are halved in all four
                // channels, alpha included.
                if (Arc.FogMap.Visibility[(int)((x) * MapRatio), (int)((y) * MapRatio)] == 0 && WorldColor != 5)
                {
                    color *= 0.5f;
                }
                
                MapTexture.SetPixel(x, y, color);
            }
        }
        MapTexture.Apply();
        // Puts the quad's center at the top-right screen corner one unit out from the UI camera,
        // then shifts it by its extents so its own corner meets the screen corner, plus 0.1 along
        // z.
        GameObj.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 1f));
        GameObj.transform.position -= (GameObj.GetComponent<MeshRenderer>().bounds.extents + new Vector3(0, 0, 0.1f));
        // The border stays centered on the quad, 0.25 further along z.
        MapBorder.transform.position = GameObj.transform.position - new Vector3(0, 0, -0.25f);
    }

    public void Update()
    {
        if(TBox)
        {
            Vector3 CamPos = Arc.CameraControl.transform.position;
            // Half the main camera's view in world units: top-right corner minus screen center.
            Vector3 CamSize = (Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Screen.width/2f, Screen.height/2f, 0)));
            // Camera at (64, 64) seeing 20 units up on a 128-high map with a quad 2 wide puts TBox
            // 1.3125 above the quad's bottom edge.
            TBox.transform.position = GameObj.transform.position - GameObj.GetComponent<MeshRenderer>().bounds.extents + ((new Vector3((CamPos.x/Arc.MapGen.mapWidth), (CamPos.y+CamSize.y)/Arc.MapGen.mapHeight, 0)) * GameObj.GetComponent<MeshRenderer>().bounds.size.x);
            BBox.transform.position = GameObj.transform.position - GameObj.GetComponent<MeshRenderer>().bounds.extents + ((new Vector3((CamPos.x/Arc.MapGen.mapWidth), (CamPos.y-CamSize.y)/Arc.MapGen.mapHeight, 0)) * GameObj.GetComponent<MeshRenderer>().bounds.size.x);
            RBox.transform.position = GameObj.transform.position - GameObj.GetComponent<MeshRenderer>().bounds.extents + ((new Vector3((CamPos.x+CamSize.x)/Arc.MapGen.mapWidth, (CamPos.y)/Arc.MapGen.mapHeight, 0)) * GameObj.GetComponent<MeshRenderer>().bounds.size.x);
            LBox.transform.position = GameObj.transform.position - GameObj.GetComponent<MeshRenderer>().bounds.extents + ((new Vector3((CamPos.x-CamSize.x)/Arc.MapGen.mapWidth, (CamPos.y)/Arc.MapGen.mapHeight, 0)) * GameObj.GetComponent<MeshRenderer>().bounds.size.x);
            // Bar lengths come from the gap between opposite bars, so the rectangle follows camera
            // zoom.
            TBox.transform.localScale = new Vector2(((RBox.transform.position.x - LBox.transform.position.x)/2), 0.01f);
            BBox.transform.localScale = new Vector2(((RBox.transform.position.x - LBox.transform.position.x)/2), 0.01f);
            RBox.transform.localScale = new Vector2(0.01f, (TBox.transform.position.y - BBox.transform.position.y) / 2);
            LBox.transform.localScale = new Vector2(0.01f, (TBox.transform.position.y - BBox.transform.position.y) / 2);
        }
        // Casts 2 units along the UI camera's forward axis from the cursor, hitting only layer 15.
        hit = Physics2D.Raycast(Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1)), Arc.UICommand.UICam.transform.forward, 2, 1<<15);
        // Minimap clicks count only when UICommand's own raycast found no collider.
        if(hit && !Arc.UICommand.hit.collider)
        {
            // Leaving the map clears MapSelection, so re-entering with the button held does not
            // pan.
            if (Input.GetMouseButtonDown(0))
            {
                MapSelection = true;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                MapSelection = false;
            }
            if (Input.GetMouseButton(0) && MapSelection)
            {
                // Hit as a 0-1 fraction of the quad from its bottom-left corner; a click at the
                // center sends the camera to (mapWidth/2, mapHeight/2).
                Vector2 Pos = new Vector2(hit.point.x - GameObj.transform.position.x + GameObj.GetComponent<MeshRenderer>().bounds.extents.x, hit.point.y - GameObj.transform.position.y + GameObj.GetComponent<MeshRenderer>().bounds.extents.y);
                Pos = new Vector2(Pos.x / GameObj.GetComponent<MeshRenderer>().bounds.size.x, Pos.y / GameObj.GetComponent<MeshRenderer>().bounds.size.y);
                Arc.CameraControl.newPos = new Vector2(Pos.x * Arc.MapGen.mapWidth, Pos.y * Arc.MapGen.mapHeight);
            }
        }
        else
        {
            MapSelection = false;
        }
        
    }
}
