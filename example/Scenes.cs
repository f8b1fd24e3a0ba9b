/*
 * Builds every object of the three game scenes in code, so each scene load runs a builder function
 * registered under its name. Start clears the engine, registers those builders, sets the save
 * path, loads the title scene and runs two frames. Small helpers create objects, prefabs and
 * components, and Add runs a setup delegate right after each AddComponent to fill fields. The
 * title builder also creates the shared managers, and the main builder relies on one of them:
 * coins are placed from gameEventManager's coin prefab. The main builder builds player, inventory
 * and UI before the level manager, which receives references to all of them.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using Tiled2Unity;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host's part of a scene file: builds in code the objects the game's scenes hold, wires
    /// what the inspector would wire (references, prefabs, button listeners) and registers the
    /// scenes titleScreen, main and firstDeath. Art and sound are blank placeholders.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// These names serve both as registration keys and as load targets; the game loader on the
        /// title screen loads Main.
        /// </summary>
        public const string Title = "titleScreen", Main = "main", FirstDeath = "firstDeath";

        /// <summary>
        /// Each name maps to a builder that SceneManager calls when a scene of that name loads.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register(Title, BuildTitle);
            SceneManager.Register(Main, BuildMain);
            SceneManager.Register(FirstDeath, BuildFirstDeath);
            // A shader of this name is created once alongside the scene registrations.
            Shader.Create("Hidden/Post FX/Bloom");
        }

        /// <summary>Clears the engine, points saves at a folder and loads the title screen.</summary>
        public static void Start(string saveFolder)
        {
            // Reset comes first, so the registrations and settings below apply to a cleared
            // engine.
            Engine.Reset();
            Register();
            Application.persistentDataPath = saveFolder;
            // This is a static field, so it is cleared here rather than carried over from an
            // earlier Start in the same process.
            levelManager.willLoadSoon = false;
            SceneManager.LoadScene(Title);
            // The scene is built at the end of the first frame and started in the second.
            Engine.Frame();
            Engine.Frame();
        }

        // ------------------------------------------------------------------ helpers

        public static GameObject Obj(string name, GameObject parent = null, string tag = null, float x = 0, float y = 0)
        {
            // The z coordinate is always 0; the tag is set only when one is given.
            var go = new GameObject(name);
            if (tag != null) go.tag = tag;
            // Passing false keeps the local transform, so x and y below are relative to the
            // parent.
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        }

        /// <summary>
        /// The root is built as an ordinary object and then handed to Engine.MakePrefab, so Place
        /// and the game's scripts can Instantiate copies of it.
        /// </summary>
        public static GameObject Prefab(string name, string tag = null) => Engine.MakePrefab(Obj(name, null, tag));

        /// <summary>
        /// The setup delegate runs immediately after AddComponent with the new component, so
        /// lambdas that use loop variables see their current values.
        /// </summary>
        public static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
        {
            var c = go.AddComponent<T>();
            setup?.Invoke(c);
            return c;
        }

        public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

        public static Sprite Art(string name) => new Sprite(name);

        /// <summary>
        /// Defaults to a 1 by 1 solid collider; pickups, markers and dialogue areas pass trigger
        /// true.
        /// </summary>
        public static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false) =>
            Add<BoxCollider2D>(go, b => { b.size = new Vector2(w, h); b.isTrigger = trigger; });

        public static TextMeshProUGUI Label(string name, GameObject parent, string text = "") =>
            Add<TextMeshProUGUI>(Obj(name, parent), t => t.text = text);

        /// <summary>
        /// Adds an Image, a Button and a child label named name plus " Text", whose text is the
        /// button name. PromptPrefab later finds this label to fill the prompt's yes and no fields.
        /// </summary>
        public static Button ButtonObj(string name, GameObject parent, Action onClick = null)
        {
            var go = Obj(name, parent);
            Add<Image>(go);
            var b = Add<Button>(go);
            // A listener is added only when an action is given. GameOverScreen adds its listeners
            // after the target component exists.
            if (onClick != null) b.onClick.AddPersistentListener(() => onClick());
            Label(name + " Text", go, name);
            return b;
        }

        public static Slider Bar(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            // The child gets a RectTransform explicitly because the slider setup below casts its
            // transform to RectTransform.
            var fill = new GameObject("Fill", typeof(RectTransform));
            fill.transform.SetParent(go.transform, false);
            Add<Image>(fill);
            return Add<Slider>(go, s => s.fillRect = (RectTransform)fill.transform);
        }

        /// <summary>A placeholder effect that removes itself after a while.</summary>
        public static GameObject Effect(string name, float life = 1f)
        {
            var p = Prefab(name);
            Add<SpriteRenderer>(p);
            Add<destroyOverTime>(p, d => { d.timeToDestroy = life; d.ignorePause = true; });
            return p;
        }

        /// <summary>
        /// Builds count clips named prefix followed by the index; Clips("sfx", 20, 0.3f) gives sfx0
        /// through sfx19, each 0.3 s long.
        /// </summary>
        static AudioClip[] Clips(string prefix, int count, float length)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++) clips[i] = new AudioClip(prefix + i, length);
            return clips;
        }

        // ------------------------------------------------------------------ persistent managers

        static void BuildManagers()
        {
            // BuildManagers is called only from BuildTitle. Coin reads gameEventManager.geMan.coin
            // while the main scene is built, so main depends on these objects still being present
            // from the title screen.
            var ge = Obj("GameEventManager");
            Add<gameEventManager>(ge, g =>
            {
                g.hpDrop = Prefab("HealthPickUp", "healthPickUp");
                Add<SpriteRenderer>(g.hpDrop);
                Box(g.hpDrop, 0.8f, 0.8f, true);

                g.coin = Prefab("Coin", "coin");
                Box(g.coin, 0.6f, 0.6f, true);
                Add<SpriteRenderer>(g.coin);
                // The coin's sparkle is a child of the coin prefab with its own Animator.
                Add<Animator>(Obj("CoinSparkle", g.coin));

                g.dustBurst = Effect("DustBurst");
                g.itemPickUpVFX = Effect("ItemPickUpVFX");
                g.teleportVFX = Effect("TeleportVFX", 3f);
                g.damageNumbers = Numbers();
                g.circleTransition = Circle();
                g.enemyDeathEffect = Effect("EnemyDeathEffect");
                g.exclamation = Effect("Exclamation");
                // The generic item pickup carries item ID 0.
                g.itemPickup = ItemPickup("ItemPickup", 0);
            });
            Add<statTracker>(Obj("StatTracker"));

            var sfx = Obj("SfxController");
            Add<AudioSource>(sfx, a => a.volume = 0.73f);
            Add<volumeLevels>(sfx, v => v.defaultAudio = 1f);
            Add<sfxController>(sfx, s => s.sfxClips = Clips("sfx", 20, 0.3f));

            var music = Obj("MusicController");
            Add<AudioSource>(music);
            Add<volumeLevels>(music, v => v.defaultAudio = 0.5f);
            Add<musicController>(music, m => m.musicClips = Clips("music", 4, 60f));

            Add<volumeManager>(Obj("VolumeManager"), v => v.currentVolumeLevel = 0.34f);
        }

        /// <summary>
        /// Each call makes a separate prefab; the player, stats, attacks and event manager each get
        /// their own copy. The label child is the number text that floatingNumbers drives.
        /// </summary>
        public static GameObject Numbers()
        {
            var p = Prefab("DamageNumbers");
            var text = Label("Number", p);
            Add<floatingNumbers>(p, f => { f.moveSpeed = 1f; f.displayNumber = text; });
            Add<destroyOverTime>(p, d => { d.timeToDestroy = 1f; d.ignorePause = true; });
            return p;
        }

        /// <summary>
        /// The hole starts in holeClose and switches to holeOpen after 1 s. The prefab removes
        /// itself at 1.5 s, so the open state shows for 0.5 s.
        /// </summary>
        public static GameObject Circle()
        {
            var p = Prefab("CircleTransition");
            var hole = Obj("Hole", p);
            Add<Animator>(hole, a => { a.entryState = "holeClose"; a.SetStateLength("holeClose", 1f, "holeOpen"); });
            Add<destroyOverTime>(p, d => { d.timeToDestroy = 1.5f; d.ignorePause = true; });
            return p;
        }

        /// <summary>
        /// Each call creates its own pickup sparkle effect; the pickup's trigger area is 0.8 by
        /// 0.8.
        /// </summary>
        public static GameObject ItemPickup(string name, int id)
        {
            var p = Prefab(name);
            Add<SpriteRenderer>(p);
            Box(p, 0.8f, 0.8f, true);
            Add<itemPickup>(p, i => { i.id = id; i.vfx = Effect("PickupSparkle"); });
            return p;
        }

        // ------------------------------------------------------------------ titleScreen

        public static void BuildTitle()
        {
            // Settings start first (as in main), so a muted volumeManager is not unmuted by their broadcast.
            Add<SettingsManager>(Obj("SettingsManager"));
            // Managers are created after the settings object.
            BuildManagers();
            var canvas = Obj("Canvas");
            Add<Canvas>(canvas);
            var loaderObj = Obj("GameLoader", canvas);
            // The loader loads Main with the "Transition" fade, which removes itself after 2 s.
            Add<gameLoader>(loaderObj, l => { l.sceneName = Main; l.transistion = Fade("Transition"); });
            for (int slot = 0; slot < 3; slot++)
            {
                var card = Obj("SaveSlot" + slot, loaderObj);
                // The saved-game view and, below, the empty-slot view and warning box all start
                // inactive.
                var active = Inactive(Obj("ActiveSave" + slot, card));
                var info = Add<saveSlotInfo>(card, s =>
                {
                    s.currentSaveSlot = slot;
                    s.hp = Label("HP" + slot, active);
                    s.level = Label("Level" + slot, active);
                    s.coin = Label("Coins" + slot, active);
                    s.stage = Label("Stage" + slot, active);
                    s.barkSlot = new[] { Add<Image>(Obj("Bark0", active)), Add<Image>(Obj("Bark1", active)), Add<Image>(Obj("Bark2", active)) };
                    s.activeSave = active;
                    s.inactiveSlot = Inactive(Obj("EmptySlot" + slot, card));
                    s.warningBox = Inactive(Obj("Warning" + slot, card));
                });
                // The click lambda runs long after the loop, so it copies the slot index.
                // Capturing slot directly would give 3 for every button, the value at loop end.
                int n = slot;
                // The load button is a child of the saved-game view. Host.Find only sees active
                // objects, so "Load0" can be clicked only while that view is shown.
                ButtonObj("Load" + slot, active, () => info.LoadSlot(n));
                ButtonObj("NewGame" + slot, card, () => info.NewGameWarning(false));
                // The confirm button is a child of the warning box, so it can only be found while
                // the box is active.
                ButtonObj("NewGameConfirm" + slot, info.warningBox, () => info.NewGameWarning(false));
            }
            Add<appversion>(Label("AppVersion", canvas).gameObject);
            Add<IAPController>(Obj("IAPController", canvas), c => c.adRemovePanel = Obj("RemoveAdsPanel", canvas));
        }

        /// <summary>A full-screen fade image that removes itself once it has covered a scene change.</summary>
        public static GameObject Fade(string name)
        {
            var p = Prefab(name);
            Add<Image>(p);
            Add<destroyOverTime>(p, d => { d.timeToDestroy = 2f; d.ignorePause = true; });
            return p;
        }

        // ------------------------------------------------------------------ firstDeath

        public static void BuildFirstDeath()
        {
            // The firstDeath scene holds only this one object.
            Add<doggoDashActivated>(Obj("DoggoDashActivated"));
        }

        // ------------------------------------------------------------------ main

        public static void BuildMain()
        {
            Add<SettingsManager>(Obj("SettingsManager"));
            var canvas = Obj("Canvas");
            Add<Canvas>(canvas);

            // Order matters here. UI setup reads the player's playerHealthController and the
            // inventory, the target group needs the player transform, and the level manager, built
            // last, references canvas, player and inventory.
            var cameras = BuildCameras();
            var player = BuildPlayer(canvas);
            var inventory = BuildInventory(canvas);
            BuildUI(canvas, player, inventory);
            BuildDialogue(canvas);
            Add<CameraShaker>(Obj("CameraShaker"));
            Add<CameraMultiLookAt>(Obj("CameraMultiLookAt"), c => { c.followCam = cameras.follow; c.targetGroup = cameras.group; });
            // The group holds the player with weight 1, plus a second default entry with no target
            // set.
            cameras.group.m_Targets = new[]
            {
                new CinemachineTargetGroup.Target { target = player.transform, weight = 1f },
                new CinemachineTargetGroup.Target()
            };
            BuildLevelManager(canvas, player, inventory);
        }

        static (CinemachineVirtualCamera follow, CinemachineTargetGroup group) BuildCameras()
        {
            // The camera is tagged MainCamera and moved to z = -10, in front of the sprites and
            // markers, which all sit at z = 0.
            var cam = Obj("Main Camera", null, "MainCamera", 0, 0);
            cam.transform.position = new Vector3(0, 0, -10);
            // 5.77 matches both virtual cameras' lens size, so switching between cameras keeps the
            // same view size.
            Add<Camera>(cam, c => c.orthographicSize = 5.77f);
            Add<CinemachineBrain>(cam);
            Add<ControllingCameraAspectScript>(cam, a => { a.aspectWidth = 16; a.aspectHeight = 9; });

            var vcam = Obj("VCam", null, "vCam");
            Add<CinemachineVirtualCamera>(vcam, v => v.m_Lens.OrthographicSize = 5.77f);
            Add<CinemachineConfiner>(vcam);
            Add<CinemachineBasicMultiChannelPerlin>(Obj("Noise", vcam));

            var follow = Obj("FollowCam");
            var followCam = Add<CinemachineVirtualCamera>(follow, v => v.m_Lens.OrthographicSize = 5.77f);
            Add<CinemachineBasicMultiChannelPerlin>(Obj("FollowNoise", follow));
            var group = Add<CinemachineTargetGroup>(Obj("TargetGroup"));
            return (followCam, group);
        }

        static GameObject BuildPlayer(GameObject canvas)
        {
            var player = Obj("Player", null, "Player");
            Add<SpriteRenderer>(player, s => s.sprite = Art("doggoDown"));
            // The player starts idle, and the isAttacking transition goes to bark. Bark lasts 0.3
            // s, returns to idle, and at its end fires AttackAnimationComplete.
            Add<Animator>(player, a =>
            {
                a.entryState = "idle";
                a.AddTransition("isAttacking", "bark");
                a.SetStateLength("bark", 0.3f, "idle");
                a.AddEndEvent("bark", "AttackAnimationComplete");
            });
            Add<Rigidbody2D>(player);
            Box(player, 0.8f, 0.8f);
            Add<AudioSource>(player, a => a.clip = new AudioClip("footstep", 0.3f));

            // The joystick lives under the canvas and is handed to the controller.
            var joystick = Add<Joystick>(Obj("Joystick", canvas));
            Add<playerController>(player, p => { p.speed = 5f; p.dashSpeed = 5f; p.joystick = joystick; });
            Add<playerHealthController>(player, h =>
            {
                h.playerMaxHealth = 94;
                h.flashLength = 0.5f;
                h.damageEffect = Effect("DamageEffect");
                h.damageNumbers = Numbers();
                h.healVfx = Effect("HealVFX");
                h.ghostDog = Effect("GhostDog", 10f);
                h.gameOver = GameOverScreen();
            });
            Add<playerStats>(player, s =>
            {
                s.currentLevel = 1;
                s.toLevelUp = new int[30];
                s.baseXP = 100f;
                s.damageNumbers = Numbers();
                s.levelUpVfx = Effect("LevelUpVFX");
                s.playerTransform = player.transform;
            });
            var hunger = Bar("HungerBar", canvas);
            Add<playerInfo>(player, i => i.hungerbar = hunger);
            var icons = Obj("BarkIcons", canvas);
            Add<playerAttackTypes>(player, a =>
            {
                // There are three attacks dealing 10, 16 and 12 damage; attackSprite lists the
                // matching icons in the same index order.
                a.playerAttacks = new[] { Bark("Bark", 10), Bark("Fire Bark", 16), Bark("Long Shot", 12) };
                a.attackSprite = new[] { Add<Image>(Obj("BarkIcon", icons)), Add<Image>(Obj("FireIcon", icons)), Add<Image>(Obj("LongShotIcon", icons)) };
            });

            var dash = Obj("DashEffect", player);
            Add<ParticleSystem>(dash);
            Add<spriteSwapParticleSystem>(dash, d =>
            {
                // Dash sprites are ordered left, down, right, up.
                d.dashDirections = new[] { Art("dashLeft"), Art("dashDown"), Art("dashRight"), Art("dashUp") };
                d.dashBurst = Effect("DashBurst");
            });
            return player;
        }

        /// <summary>A bark: the root plays "bark" for 0.3 s; its child is the hitbox that hurts.</summary>
        public static GameObject Bark(string name, int damage)
        {
            var p = Prefab(name);
            Add<Animator>(p, a => { a.entryState = "bark"; a.SetStateLength("bark", 0.3f, "barkDone"); });
            var hit = Obj(name + " HitBox", p, "playerAttackHitBox");
            Add<SpriteRenderer>(hit);
            Box(hit, 2.5f, 2.5f, true);
            Add<playerAttack>(hit, a => { a.damageToGive = damage; a.damageNumbers = Numbers(); a.damageEffect = Effect("HitEffect"); });
            return p;
        }

        static GameObject GameOverScreen()
        {
            var p = Prefab("GameOver");
            var message = Label("GameOverMessage", p);
            var adPanel = Obj("AdPanel", p);
            var ad = Obj("AdDisplay", adPanel);
            // The buttons are created first so adDisplay's setup can store them. Their listeners
            // are added after it exists, because the method groups need the instance.
            var yes = ButtonObj("ReviveYes", ad);
            var no = ButtonObj("ReviveNo", ad);
            var display = Add<adDisplay>(ad, a =>
            {
                a.reviveVFX = Effect("ReviveVFX");
                a.question = Label("Question", ad);
                a.yesButton = yes.gameObject;
                a.noButton = no.gameObject;
                a.removeAdsPanel = Obj("AdsOffer", ad);
            });
            yes.onClick.AddPersistentListener(display.ShowRewardedAd);
            no.onClick.AddPersistentListener(display.ReturnToTitle);
            var over = Add<gameOver>(p, g =>
            {
                g.screenTransition = Fade("DeathTransition");
                g.messages = new[] { "Misha needs a nap.", "Even good dogs fall down.", "Up you get, Misha!" };
                g.goMessage = message;
                g.adDisplay = ad;
            });
            // The Continue button is made after gameOver exists, for the same reason.
            ButtonObj("Continue", p, over.GameOverButton);
            return p;
        }

        static GameObject BuildInventory(GameObject canvas)
        {
            var panel = Obj("Inventory Panel", canvas);
            Obj("Slot Panel", panel);
            var inv = Obj("Inventory", canvas);
            Add<ItemDatabase>(inv);
            // Starts in inventoryClosed; EchoItems reports "open" only when the Animator's state
            // is inventoryOpen.
            Add<Animator>(inv, a => a.entryState = "inventoryClosed");

            var slot = Prefab("Slot");
            Add<Image>(slot);
            Add<Slot>(slot);

            var item = ItemPrefab("Item");

            var tooltip = Prefab("ToolTip");
            var tipText = Obj("ToolTipText", tooltip);
            // The ToolTip and its text component share one object.
            Add<ToolTip>(tipText, t => t.toolText = Add<TextMeshProUGUI>(tipText));

            Add<Inventory>(inv, i =>
            {
                i.inventorySlot = slot;
                i.inventoryItem = item;
                i.inventoryPrompt = PromptPrefab();
                i.toolTip = tooltip;
            });
            return inv;
        }

        /// <summary>An inventory or shop entry: draggable item data with its amount label as first child.</summary>
        static GameObject ItemPrefab(string name)
        {
            var p = Prefab(name);
            Add<Image>(p);
            Add<CanvasGroup>(p);
            Add<ItemData>(p);
            Add<Text>(Obj("Amount", p));
            return p;
        }

        /// <summary>The yes/no box used for items, the shop and the level exit.</summary>
        public static GameObject PromptPrefab()
        {
            var p = Prefab("Prompt");
            var box = Obj("PromptBox", p);
            // The Prompt is added before its buttons, because UseItem and Deactivate are bound as
            // method groups on that instance.
            var prompt = Add<Prompt>(box, pr =>
            {
                pr.textString = Label("PromptText", box);
            });
            var yes = ButtonObj("Yes", box, prompt.UseItem);
            var no = ButtonObj("No", box, prompt.Deactivate);
            // The yes and no fields are the buttons' own labels, which start as "Yes" and "No".
            prompt.yesField = yes.GetComponentInChildren<TextMeshProUGUI>();
            prompt.noField = no.GetComponentInChildren<TextMeshProUGUI>();
            return p;
        }

        static void BuildUI(GameObject canvas, GameObject player, GameObject inventory)
        {
            var ui = Obj("UIManager", canvas);
            var status = Obj("StatusText", ui);
            var statusValue = Label("StatusValue", status);
            var options = Obj("Options", ui);
            // The button lambdas look up playerController.pCon and Inventory.inv at click time,
            // not while the scene is being built.
            var dash = ButtonObj("DashButton", ui, () => playerController.pCon.DoggoDash()).gameObject;
            var invButton = ButtonObj("InventoryButton", ui, () => Inventory.inv.InventoryToggle()).gameObject;
            ButtonObj("AttackButton", ui, () => playerController.pCon.AttackButton());
            Add<UIManager>(ui, u =>
            {
                u.healthBar = Bar("HealthBar", ui);
                u.healthText = Label("HealthText", ui);
                u.playerHealth = player.GetComponent<playerHealthController>();
                u.statusText = status;
                u.statusValue = statusValue;
                u.xpBar = Bar("XPBar", ui);
                u.levelUpInfoPanel = LevelUpPanel();
                u.levelText = Label("LevelText", ui);
                u.portrait = Add<Image>(Obj("Portrait", ui));
                u.prompt = PromptPrefab();
                u.dashButton = dash;
                u.enemyHPBar = HPBar("EnemyHPBar");
                u.bossHPBar = HPBar("BossHPBar");
                u.optionsPanel = options;
                u.musicOn = Add<Toggle>(Obj("MusicToggle", options));
                u.zoomOn = Add<Toggle>(Obj("ZoomToggle", options));
                u.vibrateOn = Add<Toggle>(Obj("VibrateToggle", options));
                u.panel = Obj("HUDPanel", ui);
                u.inventoryButton = invButton;
                u.backPackImages = new[] { Art("backpackFound"), Art("backpackDropped") };
                u.buttonStates = new[] { Art("dashLocked"), Art("dashReady") };
                u.touchControlLayer = Obj("TouchControls", ui);
            });
            // The status object is hidden after UIManager gets its reference; Echo shows the
            // status only while it is active.
            status.SetActive(false);
            string[] names = { "Music", "Orientation", "Vibration", "Zoom" };
            for (int i = 0; i < names.Length; i++)
            {
                // Copies the index so each button passes its own value: 0 Music, 1 Orientation, 2
                // Vibration, 3 Zoom.
                int n = i;
                ButtonObj("Toggle" + names[i], options, () => SettingsManager.sm.ToggleSettings(n));
            }
            var stats = Obj("Stats", options);
            Add<statDisplay>(stats, s =>
            {
                s.killCount = Label("Kills", stats);
                s.destCount = Label("Destroyed", stats);
                s.deathCount = Label("Deaths", stats);
                s.moneyCount = Label("Money", stats);
            });
            ButtonObj("ResetStats", options, () => statTracker.st.StatReset());
            var adsPanel = Obj("RemoveAdsPanel", options);
            var iap = Add<IAPController>(Obj("IAPController", options), c => c.adRemovePanel = adsPanel);
            var store = Add<StoreButton>(adsPanel.gameObject, s => s.productId = "remove_ads");
            // A failed purchase reports false to the IAP controller.
            store.onPurchaseFailed.AddPersistentListener(() => iap.PurchaseResults(false));
            // A click first runs AdRemoveOnClick and then starts the store purchase.
            iap.adRemoveButton = ButtonObj("RemoveAds", adsPanel, () => { iap.AdRemoveOnClick(); store.Purchase(); });
        }

        static GameObject LevelUpPanel()
        {
            var p = Prefab("LevelUpPanel");
            Add<Animator>(p);
            Add<statPanelPopulate>(p, s =>
            {
                s.hp = Label("HPUp", p);
                s.hunger = Label("HungerUp", p);
                s.damage = Label("DamageUp", p);
            });
            return p;
        }

        /// <summary>Bar root, a frame, then the slider: the code removes the slider's grandparent.</summary>
        static GameObject HPBar(string name)
        {
            var p = Prefab(name);
            var frame = Obj("Frame", p);
            Bar("Slider", frame);
            // The Name label sits directly under the root, beside the frame.
            Label("Name", p);
            return p;
        }

        static void BuildDialogue(GameObject canvas)
        {
            var d = Obj("DialogueManager", canvas);
            Add<AudioSource>(d, a => a.clip = new AudioClip("typewriter", 0.05f));
            Add<Animator>(d);
            var box = Obj("DialogueBox", d);
            var plate = Obj("NamePlate", d);
            Add<dialogueManager>(d, m =>
            {
                m.dialogueBox = box;
                m.dText = Label("DialogueText", box);
                m.namePlate = plate;
                m.name = Label("Name", plate);
                m.nameShadow = Label("NameShadow", plate);
            });
            // Both objects are hidden only after the manager has stored them; Echo prints dialogue
            // only while the box is active.
            box.SetActive(false);
            plate.SetActive(false);
        }

        // ------------------------------------------------------------------ stages

        static void BuildLevelManager(GameObject canvas, GameObject player, GameObject inventory)
        {
            var lm = Obj("LevelManager");
            // All prefabs are built before the levelManager setup, so its lambda can reference
            // them.
            var slime = Slime();
            var pot = Prefab("Pot", "destroyMe");
            Add<SpriteRenderer>(pot);
            Box(pot, 0.8f, 0.8f);
            var meadow = Stage("Meadow", 40, 20);
            var forest = Stage("Forest", 30, 30);
            var hub = Stage("Dreamy Meadow", 20, 20);
            var backpack = Backpack();
            var meadowItems = MeadowItems(slime, backpack);
            var forestItems = ForestItems(slime);
            var hubItems = HubItems();
            var boss = Boss();
            Add<monsterManager>(lm);
            Add<levelManager>(lm, l =>
            {
                var light = Prefab("Light");
                light.transform.position = new Vector3(0, 0, -1);
                l.lightObj = light;
                l.blueLightObj = Prefab("BlueLight");
                l.levelTran = Fade("LevelTransition");
                l.titleCard = TitleCard();
                l.canvas = canvas;
                l.inventoryGroup = inventory;
                l.playerMove = player.transform;
                l.StageBounds = Prefab("StageBounds");
                Box(l.StageBounds, 1, 1, true);
                Add<CompositeCollider2D>(l.StageBounds);
                l.backpackDrop = backpack;
                // Levels 0 to 6 alternate by i % 2. Even levels (0, 2, 4, 6) use the meadow with
                // music 0, and odd levels (1, 3, 5) use the forest with music 1. Only level 1 gets
                // the boss.
                var templates = new[] { (meadow, meadowItems, 0), (forest, forestItems, 1) };
                for (int i = 0; i < 7; i++)
                {
                    var (map, items, music) = templates[i % 2];
                    l.levels.Add(new Levels
                    {
                        tilePrefab = map, gameObjectsPrefab = items, destructableObjects = new[] { pot },
                        monsters = new[] { slime }, levelID = i, musicTrack = music, boss = i == 1 ? boss : null
                    });
                }
                // The hub is level 7, with music 3 and an empty monster list.
                l.levels.Add(new Levels { tilePrefab = hub, gameObjectsPrefab = hubItems, destructableObjects = new[] { pot }, monsters = new GameObject[0], levelID = 7, musicTrack = 3 });
            });
        }

        /// <summary>A map: its size in tiles, the spawn, two monster markers, a boss marker, destructable and light markers.</summary>
        static GameObject Stage(string name, int wide, int high)
        {
            var p = Prefab(name);
            // The map's size is given in tiles, for example 40 by 20 for the meadow.
            Add<TiledMap>(p, t => { t.NumTilesWide = wide; t.NumTilesHigh = high; });
            Obj("Spawn", p, "spawn", 2, -2);
            Obj("MonsterMarker1", p, "monsterSpawn", 30, -12);
            Obj("MonsterMarker2", p, "monsterSpawn", 34, -16);
            Obj("BossMarker", p, "bossSpawn", 20, -16);
            // Pot markers are children of destructableLayer and light markers are children of
            // lightSources.
            var layer = Obj("destructableLayer", p);
            Obj("PotMarker1", layer, "destructable", 2, -10);
            Obj("PotMarker2", layer, "destructable", 4, -10);
            var lights = Obj("lightSources", p);
            Obj("LightMarker", lights, "lights", 6, -1);
            Obj("BlueLightMarker", lights, "blueLight", 12, -1);
            return p;
        }

        public static GameObject Slime()
        {
            var p = Prefab("Slime", "enemy");
            Add<SpriteRenderer>(p);
            Add<Animator>(p);
            Add<Rigidbody2D>(p);
            Box(p, 0.9f, 0.9f);
            Add<AudioSource>(p, a => a.clip = new AudioClip("slimeHit", 0.2f));
            // The slime has 12 HP, deals 3 damage and gives 22 XP; its stats live in an Enemy
            // value, not in a health component.
            Add<enemyController>(p, e => e.enemy = new Enemy { maxHp = 12, currentHp = 12, damage = 3, xp = 22, speed = 2, timeBetweenMoves = 2, detectRange = 3, deathFX = Effect("SlimeSplat") });
            Add<enemyMovement>(p);
            return p;
        }

        static GameObject Boss()
        {
            var p = Prefab("Big Slime", "enemy");
            Add<SpriteRenderer>(Obj("BossSprite", p));
            Add<Rigidbody2D>(p);
            Box(p, 2f, 2f);
            // Unlike the slime, the boss uses enemyHealthManager, with 60 HP and 100 XP, and deals
            // 6 damage. Its sprite sits on a child object.
            Add<enemyHealthManager>(p, e => { e.enemyMaxHealth = 60; e.xpToGive = 100; e.flashLength = 0.3f; e.isBoss = true; });
            Add<enemyDamageController>(p, d => d.enemyDamageAmount = 6);
            return p;
        }

        static GameObject TitleCard()
        {
            var p = Prefab("TitleCard");
            Label("StageName", p);
            Add<destroyOverTime>(p, d => { d.timeToDestroy = 3f; d.ignorePause = true; });
            return p;
        }

        static GameObject Backpack()
        {
            var p = Prefab("Backpack");
            Box(p, 1, 1, true);
            var image = Obj("BackpackImage", p);
            Add<SpriteRenderer>(image);
            var dialog = Obj("BackpackDialog", p);
            // The dialogue trigger is 3 by 3, so it reaches further than the 1 by 1 pickup box on
            // the root.
            Box(dialog, 3, 3, true);
            Add<dialogueCall>(dialog, d => { d.names = new[] { "Misha" }; d.dialogue = new[] { "My backpack! Everything is still inside." }; });
            var cta = Obj("InventoryCallToAction", p);
            Add<backpackFound>(p, b => { b.dialogTriggered = dialog; b.backpackImage = image; b.inventoryCallToAction = cta; });
            // The call-to-action is hidden only after backpackFound has stored it.
            cta.SetActive(false);
            return p;
        }

        /// <summary>
        /// Stage 0's level objects, from the spawn at (2.5, -2.5): a coin 3 tiles right, an item 6
        /// right, the slime 12 right; a chest with the portal 4 down, the ghost (meeting it opens the
        /// hub's shop, event 6) 4 down and 4 right, the checkpoint
        /// 4 down and 8 right, the exit 4 down and 16 right; the backpack Misha finds first 2 left and
        /// 2 down.
        /// </summary>
        static GameObject MeadowItems(GameObject slime, GameObject backpack)
        {
            var p = Prefab("MeadowItems", "levelItems");
            Coin(p, 5.5f, -2.5f);
            var pickup = ItemPickup("Bone", 4);
            // ItemPickup builds a fresh prefab, so it is moved under the level items directly
            // instead of being copied with Place.
            pickup.transform.SetParent(p.transform, false);
            pickup.transform.localPosition = new Vector3(8.5f, -2.5f, 0);
            Place(slime, p, 14.5f, -2.5f);
            // This chest gives item 5 with trigger 10 and no coins.
            Chest(p, 2.5f, -6.5f, 5, 10, false);
            var ghost = Obj("Ghost", p, null, 6.5f, -6.5f);
            Add<SpriteRenderer>(ghost);
            Box(ghost, 1.5f, 1.5f, true);
            Add<dialogueCall>(ghost, d =>
            {
                d.isEventTrigger = true;
                d.triggerID = 6;
                d.names = new[] { "Ghost", "Misha" };
                d.dialogue = new[] { "Boo! Don't be scared, little dog.", "Woof!" };
            });
            Box(Obj("Checkpoint", p, "checkpoint", 10.5f, -6.5f), 1, 1, true);
            Box(Obj("Exit", p, "exit", 18.5f, -6.5f), 1, 1, true);
            Place(backpack, p, 0.5f, -4.5f);
            return p;
        }

        static GameObject ForestItems(GameObject slime)
        {
            var p = Prefab("ForestItems", "levelItems");
            Coin(p, 5.5f, -2.5f);
            Coin(p, 6.5f, -2.5f);
            // This chest gives item 0 with trigger 11, and gives coins.
            Chest(p, 2.5f, -6.5f, 0, 11, true);
            Box(Obj("Checkpoint", p, "checkpoint", 10.5f, -6.5f), 1, 1, true);
            Box(Obj("Exit", p, "exit", 18.5f, -6.5f), 1, 1, true);
            return p;
        }

        /// <summary>The hub: a shop ghost (shown once event 6 is set) 4 tiles right of the spawn; the portal leads back.</summary>
        static GameObject HubItems()
        {
            var p = Prefab("HubItems", "levelItems");
            var ghost = Obj("Shopkeeper", p, null, 6.5f, -2.5f);
            Add<SpriteRenderer>(ghost);
            Box(ghost, 1.5f, 1.5f, true);
            Add<dialogueCall>(ghost, d =>
            {
                d.isShop = true;
                // This uses the same trigger ID, 6, as the meadow ghost's event.
                d.triggerID = 6;
                d.names = new[] { "Shopkeeper" };
                d.dialogue = new[] { "Welcome! Have a look." };
                d.shopPopUp = Shop();
            });
            return p;
        }

        public static GameObject Shop()
        {
            var p = Prefab("Shop");
            Label("CoinCount", p);
            var container = Obj("ShopContainer", p);
            var slot = Prefab("ShopSlot");
            Add<Image>(slot);
            var item = ItemPrefab("ShopItem");
            // The close button is added after shopUI exists, because CloseShop is bound on that
            // instance.
            var shop = Add<shopUI>(p, s => { s.shopContainer = container; s.slot = slot; s.defaultItem = item; });
            ButtonObj("CloseShop", p, shop.CloseShop);
            return p;
        }

        static void Coin(GameObject parent, float x, float y) => Place(gameEventManager.geMan.coin, parent, x, y);

        static void Place(GameObject prefab, GameObject parent, float x, float y)
        {
            var copy = UnityEngine.Object.Instantiate(prefab, parent.transform);
            // Instantiate adds "(Clone)" to the copy's name. Resetting the name lets Host find
            // placed copies by their plain names, such as "Slime".
            copy.name = prefab.name;
            copy.transform.localPosition = new Vector3(x, y, 0);
        }

        public static void Chest(GameObject parent, float x, float y, int itemID, int triggerID, bool coins)
        {
            var chest = Obj("Chest", parent, null, x, y);
            Add<SpriteRenderer>(chest);
            Add<Animator>(chest, a => a.entryState = "chestClosed");
            Box(chest, 1, 1, true);
            Add<chestOpening>(chest, c =>
            {
                c.openVFX = Effect("ChestSparkle");
                // The chest's pickup uses the same item ID as the chest itself.
                c.chestItem = ItemPickup("ChestItem", itemID);
                c.itemID = itemID;
                c.triggerID = triggerID;
                c.giveCoins = coins;
            });
        }
    }
}
