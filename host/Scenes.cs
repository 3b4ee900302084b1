// The host plays Unity's part: it builds the Boot and Battle scenes and the prefabs the game loads by path,
// as the editor's scene files and prefab assets would.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects the game expects from its two scenes and from the prefabs it loads by
/// path. Register fills Engine.Scenes and Engine.PrefabBuilders, so it must run after Engine.Reset,
/// which replaces both dictionaries. BuildBattle makes the Arc object and a root Canvas with
/// UGUIMain, then uses reflection to give each Canvas field of UGUIMain its own child canvas. It
/// adds the component that MenuType names for that field, and Fill sets that component's serialized
/// fields. Fill makes a child object for each button, image, input or text field, and builds list
/// rows as prefabs outside the scene.
/// </summary>
static class Scenes
{
    /// <summary>
    /// DeclaredOnly limits the search to fields written on the class itself, so base-class fields
    /// are neither given canvases nor filled.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Which component each menu canvas of UGUIMain carries; the loading menu has none.</summary>
    static Type MenuType(string field)
    {
        // The names must match UGUIMain's field names exactly, spelling included; a field not
        // listed here still gets a canvas but no menu component.
        switch (field)
        {
            case "mUGUIMainMenu": return typeof(UGUIMainMenu);
            case "mUGUIModeMenu": return typeof(UGUIModeMenu);
            case "mUGUILevelMenu": return typeof(UGUILevelMenu);
            case "mUGUIScenariosMenu": return typeof(UGUIScenariosMenu);
            case "mUGUIResumeMenu": return typeof(UGUIResumeMenu);
            case "mUGUIArrowMenu": return typeof(UGUICameraMove);
            case "mUGUISaveGameMenu": return typeof(UGUISaveGameMenu);
            case "mUGUIOptionsMenu": return typeof(UGUIOptions);
            case "mUGUIComfirmMenu": return typeof(UGUIComfirmMenu);
            case "mUGUILossMenu": return typeof(UGUILossMenu);
            case "mUGUIWonMenu": return typeof(UGUIWinMenu);
            case "mUGUIBuyComfirmMenu": return typeof(UGUIConfirmBuyMenu);
            default: return null;
        }
    }

    internal static void Register()
    {
        Engine.Scenes["Boot"] = () => new GameObject("Boot").AddComponent<Boot>();
        Engine.Scenes["Battle"] = BuildBattle;
        Engine.PrefabBuilders["Prefabs/Main Camera"] = () =>
        {
            var go = new GameObject("Main Camera");
            go.AddComponent<Camera>().orthographicSize = 40;
            return go;
        };
        Engine.PrefabBuilders["Prefabs/UI/UICamera"] = () =>
        {
            var go = new GameObject("UICamera");
            go.AddComponent<Camera>().orthographicSize = 5;
            return go;
        };
        Engine.PrefabBuilders["Prefabs/UI/TextUI"] = () =>
        {
            var go = new GameObject("TextUI");
            go.AddComponent<GUIText>();
            return go;
        };
        Engine.PrefabBuilders["Prefabs/UI/MiniMap"] = () =>
        {
            var go = new GameObject("MiniMap");
            go.layer = 15;
            // A unit quad centred on the origin, made of two triangles.
            Mesh quad = go.AddComponent<MeshFilter>().mesh;
            quad.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
            quad.triangles = new[] { 0, 2, 1, 2, 3, 1 };
            // Bounds are recalculated after the vertices are set, so they cover the new quad.
            quad.RecalculateBounds();
            go.AddComponent<MeshRenderer>();
            // The 1.4 scale makes the quad 1.4 units on each side.
            go.transform.localScale = new Vector3(1.4f, 1.4f, 1);
            return go;
        };
    }

    static void BuildBattle()
    {
        new GameObject("Arc").AddComponent<Arc>();
        // The true argument gives the object a RectTransform; Engine.CopyTree passes it the same
        // way for objects that have one.
        var root = new GameObject("Canvas", true);
        Canvas rootCanvas = root.AddComponent<Canvas>();
        UGUIMain main = root.AddComponent<UGUIMain>();
        foreach (FieldInfo field in typeof(UGUIMain).GetFields(Fields).Where(f => f.FieldType == typeof(Canvas)))
        {
            var menu = new GameObject(field.Name, true);
            menu.transform.parent = root.transform;
            // The child canvas goes into UGUIMain's field, while any Canvas field of the menu
            // component itself is given the root canvas by Fill.
            field.SetValue(main, menu.AddComponent<Canvas>());
            Type type = MenuType(field.Name);
            if (type != null) Fill(menu.AddComponent(type), rootCanvas);
            // Every menu except the main and loading menus starts hidden; the Game constructor
            // then waits for the loading menu to go.
            if (field.Name != "mUGUIMainMenu" && field.Name != "mUGUILoadingMenu") menu.SetActive(false);
        }
    }

