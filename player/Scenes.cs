// The host's part of the game: builds the Title and Main scenes in code, as the editor's scene files
// would hold them (objects, pools, references), sets the inspector values from scene.json beside
// the program, fills what Unity's serializer never leaves null, and wakes the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    public static string DataPath = Path.Combine(AppContext.BaseDirectory, "scene.json");

    static readonly Assembly game = typeof(PlayerData).Assembly;
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    static JsonElement data;
    static Transform prefabs;

    static readonly Type[] managers =
    {
        typeof(PlayManager), typeof(UIManager), typeof(PopupManager), typeof(SoundManager), typeof(SettingManager),
        typeof(FigureManager), typeof(FigurePartsManager), typeof(CustomizeManager), typeof(RelicManager),
        typeof(QuestManager), typeof(HackingManager), typeof(ShopManager), typeof(BenchmarkManager),
        typeof(LighteningManager), typeof(AdsManager), typeof(AdmobManager), typeof(UnityIAPManager),
        typeof(GPGSManager), typeof(FirebaseManager), typeof(SpriteManager), typeof(GameObjectManager), typeof(PlayerData)
    };

    /// <summary>A new start: the engine cleared, the Title scene built; Main follows when Title asks.</summary>
    public static void Start()
    {
        EngineHost.Reset();
        EngineHost.SceneBuilder = Build;
        Build("Title");
    }

    public static void Build(string scene)
    {
        EngineHost.BeginScene();
        if (scene == "Title") Obj("TitleManager", null).AddComponent<TitleManager>();
        else if (scene == "Main") BuildMain();
        else Debug.LogError("Scene '" + scene + "' couldn't be loaded");
        // PlayerData wakes last: its Awake loads the save and calls the other managers.
        EngineHost.EndScene(b => b is PlayerData ? 1 : 0);
    }

    static void BuildMain()
    {
        data = JsonDocument.Parse(File.ReadAllText(DataPath)).RootElement;
        prefabs = Obj("Prefabs", null, false).transform;
        foreach (var type in managers) Obj(type.Name, null).AddComponent(type);
        var ui = Find<UIManager>();
        var player = Find<PlayerData>();

        // The golem: child 1 the death flash, 2 the 12 monster images, 3 the coin pool, 7 the boss warning.
        var golem = Obj("BitGolem", null).AddComponent<BitGolem>();
        Find<GameObjectManager>().bitGolem = golem.gameObject;
        for (int i = 0; i < 8; i++) Obj("BitGolem/" + i, golem.transform, i != 1 && i != 7).AddComponent<Image>();
        for (int i = 0; i < 12; i++) Obj("monster" + i, golem.transform.GetChild(2), i == 0).AddComponent<Image>();
        Pool(golem.transform.GetChild(3), "bitCoin", Size("bitCoins"), false, typeof(BitCoin), typeof(Image));

        // The hero: child 0 the dash, 2 and 3 the idle and attack poses, 5 the weapon; then the hit and damage-text pools.
        var hero = Obj("Character", null).AddComponent<Character>();
        for (int i = 0; i < 6; i++) Obj("Character/" + i, hero.transform, i != 0 && i != 3).AddComponent<Image>();
        hero.transform.GetChild(0).gameObject.AddComponent<DashEffect>();
        hero.HitSlashP = Obj("HitSlashP", hero.transform);
        Pool(hero.HitSlashP.transform, "hitSlash", Size("hitSlashes"), false, typeof(HitSlash), typeof(Image));
        hero.DrawTextP = Obj("DrawTextP", hero.transform);
        Pool(hero.DrawTextP.transform, "damage", Size("damageTexts"), false, typeof(TextEffect), typeof(TextMeshProUGUI), typeof(UnActive));

        var cat = Obj("Cat", null, false).AddComponent<Cat>();
        Obj("Cat/0", cat.transform).AddComponent<Image>();
        Find<PlayManager>().CatObj = Find<AdsManager>().cat = cat.gameObject;

        // Drops fly to the wallet icons: DropItemP children 0, 1, 2 hold the coin, gem and hammer pools.
        player.DropItemP = Obj("DropItemP", null);
        var icons = new[] { "coinIcon", "gamIcon", "hammerIcon" }.Select(n => Obj(n, ui.transform).transform).ToArray();
        for (int k = 0; k < 3; k++)
            foreach (var drop in Pool(Obj("DropItemP/" + k, player.DropItemP.transform).transform, (ItemType)k + "Drop", Size((ItemType)k + "Drops"), false, typeof(DropItem), typeof(Image)))
            {
                var item = drop.GetComponent<DropItem>();
                item.type = (ItemType)k;
                item.coinTransform = icons[0];
                item.gamTransform = icons[1];
                item.hammerTransform = icons[2];
            }

        var box = Obj("OfflineCoinBox", null, false);
        box.AddComponent<OfflineCoinBox>();
        box.AddComponent<AnimationSprite>().enabled = false;
        player.offlineCoinBox = box;

        // Figures: a list row each (row under a sized content), and an in-game figure with a missile pool as child 0.
        var figures = Find<FigureManager>();
        int count = Size("figures"), rare = count - Size("rareFigures");
        var content = Obj("figureContent", figures.transform);
        content.AddComponent<ContentSizeFitter>();
        figures.figureList = new GameObject[count];
        figures.inGameFigure = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            figures.figureList[i] = Obj("figure" + i, Obj("row" + i, content.transform).transform);
            var figure = figures.inGameFigure[i] = Obj("inGameFigure" + i, figures.transform, false);
            figure.AddComponent<Image>();
            if (i < rare) figure.AddComponent<Figure>().figureNum = i;
            else figure.AddComponent<RareFigure>().figureNum = i;
            Pool(Obj("missiles", figure.transform).transform, "missile", Size("missiles"), false, typeof(Image));
        }
        figures.upgradeEffect = Obj("upgradeEffect", figures.transform);
        Pool(figures.upgradeEffect.transform, "effect", Size("upgradeEffects"), false, typeof(Image));

        // The parts draw window's image plays an AnimationSprite.
        var parts = Find<FigurePartsManager>();
        parts.getAnimationWindow = Obj("getAnimationWindow", parts.transform, false);
        parts.getAnimationImage = Obj("getAnimationImage", parts.getAnimationWindow.transform).AddComponent<Image>();
        parts.getAnimationImage.gameObject.AddComponent<AnimationSprite>();

        // The lightning pet's bolts, and the hit points (0-81 for bolts 0 and 1, the rest for 2 and 3) with explosions.
        var lightning = Find<LighteningManager>();
        lightning.lightening = Pool(lightning.transform, "lightening", Size("bolts"), true, typeof(LighteningScript), typeof(Image)).ToArray();
        lightning.hitPoint = Pool(lightning.transform, "hitPoint", Size("hitPoints"), true).ToArray();
        foreach (var point in lightning.hitPoint) Pool(point.transform, "explosion", Size("explosions"), false, typeof(UnActive), typeof(Image));

        Apply();
        foreach (var script in Objects().SelectMany(EngineHost.Components).Where(c => c.GetType().Assembly == game).ToList())
            foreach (var f in Serialized(script.GetType())) f.SetValue(script, Fill(f.FieldType, f.GetValue(script), script.transform, f.Name));
        foreach (var entry in data.GetProperty("_inactive").EnumerateArray())
        {
            string[] path = entry.GetString().Split('/');
            var (type, field) = Field(path[0]);
            foreach (var c in Objects().Select(o => o.GetComponent(type)).Where(c => c != null))
                foreach (var o in Items(field.GetValue(c)))
                {
                    var t = o is GameObject go ? go.transform : ((Component)o).transform;
                    foreach (var i in path.Skip(1)) t = t.GetChild(int.Parse(i));
                    t.gameObject.SetActive(false);
                }
        }
    }

    // Sets every "Component.field" of the data file on every component of that type.
    static void Apply()
    {
        foreach (var p in data.EnumerateObject().Where(p => !p.Name.StartsWith("_")))
        {
            var (type, field) = Field(p.Name);
            foreach (var c in Objects().Select(o => o.GetComponent(type)).Where(c => c != null))
                field.SetValue(c, Value(p.Value, field.FieldType));
        }
    }

    static (Type, FieldInfo) Field(string name)
    {
        int dot = name.LastIndexOf('.');
        Type type = game.GetType(name.Substring(0, dot));
        FieldInfo field = type?.GetField(name.Substring(dot + 1), Fields);
        if (field == null) throw new InvalidDataException(DataPath + ": no field " + name);
        return (type, field);
    }

    // A JSON value as the field's type; a number given for an array or a list is its length.
    static object Value(JsonElement e, Type t)
    {
        Type item = Item(t);
        if (item != null)
        {
            bool length = e.ValueKind == JsonValueKind.Number;
            int n = length ? e.GetInt32() : e.GetArrayLength();
            IList list = t.IsArray ? Array.CreateInstance(item, n) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < n; i++)
            {
                object v = !length ? Value(e[i], item) : item.IsValueType ? Activator.CreateInstance(item) : null;
                if (t.IsArray) list[i] = v;
                else list.Add(v);
            }
            return list;
        }
        if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt32());
        if (t == typeof(string)) return e.GetString();
        if (t == typeof(bool)) return e.GetBoolean();
        if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
        if (e.ValueKind == JsonValueKind.Object)
        {
            object o = Activator.CreateInstance(t);
            foreach (var p in e.EnumerateObject())
            {
                var f = t.GetField(p.Name, Fields) ?? throw new InvalidDataException(DataPath + ": no field " + t.Name + "." + p.Name);
                f.SetValue(o, Value(p.Value, f.FieldType));
            }
            return o;
        }
        // ProtectedInt and its kin take their plain value.
        var cast = t.GetMethods().First(m => m.Name == "op_Implicit" && m.ReturnType == t);
        return cast.Invoke(null, new[] { Value(e, cast.GetParameters()[0].ParameterType) });
    }

    // As Unity's serializer: a string is never null, nor a [Serializable] class of the game, nor an
    // array or list; a reference the scene would hold gets a blank object (under the script's
    // object; a prefab under an inactive holder) and an asset a blank placeholder.
    static object Fill(Type t, object value, Transform parent, string name)
    {
        if (t == typeof(string)) return value ?? "";
        Type item = Item(t);
        if (item != null)
        {
            var list = (IList)(value ?? (t.IsArray ? Array.CreateInstance(item, 0) : Activator.CreateInstance(t)));
            for (int i = 0; i < list.Count; i++) list[i] = Fill(item, list[i], parent, name + "[" + i + "]");
            return list;
        }
        if (typeof(Object).IsAssignableFrom(t))
        {
            if ((Object)value != null || t.Assembly == game) return value;
            if (typeof(Component).IsAssignableFrom(t)) return Obj(name, parent).GetComponent(t);
            if (t == typeof(GameObject)) return Obj(name, name.EndsWith("Prefab") ? prefabs : parent);
            var asset = (Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
        if (!t.IsClass || !t.IsSerializable || t.Assembly != game) return value;
        value = value ?? Activator.CreateInstance(t);
        foreach (var f in Serialized(t)) f.SetValue(value, Fill(f.FieldType, f.GetValue(value), parent, name + "." + f.Name));
        return value;
    }

    static IEnumerable<FieldInfo> Serialized(Type t)
    {
        return t.GetFields(Fields).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized);
    }

    static Type Item(Type t)
    {
        if (t.IsArray) return t.GetElementType();
        return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
    }

    static IEnumerable<object> Items(object value)
    {
        return value is IList list ? list.Cast<object>() : new[] { value };
    }

    static int Size(string name)
    {
        return data.GetProperty("_sizes").GetProperty(name).GetInt32();
    }

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static List<GameObject> Pool(Transform parent, string name, int count, bool active, params Type[] types)
    {
        var pool = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            var go = Obj(name + i, parent, active);
            foreach (var type in types) go.AddComponent(type);
            pool.Add(go);
        }
        return pool;
    }

    /// <summary>Every object of the scene, active or not, parents before children.</summary>
    public static IEnumerable<GameObject> Objects()
    {
        var stack = new Stack<Transform>(EngineHost.Roots.Select(r => r.transform).Reverse());
        while (stack.Count > 0)
        {
            var t = stack.Pop();
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--) stack.Push(t.GetChild(i));
        }
    }

    public static Component Find(Type type)
    {
        return Objects().SelectMany(EngineHost.Components).FirstOrDefault(type.IsInstanceOfType);
    }

    public static T Find<T>() where T : Component
    {
        return (T)Find(typeof(T));
    }

    /// <summary>The object's path from its root; a child the engine made blank is already named after its parent.</summary>
    public static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        string parent = t.parent.name;
        return PathOf(t.parent) + (t.name.StartsWith(parent + "/") ? t.name.Substring(parent.Length) : "/" + t.name);
    }
}
