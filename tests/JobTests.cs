/*
 * Exercises the game's scripts against the engine classes: tests build their components with Make,
 * let time pass with Engine.Run or Engine.Frame, then check scene state or the printed lines for
 * sounds, URLs, quits and scene loads, which the constructor captures by pointing Console at a
 * StringWriter. Engine.Reset runs before and after each test, and parallel runs are turned off for
 * the assembly, since tests sharing the static engine would see each other's objects, prefs and
 * assets. Promos stands up a folder of JSON files as the promo server and registers the list and
 * ad prefabs in Resources before it makes the AdsManager and CrossPromoManager, so each
 * cross-promo test needs only a genre string.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using CrossPromoSDK;
using Secure;
using StarterPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, then the rules they rest on. The engine's state is static.
public class JobTests : IDisposable
{
    /// <summary>
    /// Collects every line printed during one test; Printed returns it as one string, so checks
    /// search the whole log with Contains or count matches with Split.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public JobTests()
    {
        Engine.Reset();
        Console.SetOut(output);
    }

    public void Dispose() { Engine.Reset(); }

    string Printed { get { return output.ToString(); } }

    // A component on a new object, its serialized values set before Awake, as Unity's loader does.
    static T Make<T>(string json = "{}", params object[] references) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name, typeof(RectTransform));
        // Turned off while the component is added and filled, so its Awake waits for
        // SetActive(true) below and sees the JSON values and references already in place.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        JsonUtility.FromJsonOverwrite(json, component);
        Set(component, references);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// Takes name/value pairs and writes each value into the instance field of that name, public or
    /// not, on the target's runtime type; a name with no such field makes GetField return null and
    /// SetValue throw, and an odd count throws at references[i + 1].
    /// </summary>
    static void Set(object target, params object[] references)
    {
        for (int i = 0; i < references.Length; i += 2)
            target.GetType().GetField((string)references[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, references[i + 1]);
    }

    static Image NewImage() { return new GameObject().AddComponent<Image>(); }

    /// <summary>
    /// Each view gets its adImage set from an Image on a separate object, not on the view's own
    /// object.
    /// </summary>
    static T View<T>() where T : CrossPromoAdView { return Make<T>("{}", "adImage", NewImage()); }

    /// <summary>
    /// Sorted so the check does not depend on which slot got which promo: slots showing 3 and 2
    /// give "2 3".
    /// </summary>
    static string IDs(params CrossPromoAdView[] views) { return string.Join(" ", views.Select(v => v.Model.ID).OrderBy(id => id)); }

    /// <summary>
    /// Passes when actual lies within tolerance of expected, ends included: with the default 0.05,
    /// Near(1.55f, 1.52f) passes and Near(1.55f, 1.49f) fails.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.05f) { Assert.InRange(actual, expected - tolerance, expected + tolerance); }

    // The promo server as a folder: genres "name:id,id" (a negative ID has no banner image); ID 1 is this game's.
    static CrossPromoManager Promos(string genres, string fallback = "z:9")
    {
        string dir = Directory.CreateTempSubdirectory().FullName + "/", image = "file://" + dir + "i.png";
        File.WriteAllText(dir + "i.png", "image");
        // The fallback genre is written like the others; for "a:1,-4", a.json holds promo 1 with
        // URL "u1" and both images, and promo 4 with URL "u-4" and an empty banner ImageURL, the
        // minus sign dropped from the ID but kept in the URL.
        foreach (string[] genre in genres.Split(' ').Append(fallback).Select(g => g.Split(':')))
            File.WriteAllText(dir + genre[0] + ".json", $$"""{"promos":[{{string.Join(",", genre[1].Split(',').Select(id =>
                $$$"""{"ID":{{{id.TrimStart('-')}}},"URL":"u{{{id}}}","BannerImage":{"ImageURL":"{{{(id[0] == '-' ? "" : image)}}}"},"IconImage":{"ImageURL":"{{{image}}}"}}"""))}}]}""");
        // For "a:1 b:1,2" the game genres come out as ["a","b"] in the given order; the sprite
        // named "local" is what the More Games test finds on the list's background.
        Make<Configuration>($$"""{"crossPromoID":1,"crossPromoServerURL":"file://{{dir}}","gameGenres":["{{string.Join("\",\"", genres.Split(' ').Select(g => g.Split(':')[0]))}}"],"fallbackGameGenres":["{{fallback.Split(':')[0]}}"]}""",
            "moreGamesLocalImage", new Sprite { name = "local" });

        // The list prefab with its Content child; the copy made from it is found later as
        // "List(Clone)", and the items under its Content are counted.
        GameObject list = new GameObject("List"), content = new GameObject("Content");
        Resources.Add("Prefabs/CrossPromoMoreGames", list);
        content.transform.SetParent(list.transform);
        Set(list.AddComponent<CrossPromoListView>(), "listContent", content.transform, "localGameBG", list.AddComponent<Image>());
        foreach (Type type in new[] { typeof(CrossPromoListItemView), typeof(CrossPromoInterstitialAdView) })
        {
            GameObject prefab = new GameObject(type.Name, typeof(RectTransform));
            Resources.Add(type == typeof(CrossPromoListItemView) ? "Prefabs/CrossPromoMoreGamesItem" : "Prefabs/CrossPromoInterstitial", prefab);
            // Turned off before the view is added, as in Make, so no Awake runs on the prefab
            // while its adImage is still unset.
            prefab.SetActive(false);
            Set(prefab.AddComponent(type), "adImage", prefab.AddComponent<Image>());
        }
        Make<AdsManager>();
        return Make<CrossPromoManager>();
    }

    [Fact]
    public void IntroTypesTheMissionAndANewMessageFromItsFirstLetter()
    {
        Text text = new GameObject().AddComponent<Text>();
        AnimSceneController intro = Make<AnimSceneController>("{}", "missionText", text);
        intro.gameObject.AddComponent<AudioSource>();
        Engine.Run(0.85f);
        Assert.Equal(" Get ", text.text);
        // Counts the "one-shot" lines: one per character typed, five for " Get ".
        Assert.Equal(5, Printed.Split("one-shot").Length - 1);
        // Cleared so that "AB" can only come from the new message.
        text.text = "";
        intro.StartMissionMessage(0.1f, "AB");
        Engine.Run(0.35f);
        Assert.Equal("AB", text.text);
    }

    [Fact]
    public void PlayNowLoadsTheGameAndKeepsThePersistentManagers()
    {
        AudioManager audio = Make<AudioManager>();
        CrossPromoManager promos = Make<CrossPromoManager>();
        AnimSceneController intro = Make<AnimSceneController>("{}", "other", new GameObject(), "loading", new GameObject());
        intro.loading.SetActive(false);
        intro.PlayNow();
        Assert.True(!intro.other.activeSelf && intro.loading.activeSelf);
        // The load waits for the next frame, after which intro compares equal to null while the
        // audio and promo managers survive.
        Engine.Frame(0.1f);
        Assert.True(Printed.Contains("loaded Game_Play") && intro == null && audio != null && promos != null);
    }

    [Fact]
    public void ScaleAndRotateAnimationsTweenAfterTheirDelayWithTheirLoop()
    {
        ScaleAnimation scale = Make<ScaleAnimation>("""{"scaleMultiplier":2,"duration":1,"startingDelay":0.5}""");
        RotateAnimation rotate = Make<RotateAnimation>("""{"angle":{"z":90},"duration":1,"loopType":"pingPong"}""");
        Engine.Run(1.05f);
        // About 0.55 s of the 1 s tween has run after the 0.5 s delay, so x ≈ 1 + (2 − 1) × 0.55 =
        // 1.55.
        Near(1.55f, scale.transform.localScale.x);
        Near(90, rotate.transform.localEulerAngles.z, 3);
        // By now the scale tween has run its full second and the clamp in Lerp puts y at exactly
        // 2, while the ping-pong rotation has swung back toward 0.
        Engine.Run(1.0f);
        Assert.Equal(2, scale.transform.localScale.y);
        Near(0, rotate.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void AnimationControllerScalesRotatesMovesAndFades()
    {
        GameObject go = new GameObject();
        UIFader fader = Make<UIFader>("{}", "img", NewImage());
        // Starts off so the last check shows that fading in turns the fader's object on.
        fader.gameObject.SetActive(false);
        AnimationController.ScaleAnim(go, 3, 1, 0, iTween.LoopType.none);
        AnimationController.RotateAnim(go, new Vector3(0, 180, 0), 1, 0, iTween.LoopType.none);
        AnimationController.MoveTo(go, new Vector3(5, 0, 0), 1, 0, iTween.LoopType.none);
        AnimationController.Fade(fader, UIFader.FADE.FadeIn, 1, 0);
        Engine.Run(1.1f);
        Assert.Equal("(3.00, 3.00, 3.00) (0.00, 180.00, 0.00) (5.00, 0.00, 0.00)", go.transform.localScale + " " + go.transform.localEulerAngles + " " + go.transform.localPosition);
        Assert.True(fader.gameObject.activeSelf);
    }

    [Fact]
    public void FadeOutEndsWithTheImageDisabled()
    {
        Image image = NewImage();
        Make<UIFader>("{}", "img", image).Fade(UIFader.FADE.FadeOut, 1, 0.5f);
        Engine.Run(1.0f);
        Near(0.5f, image.color.a);
        Engine.Run(0.6f);
        Assert.True(!image.enabled && image.color.a == 0);
    }

    [Fact]
    public void AudioPlaysKeepsTheVolumeForZeroAndStaysOneInstance()
    {
        AudioSource music = new GameObject().AddComponent<AudioSource>();
        // One source serves as both music and effects, so the click's one-shot and the background
        // music are both seen on music.
        AudioManager audio = Make<AudioManager>("{}", "musicSource", music, "sfxSource", music, "buttonClip", new AudioClip { name = "click" }, "gamePlayBGClip", new AudioClip { name = "play" });
        audio.PlayButtonClickedSound();
        audio.PlayMenuBGSound(0.5f);
        // Called with no volume; the check that volume is still 0.5 shows that this leaves the
        // last volume in place.
        audio.PlayGamePlayBGSound();
        Assert.True(music.loop && music.isPlaying && music.volume == 0.5f && music.clip.name == "play" && Printed.Contains("one-shot click"));
        audio.PauseBGMusic();
        // A second AudioManager compares equal to null at once, and SharedInstance stays the
        // first.
        Assert.True(!music.isPlaying && Make<AudioManager>() == null && AudioManager.SharedInstance == audio);
    }

    [Fact]
    public void PrivacyDialogShowsUntilDecidedOrWhenForced()
    {
        Make<AdsManager>("""{"accountUsed":"DalvaRen"}""");
        PrivacyPolicyDialog dialog = Make<PrivacyPolicyDialog>();
        dialog.gameObject.SetActive(false);
        dialog.ShowDialog();
        Assert.True(dialog.gameObject.activeSelf);
        dialog.OnYesAgreeClicked();
        // Once agreed, a plain ShowDialog keeps it hidden; ShowDialog(true) shows it anyway, and
        // disagreeing also counts as a decision.
        dialog.ShowDialog();
        Assert.False(dialog.gameObject.activeSelf);
        dialog.ShowDialog(true);
        Assert.True(dialog.gameObject.activeSelf);
        dialog.OnNoDisagreeClicked();
        dialog.ShowDialog();
        Assert.False(dialog.gameObject.activeSelf);
        dialog.OnPrivacyPolicyClicked();
        Assert.Contains("open https://privacy-three.example/policy", Printed);
    }

    [Fact]
    public void WelcomeDialogShowsOnceWithItsTextFilledIn()
    {
        Make<Configuration>("""{"isWelcomeRewardAvailable":true,"welcomeReward":50}""");
        Text text = new GameObject().AddComponent<Text>();
        text.text = "{0}:{1}";
        WelcomeDialog dialog = Make<WelcomeDialog>("{}", "welcomeText", text);
        bool closed = false;
        dialog.onDialogClosedEvent = () => closed = true;
        // "{0}:{1}" is filled with the product name and the reward, giving "Game:50"; the second
        // call returns false because the dialog shows only once.
        Assert.True(dialog.ShowDialog() && text.text == "Game:50");
        Assert.False(dialog.ShowDialog());
        dialog.OnClaimClicked();
        Assert.True(closed && !dialog.gameObject.activeSelf);
    }

    [Fact]
    public void ExitDialogFillsItsSlotsAndHidesTheRest()
    {
        CrossPromoManager promos = Promos("a:1,2,3");
        Image image = NewImage();
        // Starts disabled so the toggle is seen to turn it on and OnNoClicked to turn it off
        // again.
        image.enabled = false;
        CrossPromoExitAdView[] slots = { View<CrossPromoExitAdView>(), View<CrossPromoExitAdView>(), View<CrossPromoExitAdView>() };
        ExitDialog dialog = Make<ExitDialog>("{}", "imagesRef", new[] { image }, "gameObjectsRef", new GameObject[0], "adsGameObjects", slots.Select(s => s.gameObject).ToList());
        // Gives the promos time to load from the folder before the dialog fills its slots.
        Engine.Run(0.2f);
        dialog.ToggleExitDialog();
        Assert.True(image.enabled);
        dialog.OnNoClicked();
        // Promo 1 is this game's own and is left out, so only two of the three slots get a promo
        // and the third is hidden.
        Assert.Equal("2 3", IDs(slots[0], slots[1]));
        Assert.True(!image.enabled && slots[1].gameObject.activeSelf && !slots[2].gameObject.activeSelf);
        dialog.OnMoreGamesClicked();
        dialog.OnYesClicked();
        Assert.True(promos.IsMoreGamesDisplayed() && Printed.Contains("quit"));
    }

    [Fact]
    public void PlatformButtonFollowsItsFlag()
    {
        // Without the enableAndroid flag the button's object ends up inactive.
        Assert.False(Make<PlatformSpecificButton>().gameObject.activeSelf);
        Assert.True(Make<PlatformSpecificButton>("""{"enableAndroid":true}""").gameObject.activeSelf);
    }

    [Fact]
    public void PromosLoadTheFirstGenreThenTheOthersThenTheFallbackOrFail()
    {
        // In the first server the fallback is needed for ID 3; in the second, a and b already give
        // 1, 2 and 3, and the fallback's 4 is not in the list.
        foreach (string[] server in new[] { new[] { "a:1 b:1,2", "c:2,3" }, new[] { "a:1,2 b:2,3", "c:4" } })
        {
            Engine.Reset();
            Promos(server[0], server[1]);
            Engine.Run(0.3f);
            Assert.Equal("1 2 3", string.Join(" ", ServerData.SharedInstance.CrossPromos.Select(m => m.ID)));
        }
        Engine.Reset();
        bool received = false;
        CrossPromoManager promos = Promos("missing:2");
        // The only game genre's file is removed, so its request fails; the received event is still
        // raised and no banner can be loaded.
        File.Delete(new Uri(Configuration.SharedInstance.CrossPromoServerURL + "missing.json").LocalPath);
        promos.OnCrossPromosReceived += () => received = true;
        Engine.Run(0.2f);
        Assert.True(received && !promos.LoadBannerAd(View<CrossPromoBannerAdView>().gameObject));
    }

    [Fact]
    public void BannersGetDistinctPromosAndAClickRefillsTheSlot()
    {
        CrossPromoManager promos = Promos("a:1,2,3,-4");
        Engine.Run(0.2f);
        CrossPromoBannerAdView first = View<CrossPromoBannerAdView>(), second = View<CrossPromoBannerAdView>(), third = View<CrossPromoBannerAdView>();
        Assert.True(promos.LoadBannerAd(first.gameObject) && promos.LoadBannerAd(second.gameObject));
        // Of the four promos, 1 is this game's and 4 has no banner image, so only 2 and 3 can fill
        // slots; the third view and an object with no view get nothing.
        Assert.False(promos.LoadBannerAd(third.gameObject) || promos.LoadBannerAd(new GameObject()));
        Engine.Run(0.1f);
        long clicked = first.Model.ID;
        first.OnAdClicked();
        Assert.True(IDs(first, second) == "2 3" && Printed.Contains("Banner Displayed") && Printed.Contains("open u" + clicked));
        // Unloading frees the promo the first slot held, so the third slot can take the clicked
        // one.
        Assert.True(promos.UnloadBannerAd(first.gameObject) && promos.LoadBannerAd(third.gameObject) && third.Model.ID == clicked);
    }

    [Fact]
    public void IconsGetDistinctPromosWithIconImages()
    {
        CrossPromoManager promos = Promos("a:1,2,-3");
        Engine.Run(0.2f);
        CrossPromoIconAdView first = View<CrossPromoIconAdView>(), second = View<CrossPromoIconAdView>();
        Assert.True(promos.LoadIconAd(first.gameObject) && promos.LoadIconAd(second.gameObject) && !promos.LoadIconAd(View<CrossPromoIconAdView>().gameObject));
        // A missing banner image does not keep promo 3 from an icon slot.
        Assert.Equal("2 3", IDs(first, second));
    }

    [Fact]
    public void MoreGamesShowsUpToFivePromosAndPlayHidesIt()
    {
        CrossPromoManager promos = Promos("a:1,2,3,4,5,6,7");
        int shows = 0, plays = 0, taps = 0;
        promos.OnMoreGamesDisplayed += () => shows++;
        promos.OnMoreGamesPlayGameClicked += () => plays++;
        Engine.Run(0.2f);
        CrossPromoListView list = Engine.Find("List(Clone)").GetComponent<CrossPromoListView>();
        list.OnCrossPromoListItemClicked += model => taps++;
        // Shown, tapped and played twice.
        for (int i = 1; i <= 2; i++)
        {
            Assert.True(promos.ShowMoreGamesIfLoaded() && shows == i && promos.IsMoreGamesDisplayed());
            Engine.Find("CrossPromoListItemView(Clone)").GetComponent<CrossPromoListItemView>().OnAdClicked();
            list.OnPlayGameClicked();
            Assert.True(plays == i && taps == i && !list.gameObject.activeSelf && !promos.IsMoreGamesDisplayed());
        }
        // Six promos other than this game's, yet Content holds five items after two showings.
        Assert.Equal(5, Engine.Find("Content").transform.Cast<Transform>().Count());
        Assert.Equal("local", list.GetComponent<Image>().sprite.name);
        // With the no-ads flag set through SecurePlayerPrefs, the list is no longer shown.
        SecurePlayerPrefs.SetInt("noads", 1, true);
        Assert.False(promos.ShowMoreGamesIfLoaded());
    }

    [Fact]
    public void MoreGamesListOfOnePromoIsCached()
    {
        CrossPromoManager promos = Promos("a:1,2");
        Engine.Run(0.2f);
        // Only promo 2 besides this game's own, and the list still counts as loaded.
        Assert.True(promos.ShowMoreGamesIfLoaded());
    }

    [Fact]
    public void InterstitialShowsOnceCachedUnlessNoAds()
    {
        CrossPromoManager promos = Promos("a:2,3");
        Engine.Run(0.2f);
        SecurePlayerPrefs.SetInt("noads", 1, true);
        // Refused while the no-ads flag is 1; once it is 0 the interstitial shows, and a second
        // call right after returns false.
        Assert.False(promos.ShowInterstitial());
        SecurePlayerPrefs.SetInt("noads", 0, true);
        Assert.True(promos.ShowInterstitial() && Engine.Find("CrossPromoInterstitialAdView(Clone)").activeSelf && !promos.ShowInterstitial());
    }

    [Fact]
    public void SecurePrefsHideTheirValueAndGiveTheDefaultWhenChangedByHand()
    {
        SecurePlayerPrefs.SetInt("noads", 1, true);
        // The value is stored under a hashed key, so the plain key "noads" is never present.
        Assert.True(SecurePlayerPrefs.GetInt("noads", 0, true) == 1 && !PlayerPrefs.HasKey("noads"));
        // The private HashKey is called by reflection to find the key the value is stored under.
        string key = (string)typeof(SecurePlayerPrefs).GetMethod("HashKey", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { "noads" });
        // Tampering by hand: the stored string loses its first character and gains an "A", and the
        // read then falls back to the default 0.
        PlayerPrefs.SetString(key, PlayerPrefs.GetString(key).Substring(1) + "A");
        Assert.Equal(0, SecurePlayerPrefs.GetInt("noads", 0, true));
    }
}
