// The MainScene: the story's cutscene manager and the card duel at the devil's table, and the
// Prefabs/SpecialCard the GameplayManager deals special cards from.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Playables;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers MainScene (in build order) and the SpecialCard prefab. CWTD_SEED, when set, seeds
        /// UnityEngine.Random so a run's draws and picks repeat.
        /// </summary>
        public static void RegisterMainScene()
        {
            if (int.TryParse(Environment.GetEnvironmentVariable("CWTD_SEED"), out int seed))
            {
                UnityEngine.Random.InitState(seed);
            }
            UnityEngine.SceneManagement.SceneManager.RegisterScene("MainScene", BuildMainScene);
            Engine.RegisterPrefab("Prefabs/SpecialCard", () => BuildCard("SpecialCard", null, Vector3.zero, true, null, null, null).gameObject);
        }

        private static readonly Texture[] CardIcons =
        {
            Make.Asset<Texture>("RockIcon"), Make.Asset<Texture>("PaperIcon"), Make.Asset<Texture>("ScissorsIcon"),
            Make.Asset<Texture>("CheeseIcon"), Make.Asset<Texture>("MultiplyDamageIcon"), Make.Asset<Texture>("TransmutationIcon"),
            Make.Asset<Texture>("RecoverCardIcon"), Make.Asset<Texture>("RemoveOpponentCardIcon"), Make.Asset<Texture>("HealIcon"),
        };

        /// <summary>
        /// A card as the scene's twelve and the prefab have it: icon and glow on one renderer, a box collider,
        /// and a Lexankorttitempupu that its click and hover events call. Only the player's cards are on the
        /// pointer's layer.
        /// </summary>
        private static CardGameobject BuildCard(string name, Transform parent, Vector3 localPosition, bool clickable,
            PlayerHand hand, RecoverInput recover, GameplayManager gameplay)
        {
            GameObject go = Make.Object(name, parent, localPosition);
            if (clickable)
            {
                go.layer = Make.InteractableLayer;
            }
            go.AddComponent<BoxCollider>().size = new Vector3(0.16f, 0.22f, 0.02f);
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            GameObject trail = Make.Object(name + "Trail", go.transform);
            trail.SetActive(false);
            Animator indicator = Make.Object(name + "TransmuteIndicator", go.transform).AddComponent<Animator>();
            indicator.CurrentState = "TransmuteIndicator_NoIndicator";
            LocalizedString Description(string entry) => new LocalizedString("MainScene", entry);
            CardGameobject card = Make.Add<CardGameobject>(go,
                ("_cardIcon", Make.Add<CardIcon>(go, ("_renderer", renderer))),
                ("_cardGlow", Make.Add<CardGlow>(go, ("_renderer", renderer))),
                ("_rockTexture", CardIcons[0]), ("_paperTexture", CardIcons[1]), ("_scissorsTexture", CardIcons[2]),
                ("_cheeseTexture", CardIcons[3]), ("_multiplyDamageTexture", CardIcons[4]), ("_transmutationTexture", CardIcons[5]),
                ("_recoverCardTexture", CardIcons[6]), ("_removeOpponentCardTexture", CardIcons[7]), ("_healTexture", CardIcons[8]),
                ("_cheeseDescription", Description("CheeseDescription")),
                ("_multiplyDamageDescription", Description("MultiplyDamageDescription")),
                ("_transmutationDescription", Description("TransmutationDescription")),
                ("_recoverCardDescription", Description("RecoverCardDescription")),
                ("_removeOpponentCardDescription", Description("RemoveOpponentCardDescription")),
                ("_healDescription", Description("HealDescription")),
                ("_trail", trail),
                ("_healingParticles", Make.Object(name + "HealingParticles", go.transform).AddComponent<ParticleSystem>()),
                ("_transmuteIndicatorAnimator", indicator));
            Lexankorttitempupu pointer = Make.Add<Lexankorttitempupu>(go, ("playerHand", hand), ("recover", recover), ("gp", gameplay));
            Make.On(card, "OnClickEvent", pointer, "ClickCard");
            Make.On(card, "OnHoverEnterEvent", pointer, "HoverCard");
            Make.On(card, "OnHoverExitEvent", pointer, "HoverExit");
            return card;
        }

        /// <summary>
        /// The table seen from the camera's rest pose (the origin, looking along +z): the player's hand below,
        /// the special hand to its right, the discarded piles above, the devil and his hand beyond the table.
        /// </summary>
        public static void BuildMainScene()
        {
            GameObject check = Make.Object("MainSceneCheck");
            PersistentCheck persistentCheck = Make.Add<PersistentCheck>(check, ("_whatTheGameStateShouldBe", GameState.InGame));

            // A pose per CameraMode the duel uses, in the enum's order; Devil and RoundIndicator are not used, and
            // Cutscene has none (the CutsceneManager moves the camera then).
            GameObject hub = Make.Object("TableCameraHub");
            Transform Pose(string name, Vector3 position) => Make.Object(name, hub.transform, position).transform;
            Transform[] poses =
            {
                Pose("OriginalPose", Vector3.zero), Pose("LeftPose", new Vector3(-0.8f, 0f, 0.5f)), Pose("RightPose", new Vector3(0.8f, 0f, 0.5f)),
                Pose("DownPose", new Vector3(0f, -0.4f, 0.5f)), null,
                Pose("FiendLeftPose", new Vector3(-0.8f, 0.4f, 1f)), Pose("FiendRightPose", new Vector3(0.8f, 0.4f, 1f)),
                null, Pose("PlayedCardPose", new Vector3(0f, -0.2f, 1.2f)), null,
                Pose("RecoverCardPose", new Vector3(-0.9f, 0.25f, 1.5f)), Pose("CheeseEatingPose", new Vector3(0f, -0.2f, 0.8f)),
            };
            CameraControl cameraControl = Make.Add<CameraControl>(hub, ("_cameraPositions", poses));

            GameObject gameplayObject = Make.Object("GameplayManager");
            GameplayManager gameplay = Make.Add<GameplayManager>(gameplayObject);

            Animator Character(string name, Vector3 position, string state)
            {
                Animator animator = Make.Object(name, null, position).AddComponent<Animator>();
                animator.CurrentState = state;
                return animator;
            }
            Animator devil = Character("Devil", new Vector3(0f, 0.7f, 4f), "D_Idle");
            Animator playerCardPos = Character("PlayerCardPos", new Vector3(-0.2f, -0.2f, 2.2f), "PCard_Idle");
            Animator devilCardPos = Character("DevilCardPos", new Vector3(0.2f, -0.2f, 2.2f), "DCard_Idle");
            GameObject Spot(string name, Vector3 position) => Make.Object(name, null, position);
            GameObject devilHandPos = Spot("DevilHandPos", new Vector3(0f, 0.75f, 3f));
            GameObject devilCheeseHandPos = Spot("DevilCheeseHandPos", new Vector3(0.6f, 0.9f, 3.2f));
            GameObject playerCheeseHandPos = Spot("PlayerCheeseHandPos", new Vector3(-0.6f, -0.9f, 2f));

            // Special inputs; their fields are set once the cards exist.
            TransmuteInput transmuteInput = Make.Add<TransmuteInput>(Make.Object("TransmuteInput"));
            RecoverInput recoverInput = Make.Add<RecoverInput>(Make.Object("RecoverInput"));
            CheeseInput cheeseInput = Make.Add<CheeseInput>(Make.Object("CheeseInput"));

            // The discarded piles: six floating slots each, found by name by DiscardedCards.
            DiscardedCards Pile(string name, Vector3 position)
            {
                GameObject pile = Make.Object(name, null, position);
                var slots = new Transform[6];
                for (int i = 0; i < 6; i++)
                {
                    slots[i] = Make.Object(name + "Slot" + (i + 1), pile.transform, new Vector3((i % 3 - 1) * 0.22f, -(i / 3) * 0.28f, 0f)).transform;
                }
                return Make.Add<DiscardedCards>(pile, ("_positions", slots), ("_floatSpeed", 0.5f), ("_floatHeight", 0.01f), ("_cam", cameraControl));
            }
            DiscardedCards pcTableCards = Pile("PCTableCards", new Vector3(-0.9f, 0.35f, 2.5f));
            DiscardedCards devilTableCards = Pile("DevilTableCards", new Vector3(0.9f, 0.35f, 2.5f));

            // The hands and their six cards each.
            PlayerHand playerHand = Make.Add<PlayerHand>(Make.Object("PlayerHand", null, new Vector3(0f, -0.75f, 2f)),
                ("spacing", 0.18f), ("spacingLerpSpeed", 5f), ("playedCardPos", playerCardPos.gameObject), ("cheeseHandPos", playerCheeseHandPos),
                ("gp", gameplay), ("cheeseInput", cheeseInput), ("discardedCards", pcTableCards));
            DevilHand devilHand = Make.Add<DevilHand>(Make.Object("DevilHand", null, devilHandPos.transform.position),
                ("spacing", 0.18f), ("spacingLerpSpeed", 5f), ("playedCardPos", devilCardPos.gameObject), ("cheeseHandPos", devilCheeseHandPos),
                ("gp", gameplay), ("cheeseInput", cheeseInput), ("discardedCards", devilTableCards),
                ("movementSpeed", 1f), ("rotationSpeed", 4f), ("devilHandPos", devilHandPos), ("cameraHub", hub));
            var playerCards = new CardGameobject[6];
            var devilCards = new CardGameobject[6];
            for (int i = 0; i < 6; i++)
            {
                playerCards[i] = BuildCard("PlayerCard" + (i + 1), playerHand.transform, Vector3.zero, true, playerHand, recoverInput, gameplay);
                devilCards[i] = BuildCard("DevilCard" + (i + 1), devilHand.transform, Vector3.zero, false, playerHand, recoverInput, gameplay);
            }

            // The special hand rests to the right of the player's hand, rises a little under the pointer and
            // spreads its cards before the Down pose when clicked.
            GameObject spTriggerPos = Spot("SpecialHandRestPos", new Vector3(1.3f, -0.75f, 2f));
            GameObject spTriggerPosNoHover = Spot("SpecialHandRaisedPos", new Vector3(1.3f, -0.68f, 2f));
            GameObject spHandPos = Spot("SpecialHandOpenPos", new Vector3(0f, -0.45f, 1.5f));
            ParticleSystem handSparkle = Make.Object("SpecialHandSparkle").AddComponent<ParticleSystem>();
            ParticlePlayer sparklePlayer = Make.Add<ParticlePlayer>(Make.Object("SpecialHandSparklePlayer"),
                ("_particleSystem", handSparkle), ("_playPosition", spTriggerPos.transform));
            GameObject specialHandObject = Make.Clickable("SpecialHand", null, spTriggerPos.transform.position, new Vector3(0.5f, 0.5f, 0.05f));
            specialHandObject.GetComponent<BoxCollider>().center = new Vector3(0f, 0f, -0.1f);
            SpecialHand specialHand = Make.Add<SpecialHand>(specialHandObject,
                ("spacing", 0f), ("spacingLerpSpeed", 5f), ("playedCardPos", playerCardPos.gameObject), ("cheeseHandPos", playerCheeseHandPos),
                ("gp", gameplay), ("cheeseInput", cheeseInput), ("discardedCards", pcTableCards),
                ("spTriggerPos", spTriggerPos), ("sptriggerPosNoHover", spTriggerPosNoHover), ("particlePlayerPrkl", sparklePlayer),
                ("spHandPos", spHandPos), ("cameraHub", hub), ("gameplayManager", gameplay));
            Make.On(specialHand, "OnClickEvent", specialHand, "SpMenuActivate");
            Make.On(specialHand, "OnHoverEnterEvent", specialHand, "HoverModeOff");
            Make.On(specialHand, "OnHoverEnterEvent", sparklePlayer, "PlayParticle");
            Make.On(specialHand, "OnHoverExitEvent", specialHand, "HoverModeOn");
            GameObject devilSpecialHand = Spot("DevilSpecialHand", new Vector3(1.3f, 0.85f, 3f));

            // The cheese sit 1000 units above their spots on the table until a contest drops them in.
            Transform playerCheese = Make.Object("PlayerCheese", null, new Vector3(-0.25f, 999.7f, 1.8f)).transform;
            Transform devilCheese = Make.Object("DevilCheese", null, new Vector3(0.25f, 999.7f, 1.8f)).transform;
            playerCheese.localScale = devilCheese.localScale = new Vector3(0.2f, 0.1f, 0.2f);
            GameObject cheeseTextObject = Make.Object("CheeseText", null, new Vector3(0f, 0.2f, 1.8f));
            RectTransform cheeseTextRect = cheeseTextObject.AddComponent<RectTransform>();
            cheeseTextRect.localScale = Vector3.zero;
            Make.Set(cheeseInput, "_playerCheeseTransform", playerCheese);
            Make.Set(cheeseInput, "_devilCheeseTransform", devilCheese);
            Make.Set(cheeseInput, "_eatThatCheese", new LocalizedString("MainScene", "EatThatCheese"));
            Make.Set(cheeseInput, "_devilWon", new LocalizedString("MainScene", "DevilWonCheese"));
            Make.Set(cheeseInput, "_playerWon", new LocalizedString("MainScene", "PlayerWonCheese"));
            Make.Set(cheeseInput, "_eatTextText", Make.Text(cheeseTextObject));
            Make.Set(cheeseInput, "_eatText", cheeseTextRect);
            Make.Set(cheeseInput, "_devilAnimator", devil);
            Make.Set(cheeseInput, "_cameraControl", cameraControl);
            Make.Set(cheeseInput, "_devilCheeseParticle", Make.Object("DevilCheeseCrumbs", null, new Vector3(0.25f, -0.2f, 1.8f)).AddComponent<ParticleSystem>());
            Make.Set(cheeseInput, "_gameplayManager", gameplay);

            Make.Set(transmuteInput, "_question", new LocalizedString("MainScene", "TransmuteQuestion"));
            Make.Set(transmuteInput, "_rock", new LocalizedString("MainScene", "Rock"));
            Make.Set(transmuteInput, "_paper", new LocalizedString("MainScene", "Paper"));
            Make.Set(transmuteInput, "_scissors", new LocalizedString("MainScene", "Scissors"));
            Make.Set(transmuteInput, "_playerCards", playerCards);
            Make.Set(recoverInput, "_cameraControl", cameraControl);
            Make.Set(recoverInput, "_playerCards", playerCards);
            Make.Set(recoverInput, "_playerDiscardedCards", pcTableCards);

            PauseMenu pauseMenu = BuildPauseMenu();

            ParticleSystem Particle(string name, Vector3 position) => Make.Object(name, null, position).AddComponent<ParticleSystem>();
            GameObject specialCardPlayingPosition = Spot("SpecialCardPlayingPosition", new Vector3(0f, 0.1f, 1.8f));
            GameObject specialCardEffectPosition = Spot("SpecialCardEffectPosition", new Vector3(0f, 0f, 2.2f));
            GameObject pSpecialCardTrigger = Spot("PlayerSpecialCardTriggerPosition", new Vector3(1.3f, -0.6f, 2f));
            GameObject dSpecialCardTrigger = Spot("DevilSpecialCardTriggerPosition", new Vector3(1.3f, 0.9f, 3f));
            Make.Set(gameplay, "_cameraControl", cameraControl);
            Make.Set(gameplay, "_pauseMenu", pauseMenu);
            Make.Set(gameplay, "_devilAnimator", devil);
            Make.Set(gameplay, "_playerArmLeftAnimator", Character("PlayerArmLeft", new Vector3(-0.5f, -0.9f, 1f), "P_Idle"));
            Make.Set(gameplay, "_playerArmRightAnimator", Character("PlayerArmRight", new Vector3(0.5f, -0.9f, 1f), "P_Idle"));
            Make.Set(gameplay, "_fiend1Animator", Character("Fiend1", new Vector3(-0.9f, 0.5f, 3.5f), "FI_Idle"));
            Make.Set(gameplay, "_fiend2Animator", Character("Fiend2", new Vector3(0.9f, 0.5f, 3.5f), "FI2_Idle"));
            Make.Set(gameplay, "_friend1Animator", Character("Friend1", new Vector3(1.3f, 0f, 1.5f), "Fr_Idle"));
            Make.Set(gameplay, "_friend2Animator", Character("Friend2", new Vector3(-1.3f, 0f, 1.5f), "Fr_Idle"));
            Make.Set(gameplay, "_gnomeAnimator", Character("Gnome", new Vector3(0f, -0.3f, 3.5f), "G_Idle"));
            Make.Set(gameplay, "_playerCardPosAnimator", playerCardPos);
            Make.Set(gameplay, "_devilCardPosAnimator", devilCardPos);
            Make.Set(gameplay, "_playerHelmetAnimator", Character("PlayerHelmet", new Vector3(0f, 0.3f, 0f), "PlayerHelmetRaised"));
            Make.Set(gameplay, "_pcRPSCards", playerCards);
            Make.Set(gameplay, "_devilRPSCards", devilCards);
            Make.Set(gameplay, "_pCDiscardedCards", pcTableCards);
            Make.Set(gameplay, "_devilDiscardedCards", devilTableCards);
            Make.Set(gameplay, "_pcHand", playerHand);
            Make.Set(gameplay, "_devilHand", devilHand);
            Make.Set(gameplay, "_specialCardParticle", Particle("SpecialCardParticle", specialCardPlayingPosition.transform.position));
            foreach (string field in new[] { "_pCardDamageParticle", "_dCardDamageParticle", "_cardAttackParticle", "_cardAnticipation",
                "_specialCardGained", "_sDoubleDamage", "_sTransmute", "_sCheese", "_sRecovery", "_sRemoveOpponentsCard", "_sHealCard", "_arrowParticle" })
            {
                Make.Set(gameplay, field, Particle(field.TrimStart('_').Replace("Particle", "") + "Particle", specialCardEffectPosition.transform.position));
            }
            Make.Set(gameplay, "_specialCardPlayingPosition", specialCardPlayingPosition.transform);
            Make.Set(gameplay, "_pSpecialCardTriggerPosition", pSpecialCardTrigger.transform);
            Make.Set(gameplay, "_specialCardEffectPosition", specialCardEffectPosition.transform);
            Make.Set(gameplay, "_dSpecialCardTriggerPosition", dSpecialCardTrigger.transform);
            Make.Set(gameplay, "_transmutationInput", transmuteInput);
            Make.Set(gameplay, "_recoverCardInput", recoverInput);
            Make.Set(gameplay, "_cheeseInput", cheeseInput);
            Make.Set(gameplay, "_specialHand", specialHandObject);
            Make.Set(gameplay, "_devilSpecialHand", devilSpecialHand);

            Make.Object("GlowManager").AddComponent<GlowManager>();
            GameObject description = Make.Object("SpecialCardDescription", null, new Vector3(0.9f, -0.35f, 1.8f));
            Make.Add<SpecialCardDescription>(description, ("_text", Make.Text(description)), ("_textSpeed", 100f));

            BuildTableProps(devil.transform);
            // The prototype's special card button, left in the scene with no card assigned.
            Make.Add<PlaceholderSpecialCardButton>(Make.Object("PlaceholderSpecialCardButton"), ("GameplayManager", gameplay));

            // The cutscene manager, its director and the camera transform its timelines move.
            GameObject cutsceneCamera = Make.Object("CutsceneCamera");
            Make.Add<CutsceneCameraController>(cutsceneCamera);
            GameObject cutsceneObject = Make.Object("CutsceneManager");
            CutsceneManager cutsceneManager = Make.Add<CutsceneManager>(cutsceneObject,
                ("_director", cutsceneObject.AddComponent<PlayableDirector>()), ("_gameplayManager", gameplay),
                ("_cameraTransform", cutsceneCamera.transform), ("_cutsceneCameraControl", Make.Add<CutsceneCameraControl>(cutsceneCamera)));
            Make.On(persistentCheck, "_executeIfOpenedInThisScene", cutsceneManager, "InEditor");
        }

        /// <summary>
        /// The pause menu parks far above the table; Pause slides it in half a unit before the camera, turned
        /// -90 degrees about y, so its buttons are laid out along local y and z (+z is the viewer's left).
        /// </summary>
        private static PauseMenu BuildPauseMenu()
        {
            var texts = new List<TextMeshPro>();
            var strings = new List<LocalizedString>();
            GameObject menuObject = Make.Object("PauseMenu", null, new Vector3(0f, 100f, 0f));
            PauseMenu pauseMenu = Make.Add<PauseMenu>(menuObject);
            GameObject main = Make.Object("PauseMain", menuObject.transform);
            GameObject settings = Make.Object("PauseSettings", menuObject.transform);

            TextMeshPro Label(GameObject go, string entry)
            {
                TextMeshPro text = Make.Text(go);
                texts.Add(text);
                strings.Add(new LocalizedString("MainScene", entry));
                return text;
            }
            GenericButton Button(string name, Transform parent, float y, string entry)
            {
                GameObject button = Make.Clickable(name, parent, new Vector3(0f, y, 0f), new Vector3(0.01f, 0.05f, 0.2f));
                Label(button, entry);
                return Make.Add<GenericButton>(button);
            }
            Label(Make.Object("PauseTitle", main.transform, new Vector3(0f, 0.15f, 0f)), "PauseTitle");
            Make.On(Button("PauseResumeButton", main.transform, 0.07f, "PauseResume"), "_onClickReleased", pauseMenu, "Pause");
            GenericButton settingsButton = Button("PauseSettingsButton", main.transform, 0f, "PauseSettings");
            Make.On(settingsButton, "_onClickReleased", pauseMenu, "GoToSettings", true);
            Make.On(settingsButton, "_onClickReleased", main, "SetActive", false);
            Make.On(settingsButton, "_onClickReleased", settings, "SetActive", true);
            Make.On(Button("PauseExitButton", main.transform, -0.07f, "PauseExit"), "_onClickReleased", pauseMenu, "ExitGame");

            // Settings: back, and the volume sliders (off until opened, so their listener wakes with the AudioManager up).
            Make.On(Button("PauseBackButton", settings.transform, 0.15f, "PauseBack"), "_onClickReleased", pauseMenu, "Pause");
            Slider VolumeSlider(string name, float y, string entry)
            {
                Label(Make.Object(name + "Label", settings.transform, new Vector3(0f, y + 0.03f, 0f)), entry);
                GameObject slider = Make.Clickable(name + "Slider", settings.transform, new Vector3(0f, y, 0f), new Vector3(0.01f, 0.03f, 0.25f));
                slider.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                Transform ball = Make.Object(name + "Ball", slider.transform).transform;
                Transform leftEnd = Make.Object(name + "LeftEnd", slider.transform, new Vector3(-0.1f, 0f, 0f)).transform;
                GameObject fill = Make.Object(name + "Fill", slider.transform);
                Make.Add<SliderFill>(fill, ("_left", leftEnd), ("_right", ball), ("_fillPart", Make.Object(name + "FillBar", fill.transform).transform));
                slider.GetComponent<BoxCollider>().size = new Vector3(0.25f, 0.03f, 0.01f);
                return Make.Add<Slider>(slider, ("_sliderBall", ball), ("_blankSpace", 0.1f));
            }
            Make.Add<AudioPreferencesListener>(settings,
                ("masterVolume", VolumeSlider("PauseMasterVolume", 0.06f, "PauseMasterVolume")),
                ("musicVolume", VolumeSlider("PauseMusicVolume", -0.03f, "PauseMusicVolume")),
                ("sfxVolume", VolumeSlider("PauseSfxVolume", -0.12f, "PauseSfxVolume")));
            settings.SetActive(false);

            Make.On(pauseMenu, "_returnFromSettings", pauseMenu, "GoToSettings", false);
            Make.On(pauseMenu, "_returnFromSettings", settings, "SetActive", false);
            Make.On(pauseMenu, "_returnFromSettings", main, "SetActive", true);
            Make.Set(pauseMenu, "_texts", texts);
            Make.Set(pauseMenu, "_localizedStrings", strings);
            return pauseMenu;
        }

        /// <summary>
        /// What stands around the table: the gramophone, candles, a floating skull, the arms that the method
        /// caller's events cut off (with their sound), and the devil's body, which takes the pointer and does
        /// nothing.
        /// </summary>
        private static void BuildTableProps(Transform devil)
        {
            GameObject gramophone = Make.Clickable("Gramophone", null, new Vector3(-1.4f, -0.7f, 2f), new Vector3(0.3f, 0.3f, 0.3f));
            MusicPlayer musicPlayer = Make.Add<MusicPlayer>(gramophone, ("_music", EGameMusic._GAME_IN_SESSION));
            Glow glow = Make.Add<Glow>(gramophone, ("_glowRenderer", gramophone.AddComponent<MeshRenderer>()));
            Make.Add<Gramophone>(gramophone, ("_musicPlayer", musicPlayer), ("_glow", glow));

            var flicker = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, -0.4f), new Keyframe(0.5f, 0.2f), new Keyframe(1f, 0f));
            for (int i = 0; i < 2; i++)
            {
                GameObject candle = Make.Object("Candle" + (i + 1), null, new Vector3(i == 0 ? -1.6f : 1.6f, 0.2f, 3f));
                Make.Add<Candle>(candle, ("_light", candle.AddComponent<Light>()), ("_flickerCurve", flicker));
            }
            Make.Add<SpecialFloat>(Make.Object("FloatingSkull", null, new Vector3(0f, 1.2f, 3.5f)), ("floatSpeed", 0.5f), ("floatHeight", 0.05f));

            // Each of the method caller's events cuts an arm off (as the animations' events would call it), with a sound.
            var cuts = new List<UnityEvent>();
            foreach ((string name, Vector3 position) in new[] { ("Friend1", new Vector3(1.1f, 0f, 1.5f)), ("Fiend1", new Vector3(-0.7f, 0.5f, 3.5f)) })
            {
                GameObject cutter = Make.Object(name + "ArmCutter", null, position);
                Rigidbody arm = Make.Object(name + "Arm", cutter.transform, new Vector3(0.15f, -0.1f, 0f)).AddComponent<Rigidbody>();
                arm.isKinematic = true;
                LimbCutter limbCutter = Make.Add<LimbCutter>(cutter, ("_limbRigidbody", arm), ("_limbSize", new Vector3(0.05f, 0.25f, 0.05f)),
                    ("_flightDirection", new Vector3(1f, 2f, 0f)), ("_flightTorque", new Vector3(0f, 0f, 5f)));
                SoundPlayer limbSound = Make.Add<SoundPlayer>(Make.Object(name + "LimbSound", cutter.transform), ("_soundEffect", EGameSFX._LIMB),
                    ("_randomPitch", true), ("_pitchMin", 0.9f), ("_pitchMax", 1.1f), ("_playOnEnable", false));
                var cut = new UnityEvent();
                cut.AddPersistentListener(limbCutter, "CutLimb");
                cut.AddPersistentListener(limbSound, "PlaySound");
                cuts.Add(cut);
            }
            Make.Add<MethodCaller>(Make.Object("MethodCaller"), ("_methods", cuts));

            GameObject devilBody = Make.Clickable("DevilBody", null, devil.position, new Vector3(0.5f, 0.6f, 0.1f));
            Make.Add<DummyInteractable>(devilBody, ("_fakeParent", devil));
        }
    }
}