    /// <summary>
    /// Uses the same rule as Unity for which fields are serialized: public, or marked with
    /// SerializeField.
    /// </summary>
    static bool Serialized(FieldInfo f) { return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null; }

    /// <summary>Fills a menu's serialized fields as Unity's scene loader would.</summary>
    static void Fill(Component menu, Canvas rootCanvas)
    {
        FieldInfo[] fields = menu.GetType().GetFields(Fields).Where(Serialized).ToArray();
        // The mItemPrefab row is built inside Engine.BuildPrefab, so it is marked as a prefab,
        // kept out of Engine.Objects and its behaviours never Awake. The save menu gets
        // UGUISaveGameItem rows, and every other menu gets UGUIScenariosItem rows.
        foreach (FieldInfo f in fields)
        {
            // A button gets no generated Label child when the menu has a text field named after
            // it, because that text becomes its label in the second pass.
            if (f.FieldType == typeof(Canvas)) f.SetValue(menu, rootCanvas);
            else if (f.FieldType == typeof(Button)) f.SetValue(menu, MakeButton(f.Name, menu.transform, fields.Any(t => t.Name == LabelOf(f.Name))));
            else if (f.FieldType == typeof(Image)) f.SetValue(menu, Child(f.Name, menu.transform).AddComponent<Image>());
            else if (f.FieldType == typeof(InputField)) f.SetValue(menu, Child(f.Name, menu.transform).AddComponent<InputField>());
            else if (f.Name == "mPrefabRoot") f.SetValue(menu, Child(f.Name, menu.transform));
            else if (f.Name == "mItemPrefab") f.SetValue(menu, Engine.BuildPrefab(() => Row(menu is UGUISaveGameMenu ? typeof(UGUISaveGameItem) : typeof(UGUIScenariosItem))));
        }
        // Texts are made in a second pass, after every button exists, so a label text can be
        // parented under its button's object.
        foreach (FieldInfo f in fields.Where(f => f.FieldType == typeof(Text)))
        {
            // A text named after a button (mLoadText beside mLoadBtn) is that button's label.
            FieldInfo button = fields.FirstOrDefault(b => b.FieldType == typeof(Button) && LabelOf(b.Name) == f.Name);
            Transform parent = button == null ? menu.transform : ((Button)button.GetValue(menu)).transform;
            f.SetValue(menu, Child(f.Name, parent).AddComponent<Text>());
        }
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name, true);
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// "mLoadBtn" gives "mLoadText". Every "Btn" in the name is replaced.
    /// </summary>
    static string LabelOf(string button) { return button.Replace("Btn", "Text"); }

    /// <summary>A button with its label, read from the field name (mNewGameBtn reads "New Game")
    /// unless the menu has a text field for it.</summary>
    static Button MakeButton(string field, Transform parent, bool hasLabelField)
    {
        GameObject go = Child(field, parent);
        if (!hasLabelField)
            Child("Label", go.transform).AddComponent<Text>().text = Regex.Replace(field.Substring(1).Replace("Btn", ""), "(?<=[a-z])(?=[A-Z])", " ");
        return go.AddComponent<Button>();
    }

    /// <summary>A list row: Button, RectTransform, the item component, its text and its selection mark.</summary>
    static GameObject Row(Type item)
    {
        // The item type must declare mTextContent and mSelectedImage fields, because GetField
        // below is used without a null check.
        var go = new GameObject("Item", true);
        go.AddComponent<Button>();
        Component component = go.AddComponent(item);
        item.GetField("mTextContent", Fields).SetValue(component, Child("mTextContent", go.transform).AddComponent<Text>());
        item.GetField("mSelectedImage", Fields).SetValue(component, Child("mSelectedImage", go.transform).AddComponent<Image>());
        return go;
    }
}
