/*
 * Checks camera shake and targeting, event pans, the HUD, letterboxing, screen fades, scrolling,
 * audio, pop-up numbers, timed removal and several small scene scripts by building objects in code
 * and stepping simulated frames. Make builds one object with one configured component inside
 * Engine.Build so it starts the way a scene object would, and Hold feeds a key for a span of time.
 * Most tests start from NewGame and end with NoErrors; the others build straight into whatever
 * scene is loaded. Zoom and LookAt find the virtual camera's lens size and the multi-target
 * look-at again on each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Example;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PresentationTests : GameTest
{
    /// <summary>
    /// Reads the orthographic size of the vCam-tagged virtual camera's lens.
    /// </summary>
    static float Zoom => GameObject.FindGameObjectWithTag("vCam").GetComponent<CinemachineVirtualCamera>().m_Lens.OrthographicSize;
    static CameraMultiLookAt LookAt => UnityEngine.Object.FindObjectOfType<CameraMultiLookAt>();

    /// <summary>
    /// Releases only after Run, so the key is down for the whole span of simulated time.
    /// </summary>
    static void Hold(string key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
    }

    /// <summary>An object the way a scene would hold it, at (x, y), with one component set up.</summary>
    static T Make<T>(string name, float x, float y, Action<T> setup = null, string tag = null) where T : Component
    {
        // c is set only inside the callback, so the value returned is whatever the callback
        // assigned before Build returned.
        T c = null;
        Engine.Build(() => c = Scenes.Add(Scenes.Obj(name, null, tag, x, y), setup));
        return c;
    }

    [Fact]
    public void ShakeRampsTheVCamNoiseThenResetsAndIgnoresASecondShake()
    {
        NewGame();
        Assert.False(LookAt.followCam.gameObject.activeSelf);
        var noise = GameObject.Find("Noise").GetComponent<CinemachineBasicMultiChannelPerlin>();

        // A hit starts a shake: frequency 2 at once, amplitude still 0.
        playerHealthController.hp.PlayerDamaged(7);
        Assert.Equal((0f, 2f), (noise.m_AmplitudeGain, noise.m_FrequencyGain));
        Run(0.1f);
        // This shake comes while the hit's shake is still running; the noise goes on showing
        // amplitude 1 and frequency 2, not 5 and 5, and both reach 0 by 0.32 s, so the second
        // request has no effect.
        CameraShaker.shake.ShakeCamera(5, 5, 1);
        Run(0.12f);
        Assert.Equal((1f, 2f), (noise.m_AmplitudeGain, noise.m_FrequencyGain));
        Run(0.2f);
        Assert.Equal((0f, 0f), (noise.m_AmplitudeGain, noise.m_FrequencyGain));
        NoErrors();
    }

    [Fact]
    public void CameraTargeterPutsItselfInSlotOneWhileThePlayerIsInside()
    {
        NewGame();
        // A 1 by 1 zone at (2.5, -0.5); holding up for 0.4 s moves the player 2 units into it.
        var zone = Make<CameraTargeter>("LookHere", 2.5f, -0.5f, t => Scenes.Box(t.gameObject, 1, 1, true));
        Hold("w", 0.4f);
        // Inside the zone its own transform takes slot 1 of the target group with weight 0.6, and
        // the follow camera is active.
        var group = LookAt.targetGroup.m_Targets[1];
        Assert.Same(zone.transform, group.target);
        Assert.Equal(0.6f, group.weight);
        Assert.True(LookAt.followCam.gameObject.activeSelf);

        // Walking down for 0.6 s leaves the zone and turns the follow camera off again.
        Hold("s", 0.6f);
        Assert.False(LookAt.followCam.gameObject.activeSelf);
        NoErrors();
    }

    [Fact]
    public void EventPanTakesTheCameraToItsTargetHoldsAndBringsItBack()
    {
        NewGame();
        var target = Scenes.Obj("PanTarget", null, null, 20, -10).transform;
        // The pan box sits where walking up for 0.4 s enters it, and its target is at (20, -10).
        var pan = Make<CameraEventPan>("Pan", 2.5f, -0.5f, p => { p.Target = target; Scenes.Box(p.gameObject, 1, 1, true); });
        var cam = GameObject.FindGameObjectWithTag("MainCamera");
        var start = cam.transform.position;
        // Entering it pauses the game and turns off the Cinemachine brain so the pan moves the
        // camera directly.
        Hold("w", 0.4f);
        Assert.True(gameEventManager.geMan.pauseToggle);
        Assert.False(cam.GetComponent<CinemachineBrain>().enabled);

        // By 2.4 s the camera reaches the target with z kept at -10, and it is still there 1.9 s
        // later.
        Run(2.4f);
        Assert.True(new Vector3(20, -10, -10) == cam.transform.position);
        Run(1.9f);
        Assert.True(new Vector3(20, -10, -10) == cam.transform.position);
        // 1.25 s into the return the camera's x lies between 8 and 12, and the pan object still
        // exists.
        Run(1.25f);
        Assert.InRange(cam.transform.position.x, 8f, 12f);
        Assert.True(pan != null);
        // Once back at the start, the brain is on again, the game is unpaused and the pan object
        // is destroyed.
        Run(1.5f);
        Assert.Equal(start, cam.transform.position);
        Assert.True(cam.GetComponent<CinemachineBrain>().enabled);
        Assert.False(gameEventManager.geMan.pauseToggle);
        Assert.True(pan == null);
        NoErrors();
    }

    [Fact]
    public void HudShowsHpLevelHidesStatusZoomsAndReadsDashAndPcEvents()
    {
        NewGame();
        var ui = UIManager.uiMan;
        Assert.Equal("HP: 99 / 99", ui.healthText.text);
        Assert.Equal("Lv. 1", ui.levelText.text);
        Assert.Equal("dashLocked", ui.dashButton.GetComponent<Image>().sprite.name);
        // A hit of 7 shows as 93 of 99 after 3 s.
        playerHealthController.hp.PlayerDamaged(7);
        Run(3f);
        Assert.Equal("HP: 93 / 99", ui.healthText.text);
        // Saving shows the status text, which is still up at 2.9 s and hidden by 3.1 s.
        gameEventManager.geMan.Save();
        Run(2.9f);
        Assert.True(ui.statusText.activeSelf);
        Run(0.2f);
        Assert.False(ui.statusText.activeSelf);

        // The first two clicks both leave the size at 3.2 and the third gives 5.77.
        Host.Click("ToggleZoom");
        Assert.Equal(3.2f, Zoom);
        Host.Click("ToggleZoom");
        Assert.Equal(3.2f, Zoom);
        Host.Click("ToggleZoom");
        Assert.Equal(5.77f, Zoom);
        Host.Click("ToggleZoom");
        // After the fourth click, walking, then a one-second rest, the size is 2; four more idle
        // seconds bring it back to 5.77.
        Hold("d", 1.6f);
        Hold("s", 0.8f);
        Run(1f);
        Assert.Equal(2f, Zoom);
        Run(4f);
        Assert.Equal(5.77f, Zoom);

        // Events 36 and 41 are saved, and loading slot 0 after a restart shows the ready dash
        // sprite, adds event 19 and moves the touch control layer to a fixed spot.
        gameEventManager.geMan.EventSetter(36);
        gameEventManager.geMan.EventSetter(41);
        gameEventManager.geMan.Save();
        Restart();
        Host.Click("Load0");
        Run(4f);
        ui = UIManager.uiMan;
        Assert.Equal("dashReady", ui.dashButton.GetComponent<Image>().sprite.name);
        Assert.True(gameEventManager.geMan.EventChecker(19));
        Assert.Equal(new Vector3(-3337, 2282, 0), ui.touchControlLayer.transform.position);
        NoErrors();
    }

    [Fact]
    public void LetterboxOnANarrowScreenAndSideBarsOnAWideOne()
    {
        // The finally block puts the screen back to 1920 by 1080 even when an assertion fails,
        // because screen size is shared by every later test.
        try
        {
            (Screen.width, Screen.height) = (1024, 768);
            NewGame();
            var rect = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().rect;
            // A 4:3 window with a 16:9 view keeps the full width and 0.75 of the height (4/3 over
            // 16/9), centred with 0.125 above and below.
            Assert.Equal((0f, 0.125f, 1f, 0.75f), (rect.x, rect.y, rect.width, rect.height), new RectCompare());

            (Screen.width, Screen.height) = (2520, 1080);
            // On a 2520 by 1080 screen (ratio 2.333), a 16:9 aspect keeps the full height and
            // 1.778 / 2.333 = 0.762 of the width, leaving (1 - 0.762) / 2 = 0.119 on each side.
            var wide = Make<Camera>("WideCam", 0, 0);
            Scenes.Add<ControllingCameraAspectScript>(wide.gameObject, a => { a.aspectWidth = 16; a.aspectHeight = 9; });
            Run(0.02f);
            rect = wide.rect;
            Assert.Equal((0.119f, 0f, 0.762f, 1f), (rect.x, rect.y, rect.width, rect.height), new RectCompare());
        }
        finally { (Screen.width, Screen.height) = (1920, 1080); }
    }

    /// <summary>
    /// Compares the four rect values within 0.001, since they come out of float division.
    /// </summary>
    class RectCompare : IEqualityComparer<(float, float, float, float)>
    {
        static bool Near(float a, float b) => Math.Abs(a - b) < 0.001f;
        public bool Equals((float, float, float, float) a, (float, float, float, float) b) =>
            Near(a.Item1, b.Item1) && Near(a.Item2, b.Item2) && Near(a.Item3, b.Item3) && Near(a.Item4, b.Item4);
        /// <summary>
        /// Every tuple hashes to 0, so equality falls to Equals alone.
        /// </summary>
        public int GetHashCode((float, float, float, float) v) => 0;
    }

    [Fact]
    public void FadesCoverTheScreenLoadTheirSceneOrFadeBackAndLoaderMoves()
    {
        // A fader with an animator but no tag, built outside NewGame.
        var idle = Make<screenFader>("Idle", 0, 0, f => Scenes.Add<Animator>(f.gameObject));
        bool faded = false;
        // The wrapper flags faded only after FadeToClear's coroutine has finished, so the check
        // shows that the fade completes within 1.1 s.
        System.Collections.IEnumerator Fade() { yield return idle.StartCoroutine(idle.FadeToClear()); faded = true; }
        Run(3f);                                           // its 1 s idle state has looped three times
        idle.StartCoroutine(Fade());
        Run(1.1f);
        Assert.True(faded);

        var show = Scenes.Inactive(Scenes.Obj("AfterFade"));
        // Fading at speed 0.02 and starting with faded set, the image becomes almost opaque within
        // 2.1 s, and the inactive object is then switched on.
        var back = Make<fadeToBlack>("FadeBack", 0, 0, f => { Scenes.Add<Image>(f.gameObject); f.speed = 0.02f; f.faded = true; f.activateAfterFade = show; });
        var image = back.GetComponent<Image>();
        Run(2.1f);
        Assert.True(image.color.a > 0.98f);
        Assert.True(show.activeSelf);
        // Another 8.2 s later the fading object has destroyed itself.
        Run(6f + 2.2f);
        Assert.True(back == null);

        // With a scene name set, the same fade ends by loading that scene.
        var load = Make<fadeToBlack>("FadeOut", 0, 0, f => { Scenes.Add<Image>(f.gameObject); f.speed = 0.02f; f.sceneName = Scenes.FirstDeath; });
        Run(2.1f);
        Assert.Equal(Scenes.FirstDeath, SceneManager.GetActiveScene().name);

        // The "fader" tag lets the loader find this fader.
        var fader = Make<screenFader>("Fader", 0, 0, f => Scenes.Add<Animator>(f.gameObject), "fader");
        var anim = fader.GetComponent<Animator>();
        var goal = Scenes.Obj("MoveTo", null, null, 7, -3).transform;
        var dog = Scenes.Obj("Dog", null, null, 1, 1).transform;
        // On the loader's first frames the fader is told to fade out and both the dog and the
        // loader's camera are moved to the goal.
        var cam = Make<Camera>("LoaderCam", 0, 0, c => Scenes.Add<loader>(c.gameObject, l => { l.moveTarget = dog; l.moveTo = goal; }));
        Run(0.04f);
        Assert.True(anim.GetBool("fadeOut"));
        Assert.Equal(goal.position, dog.position);
        Assert.Equal(goal.position, cam.transform.position);
        // FadeToClear sets the animator's fadeIn flag as soon as it starts.
        fader.StartCoroutine(fader.FadeToClear());
        Assert.True(anim.GetBool("fadeIn"));
        NoErrors();
    }

    [Fact]
    public void ScrollingBackgroundReturnsToItsStartAtTheTarget()
    {
        // The background starts at (3, 4) and scrolls down 3 units per second: after 4 s y is 4 -
        // 12 = -8.
        var bg = Scenes.Obj("Background", null, null, 3, 4);
        Make<scrollingBG>("Scroller", 0, 0, s => s.scrollingOBJ = bg);
        Run(4f);
        Assert.Equal(4f - 3f * 4f, bg.transform.position.y, 3);
        // While paused the background does not move.
        gameEventManager.geMan.pauseToggle = true;
        Run(1f);
        Assert.Equal(4f - 3f * 4f, bg.transform.position.y, 3);
        gameEventManager.geMan.pauseToggle = false;
        // At 8.48 s of scrolling y is about 4 - 25.44, below -21; within the next 0.04 s it is
        // back near its start, above 3.8, and x never changes.
        Run(4.48f);
        Assert.True(bg.transform.position.y < 4f - 25f);
        Run(0.04f);
        Assert.True(bg.transform.position.y > 3.8f);
        Assert.Equal(3f, bg.transform.position.x);
    }

    [Fact]
    public void SfxFallsBackToClipZeroWithRandomPitchMusicSwitchesRandomizerKeepsPlaying()
    {
        var sfx = sfxController.sfxCon.GetComponent<AudioSource>();
        // Track 42 has no clip, so clip 0 plays at a pitch between 0.9 and 1.1 and the given
        // volume of 0.2.
        sfxController.sfxCon.SwitchTrack(42, 0.2f);
        Assert.Equal("sfx0", sfx.clip.name);
        Assert.InRange(sfx.pitch, 0.9f, 1.1f);
        Assert.Equal(0.2f, sfx.volume);
        Assert.True(sfx.isPlaying);
        Run(0.5f);
        // Half a second later the volume is 0.73.
        Assert.Equal(0.73f, sfx.volume);
        // A null entry also falls back to clip 0, and an explicit pitch of 1.5 is used instead of
        // a random one.
        sfxController.sfxCon.sfxClips[3] = null;
        sfxController.sfxCon.SwitchTrack(3, 1f, 1.5f);
        Assert.Equal(("sfx0", 1.5f), (sfx.clip.name, sfx.pitch));

        var music = musicController.mcCon.GetComponent<AudioSource>();
        musicController.mcCon.SwitchTrack(2);
        Assert.Equal(("music2", true), (music.clip.name, music.loop));
        Log.Clear();
        // Asking again for the playing track logs nothing, while an unset track 9 logs one warning
        // and leaves track 2 playing.
        musicController.mcCon.SwitchTrack(2, false);
        musicController.mcCon.SwitchTrack(9);
        Assert.Equal(new[] { "Warning: Music track 9 is not set." }, Log);
        Assert.Equal("music2", music.clip.name);

        // Two clips of 0.1 s each, so fifty frames cover many changes.
        var random = Make<AudioSource>("Birds", 0, 0, a => Scenes.Add<sfxRandomizer>(a.gameObject,
            r => r.audioClip = new[] { new AudioClip("chirp", 0.1f), new AudioClip("tweet", 0.1f) }));
        var heard = new HashSet<string>();
        for (int i = 0; i < 50; i++)
        {
            Engine.Frame();
            heard.Add(random.clip.name);
        }
        Assert.True(random.isPlaying);
        // Both clips were heard and the source is still playing at the end.
        Assert.Equal(2, heard.Count);
        NoErrors();
    }

    [Fact]
    public void DamageNumbersRiseAndGoFlashingObjectsWaitWhilePausedAndSetEventsRemoveThem()
    {
        NewGame();
        // A hit of 7 shows "6" as the damage number, which rises 1 unit per second and is gone by
        // one second.
        playerHealthController.hp.PlayerDamaged(7);
        Engine.Frame();
        var number = GameObject.Find("DamageNumbers(Clone)");
        Assert.Equal("6", number.GetComponentInChildren<TextMeshProUGUI>().text);
        float y = number.transform.position.y;
        Run(0.5f);
        Assert.Equal(y + 0.5f, number.transform.position.y, 3);
        Run(0.5f);
        Assert.True(number == null);

        // Event 12 is set before the three objects are built, so the one carrying trigger ID 12 is
        // destroyed within 0.04 s despite its 9 s timer.
        gameEventManager.geMan.EventSetter(12);
        SpriteRenderer flashing = null;
        destroyOverTime waiting = null, done = null;
        Engine.Build(() =>
        {
            flashing = Scenes.Add<SpriteRenderer>(Scenes.Obj("Flashing"));
            Scenes.Add<destroyOverTime>(flashing.gameObject, d => { d.timeToDestroy = 3.1f; d.flash = true; });
            waiting = Scenes.Add<destroyOverTime>(Scenes.Obj("Waiting"), d => d.timeToDestroy = 0.5f);
            done = Scenes.Add<destroyOverTime>(Scenes.Obj("AlreadyTaken"), d => { d.timeToDestroy = 9f; d.triggerID = 12; });
        });
        // The flashing object's alpha reads 1 at 0.04 s and 0.5 at 0.14 s.
        Run(0.04f);
        Assert.True(done == null);
        Assert.Equal(1f, flashing.color.a);
        Run(0.1f);
        Assert.Equal(0.5f, flashing.color.a);
        // The 0.5 s timer does not advance while paused: after a paused second the object still
        // exists, and it goes 0.5 s after resuming.
        gameEventManager.geMan.pauseToggle = true;
        Run(1f);
        Assert.True(waiting != null);
        gameEventManager.geMan.pauseToggle = false;
        Run(0.5f);
        Assert.True(waiting == null);
        // The flashing object has had 3.14 unpaused seconds by now (4.14 minus the paused second),
        // past its 3.1 s timer.
        Run(2.5f);
        Assert.True(flashing == null);
        NoErrors();
    }

    [Fact]
    public void SpriteRandomizerDashParticlesBoyWalkDpadRelayVersionMaskAndCameraBounds()
    {
        // The version label joins a fixed prefix with Application.version.
        Assert.Equal("Sample Studio - v" + Application.version, GameObject.Find("AppVersion").GetComponent<TextMeshProUGUI>().text);
        NewGame();

        var sprites = new[] { new Sprite("a"), new Sprite("b"), new Sprite("c") };
        // The sprite stays null for the first three frames, then changes on every fourth frame
        // from frame 3; every change in the list shows a new pick never repeats the one before it.
        var shown = Make<SpriteRenderer>("Sparkle", 0, 0, s => Scenes.Add<spriteRandomizer>(s.gameObject, r => r.spriteArray = sprites));
        var seen = new List<Sprite>();
        for (int i = 0; i < 40; i++) { Engine.Frame(); seen.Add(shown.sprite); }
        Assert.Null(seen[2]);
        var changes = Enumerable.Range(1, 39).Where(i => seen[i] != seen[i - 1]).ToList();
        Assert.Equal(new[] { 3, 7, 11, 15, 19, 23, 27, 31, 35, 39 }, changes);

        gameEventManager.geMan.EventSetter(36);
        Hold("a", 0.1f);
        // Dashing while facing left uses the left dash sprite at size 1.8 and spawns a burst.
        Host.Click("DashButton");
        var dash = playerController.pCon.GetComponentInChildren<ParticleSystem>();
        Assert.Equal("dashLeft", dash.textureSheetAnimation.GetSprite(0).name);
        Assert.Equal(1.8f, dash.startSize);
        Assert.NotNull(GameObject.Find("DashBurst(Clone)"));

        // A boy standing still is not walking.
        var boy = Make<Animator>("Boy", 2, 2, a => Scenes.Add<boyController>(a.gameObject));
        Run(0.04f);
        Assert.False(boy.GetBool("isWalking"));
        // Moving from (2, 2) by (1, 0.5) walks right, since x changes more than y; moving down by
        // 1.5 walks down.
        boy.transform.position = new Vector3(3, 2.5f, 0);
        Engine.Frame();
        Assert.Equal((true, 1f, 0f), (boy.GetBool("isWalking"), boy.GetFloat("input_x"), boy.GetFloat("input_y")));
        boy.transform.position = new Vector3(3, 1, 0);
        Engine.Frame();
        Assert.Equal((0f, -1f), (boy.GetFloat("input_x"), boy.GetFloat("input_y")));
        boy.transform.position = new Vector3(-4, 1, 0);     // left, past the origin
        Engine.Frame();
        Assert.Equal(-1f, boy.GetFloat("input_x"));

        Engine.Build(() =>
        {
            // The pad is built under the canvas and the relay button under the UI manager.
            var pad = Scenes.Obj("DpadUp", GameObject.Find("Canvas"));
            Scenes.Add<dpadDirection>(pad, d => d.input_y = 1);
            Scenes.Add<buttonRelay>(Scenes.Obj("MenuButton", GameObject.Find("UIManager")));
        });
        Engine.Frame();
        // Hovering the up pad sets the player's animator input to (0, 1).
        Host.Hover("DpadUp");
        Assert.Equal((0f, 1f), (playerController.pCon.anim.GetFloat("input_x"), playerController.pCon.anim.GetFloat("input_y")));
        // Each click flips the static menuOpen flag.
        Host.Click("MenuButton");
        Assert.True(buttonRelay.menuOpen);
        Host.Click("MenuButton");
        Assert.False(buttonRelay.menuOpen);

        var shared = new Material((Shader)null);             // a material other graphics share
        var mask = Make<invertedMask>("Mask", 0, 0, m => m.material = shared);
        // The mask renders with stencil comparison NotEqual through materialForRendering, while
        // the shared material it was given keeps 0.
        Assert.Equal((int)UnityEngine.Rendering.CompareFunction.NotEqual, mask.materialForRendering.GetInt("_StencilComp"));
        Assert.Equal(0, shared.GetInt("_StencilComp"));

        var target = Make<SpriteRenderer>("Target", 100, -100).transform;
        // The level is 40 by 20; a target at (100, -100) leaves the camera clamped at (36, -13),
        // while a target inside the bounds is followed exactly at z -10.
        var follow = Make<cameraFollow>("OldCam", 0, 0, f => { Scenes.Add<Camera>(f.gameObject); f.levelWidth = 40; f.levelHeight = 20; f.target = target; });
        Engine.Frame();
        follow.CameraBoundsUpdate();
        Engine.Frame();
        Assert.Equal(new Vector3(36, -13, -10), follow.transform.position);
        target.position = new Vector3(20, -10, 0);
        Engine.Frame();
        Assert.Equal(new Vector3(20, -10, -10), follow.transform.position);
        NoErrors();
    }

    [Fact]
    public void Benchmark03WheelAndMaterialFactory()
    {
        // With default settings it builds twelve TextMeshPro labels, each "@" at size 96, centred
        // and yellow.
        Make<Benchmark03>("Bench", 0, 0);
        Engine.Frame();
        var labels = UnityEngine.Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(12, labels.Length);
        Assert.All(labels, l => Assert.Equal(("@", 96f, TextAlignmentOptions.Center), (l.text, l.fontSize, l.alignment)));
        Assert.All(labels, l => Assert.Equal((Color32)new Color(1, 1, 0, 1), (Color32)l.color));
        var font = new Font { material = new Material(Shader.Create("Font")) };
        // SpawnType 1 with two NPCs builds two TextMesh objects that use the given font and its
        // material.
        Make<Benchmark03>("Bench2", 0, 0, b => { b.SpawnType = 1; b.NumberOfNPC = 2; b.TheFont = font; });
        Engine.Frame();
        var meshes = UnityEngine.Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(2, meshes.Length);
        Assert.All(meshes, m => Assert.Same(font.material, m.GetComponent<Renderer>().sharedMaterial));
        Assert.All(meshes, m => Assert.Equal(("@", font), (m.text, m.font)));

        var motion = Make<MeshRenderer>("MotionVectors", 0, 0);
        // The wheel's motion amount reads 0.1 after 0.2 s of up arrow and stops at 0.25; three
        // seconds of down arrow bring it to -0.25.
        Make<Rigidbody>("Wheel", 0, 0, r => Scenes.Add<ExampleWheelController>(r.gameObject, w => { w.acceleration = 50; w.motionVectorRenderer = motion; }));
        int id = Shader.PropertyToID("_MotionAmount");
        Hold("uparrow", 0.2f);
        Assert.Equal(0.1f, motion.material.GetFloat(id), 4);
        Hold("uparrow", 1f);
        Assert.Equal(0.25f, motion.material.GetFloat(id));
        Hold("downarrow", 3f);
        Assert.Equal(-0.25f, motion.material.GetFloat(id));

        // Get names the material after the shader and marks it DontSave.
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal(("PostFX - Bloom", HideFlags.DontSave), (bloom.name, bloom.hideFlags));
        // A second Get for the same shader returns the cached material; a shader that cannot be
        // found throws ArgumentException.
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        // Dispose destroys the cached materials, so the next Get builds a new one.
        factory.Dispose();
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
        NoErrors();
    }
}
