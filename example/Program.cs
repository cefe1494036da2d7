// The example host: it does Unity's part for the game's scripts on the engine stand-in. It builds the
// scene and the prefabs that Unity would load, runs frames and delivers the calls typed on stdin.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CrossPromoSDK;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each object in scene is paired with the active flag it should end up with. Main sets the
/// objects' serialized values first and only then activates them, in list order. Make adds a parent
/// before its children, so each parent's Awake runs before its children's.
/// </summary>
static class Program
{
    static readonly List<(GameObject go, bool active)> scene = new List<(GameObject, bool)>();

    /// <summary>
    /// The scene values come from args[0], or from scene.json beside the executable. Its top-level
    /// keys are object names.
    /// </summary>
    static void Main(string[] args)
    {
        JObject values = JObject.Parse(File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "scene.json")));
        BuildPrefabs();
        BuildScene();

        // As Unity's loader does, the serialized values are set before any Awake.
        foreach ((GameObject go, bool active) in scene)
            foreach (Component component in go.GetComponents<Component>().Where(c => values[go.name] != null && !(c is Transform)))
                JsonUtility.FromJsonOverwrite(values[go.name].ToString(), component);
        // Every object was built inactive itself, so activating Canvas wakes none of its children.
        // Each child waits for its own turn in the list, which keeps Awake and OnEnable in the
        // order the objects were made.
        foreach ((GameObject go, bool active) in scene)
            go.SetActive(active);

        bool quit = false;
        // The handler only raises the flag, so the line being handled still finishes before the
        // loop stops.
        Application.quitting += () => quit = true;
        string line;
        // The loop ends on end of input, on a line that is "quit" apart from spaces, or once
        // Application.quitting has fired.
        while (!quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            try
            {
                // A blank or all-space line gives no words and is skipped; continue inside the try
                // just moves on to the next line.
                if (words.Length == 0)
                    continue;
                if (words[0] == "wait")
                    // Frames of 1/60 s at the pace of real time, so that downloads can finish.
                    for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60); i++)
                    {
                        Engine.Frame(1.0f / 60.0f);
                        Thread.Sleep(16);
                    }
                else if (words[0] == "show")
                    Show(Find(words[1]), "");
                else
                    Call(words);
            }
            catch (Exception e)
            {
                // Reflection wraps an exception thrown by the called method in another exception,
                // so its inner exception's message is printed. A missing word shows up here as an
                // index error.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Throwing instead of returning null lets Show, Call and Convert leave a bad name to the
    /// loop's error line.
    /// </summary>
    static GameObject Find(string name)
    {
        return Engine.Find(name) ?? throw new ArgumentException("no object " + name);
    }

    // OBJECT METHOD ARGS: the public method on the object's component that has it, or on a static class.
    static void Call(string[] words)
    {
        Type type = typeof(AdsManager).Assembly.GetType(words[0]);
        // Word 0 counts as a static class only when three things hold: no live scene object has
        // that name, the game's assembly has a type of that full name, and that type is not a
        // Component. So "AdsManager ShowMoreGames" calls the scene object's instance method, while
        // "Secure.SecurePlayerPrefs GetInt personalized_ads 0 true" calls the static one.
        type = Engine.Find(words[0]) == null && type != null && !type.IsSubclassOf(typeof(Component)) ? type : null;
        // For a static class the single target is null. Otherwise each MonoBehaviour on the named
        // object is tried in component order, and the first one with a fitting method wins.
        foreach (object target in type != null ? new object[] { null } : Find(words[0]).GetComponents<MonoBehaviour>())
        {
            // A method fits when its name matches and the number of words after the method name
            // lies between its required and its total parameter count. For example,
            // SetPersonalizedAds(bool) takes exactly one word. Among overloads, the first fitting
            // one that GetMethods returns is used.
            MethodInfo method = (type ?? target.GetType()).GetMethods(BindingFlags.Public | (type != null ? BindingFlags.Static : BindingFlags.Instance)).FirstOrDefault(m => m.Name == words[1] &&
                m.GetParameters().Count(p => !p.IsOptional) <= words.Length - 2 && m.GetParameters().Length >= words.Length - 2);
            if (method != null)
            {
                // Each word is converted to its parameter's type. A parameter with no word left
                // takes its declared default, which is why optional parameters may be left off the
                // end.
                object result = method.Invoke(target, method.GetParameters().Select((p, i) => i + 2 < words.Length ? Convert(words[i + 2], p.ParameterType) : p.DefaultValue).ToArray());
                if (method.ReturnType != typeof(void))
                    Console.WriteLine("-> " + result);
                return;
            }
        }
        // With only one word, no method can fit, because the word count less two is -1. The
        // message then ends with nothing after "no such method".
        Console.WriteLine(words[0] + ": no such method " + words.ElementAtOrDefault(1));
    }

    static object Convert(string text, Type type)
    {
        float[] v = type == typeof(Vector3) ? text.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray() : null;
        // "1,2,3" becomes Vector3(1, 2, 3) and needs exactly three numbers. An enum name matches
        // in any case, e.g. "renrovel" gives RenroVel. A GameObject or Component parameter is
        // looked up by scene object name. Anything else goes through ChangeType in the invariant
        // culture, e.g. "true" to bool or "0.5" to float.
        return v != null ? new Vector3(v[0], v[1], v[2]) : type.IsEnum ? Enum.Parse(type, text, true) : type == typeof(GameObject) ? Find(text)
            : typeof(Component).IsAssignableFrom(type) ? Find(text).GetComponent(type) : System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static void Show(GameObject go, string indent)
    {
        Transform t = go.transform;
        // The object is printed with its local values, then its Text, Image and AudioSource
        // components, then its children, each level indented two more spaces.
        Console.WriteLine(indent + go.name + (go.activeSelf ? "" : " (inactive)") + "  scale " + t.localScale + " rotation " + t.localEulerAngles + " position " + t.localPosition);
        foreach (Text text in go.GetComponents<Text>())
            Console.WriteLine(indent + "  Text: " + text.text);
        foreach (Image image in go.GetComponents<Image>())
            Console.WriteLine(indent + "  Image: " + (image.enabled ? "enabled" : "disabled") + ", alpha " + image.color.a.ToString("F2") + ", sprite " + (image.sprite ?? new Sprite { name = "none" }).name);
        foreach (AudioSource source in go.GetComponents<AudioSource>())
            Console.WriteLine(indent + "  AudioSource: clip " + source.clip + (source.isPlaying ? ", playing" : "") + ", volume " + source.volume);
        foreach (Transform child in t)
            Show(child.gameObject, indent + "  ");
    }

    // A scene object, built inactive; it is activated as the scene asks once all is set.
    static GameObject Make(string name, GameObject parent, bool active, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Deactivating before parenting and adding components means AddComponent runs no Awake,
        // because it enables only when the object is active in the hierarchy.
        go.SetActive(false);
        go.transform.SetParent(parent == null ? null : parent.transform);
        foreach (Type type in components)
            go.AddComponent(type);
        scene.Add((go, active));
        return go;
    }

    // Sets serialized fields of the object's components, private ones included, as Unity's loader does.
    static void Set(GameObject go, params object[] fieldsAndValues)
    {
        // The arguments come in name, value pairs. Each name is tried on every component of the
        // object, and a component without that field is passed over. An odd count throws on the
        // last name.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
            foreach (Component component in go.GetComponents<Component>())
                component.GetType().GetField((string)fieldsAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(component, fieldsAndValues[i + 1]);
    }

    static void BuildPrefabs()
    {
        GameObject list = new GameObject("CrossPromoMoreGames", typeof(RectTransform));
        Resources.Add("Prefabs/CrossPromoMoreGames", list);
        GameObject[] children = { new GameObject("LocalImage", typeof(RectTransform)), new GameObject("Content", typeof(RectTransform)), new GameObject("PlayButton", typeof(RectTransform)) };
        foreach (GameObject child in children)
        {
            child.transform.SetParent(list.transform);
            child.SetActive(false);
        }
        list.AddComponent<CrossPromoListView>();
        // The list prefab's second child becomes listContent, and the Image added to its first
        // child becomes localGameBG.
        Set(list, "listContent", children[1].transform, "localGameBG", children[0].AddComponent<Image>());

        foreach (Type type in new[] { typeof(CrossPromoListItemView), typeof(CrossPromoInterstitialAdView) })
        {
            GameObject view = new GameObject(type == typeof(CrossPromoListItemView) ? "CrossPromoMoreGamesItem" : "CrossPromoInterstitial", typeof(RectTransform));
            Resources.Add("Prefabs/" + view.name, view);
            view.SetActive(false);
            view.AddComponent(type);
            // Both the item prefab and the interstitial prefab are inactive before their view is
            // added, and each view shows its promo through its own Image.
            Set(view, "adImage", view.AddComponent<Image>());
        }
    }

    static void BuildScene()
    {
        GameObject audio = Make("AudioManager", null, true, typeof(AudioManager), typeof(AudioSource), typeof(AudioSource));
        // The first AudioSource is the music source and the second the sfx source, by component
        // order.
        Set(audio, "musicSource", audio.GetComponents<AudioSource>()[0], "sfxSource", audio.GetComponents<AudioSource>()[1]);
        foreach (string clip in new[] { "button", "levelButton", "gameOver", "gameComplete", "menuBG", "gamePlayBG" })
            Set(audio, clip + "Clip", new AudioClip { name = clip });
        Set(Make("Configuration", null, true, typeof(StarterPack.Configuration)), "moreGamesLocalImage", new Sprite { name = "more-games-local" });
        Make("AdsManager", null, true, typeof(AdsManager));
        Make("CrossPromoManager", null, true, typeof(CrossPromoManager));
        Make("Main Camera", null, true, typeof(CameraSetter));

        GameObject canvas = Make("Canvas", null, true);
        GameObject intro = Make("Intro", canvas, true, typeof(AnimSceneController), typeof(AudioSource));
        // Intro's Loading child is the only one that stays inactive once the scene is activated.
        Set(intro, "missionText", Make("MissionText", intro, true, typeof(Text)).GetComponent<Text>(), "clip", new AudioClip { name = "type" },
            "other", Make("Other", intro, true), "loading", Make("Loading", intro, false));

        GameObject exit = Make("ExitDialog", canvas, true, typeof(ExitDialog), typeof(Image));
        // The dialog's own Image starts disabled, and its panel with the three ad slots starts
        // inactive.
        exit.GetComponent<Image>().enabled = false;
        GameObject panel = Make("ExitPanel", exit, false);
        // ToList runs Make once. Without it, the lazy Select would build another three slots each
        // time slots is enumerated, here and again below.
        List<GameObject> slots = Enumerable.Range(1, 3).Select(i => Make("ExitAd" + i, panel, true, typeof(CrossPromoExitAdView), typeof(Image))).ToList();
        Set(exit, "imagesRef", new[] { exit.GetComponent<Image>() }, "gameObjectsRef", new[] { panel }, "adsGameObjects", slots);

        Make("PrivacyPolicyDialog", canvas, false, typeof(PrivacyPolicyDialog));
        GameObject welcome = Make("WelcomeDialog", canvas, false, typeof(WelcomeDialog));
        Set(welcome, "welcomeText", Make("WelcomeText", welcome, true, typeof(Text)).GetComponent<Text>());

        // The exit slots plus two banners and two icons each get their own Image as adImage. A
        // name starting with 'B' picks the banner view, and any other name the icon view.
        foreach (GameObject view in slots.Concat(new[] { "Banner1", "Banner2", "Icon1", "Icon2" }.Select(name => Make(name, canvas, true, name[0] == 'B' ? typeof(CrossPromoBannerAdView) : typeof(CrossPromoIconAdView), typeof(Image)))).ToList())
            Set(view, "adImage", view.GetComponent<Image>());

        Make("Logo", canvas, true, typeof(ScaleAnimation));
        Make("Spinner", canvas, true, typeof(RotateAnimation));
        GameObject fader = Make("Fader", canvas, true, typeof(UIFader), typeof(Image));
        // The fader's img field is pointed at its own Image.
        Set(fader, "img", fader.GetComponent<Image>());
        Make("PlatformButton", canvas, true, typeof(PlatformSpecificButton));
    }
}
