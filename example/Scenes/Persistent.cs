// The Persistent scene (build index 0): the GameManager and the services it holds for the whole run.
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Localization;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the GameManager hierarchy and hands each service to it. The camera rig is built
        /// first, then the raycaster, the UI pieces parented to the camera, camera effects and the
        /// audio manager, because the GameManager's fields can only be filled once each of these
        /// exists.
        /// </summary>
        public static void BuildPersistent()
        {
            GameObject managerObject = Make.Object("GameManager");

            // The main camera sits under a rig, as GameManager.ChangeScene resets its local pose; the real
            // camera, the one rays are cast through, rides on it.
            GameObject rig = Make.Object("CameraRig", managerObject.transform);
            GameObject mainCameraObject = Make.Object("MainCamera", rig.transform);
            // The tag makes this camera the one Unity's Camera.main returns. The RealCamera below
            // is a child, so it follows every pose this camera takes.
            mainCameraObject.tag = "MainCamera";
            Camera mainCamera = mainCameraObject.AddComponent<Camera>();
            Camera realCamera = Make.Object("RealCamera", mainCameraObject.transform).AddComponent<Camera>();
            Transform view = mainCameraObject.transform;

            // The mask has only the interactable layer's bit set, so rays ignore every other
            // layer. For layer 8 the mask would be 1 << 8 = 256.
            Raycaster raycaster = Make.Add<Raycaster>(Make.Object("Raycaster", managerObject.transform),
                ("_realCamera", realCamera), ("_mainCamera", mainCamera), ("_interactableMask", (LayerMask)(1 << Make.InteractableLayer)));

            // Subtitles, prompt, language screen and death menu hang in front of the camera wherever it goes.
            GameObject subtitlesObject = Make.Object("Subtitles", view, new Vector3(0f, -0.6f, 1.5f));
            TextMeshPro subtitleText = Make.Text(Make.Object("SubtitleText", subtitlesObject.transform));
            Animator indicator = Make.Object("SubtitleIndicator", subtitlesObject.transform, new Vector3(0.9f, 0f, 0f)).AddComponent<Animator>();
            // The indicator starts in its empty state before Subtitles receives it, so no
            // indicator shows until a subtitle sets one.
            indicator.CurrentState = "NoIndicator";
            Subtitles subtitles = Make.Add<Subtitles>(subtitlesObject, ("_text", subtitleText), ("_subtitleIndicatorAnimator", indicator));

            DialoguePrompt prompt = BuildDialoguePrompt(view);
            LanguageScreen languageScreen = BuildLanguageScreen(view);
            DeathMenu deathMenu = BuildDeathMenu(view);

            // Contrast and saturation are set to 1 on the transition material before CameraEffects
            // receives it, so scenes start with neither value altered.
            Material sceneTransition = Make.Asset<Material>("SceneTransitionMaterial");
            sceneTransition.SetFloat("_Contrast", 1f);
            sceneTransition.SetFloat("_Saturation", 1f);
            CameraEffects cameraEffects = Make.Add<CameraEffects>(Make.Object("CameraEffects", managerObject.transform),
                ("_renderTextureMaterial", sceneTransition), ("_grabPassMaterial", Make.Asset<Material>("GrabPassMaterial")));

            AudioManager audioManager = BuildAudioManager();

            // Added last, so the services it calls in its Awake have had theirs.
            Make.Add<GameManager>(managerObject, ("_raycaster", raycaster), ("_subtitles", subtitles), ("_dialoguePrompt", prompt),
                ("_cameraEffects", cameraEffects), ("_audioManager", audioManager), ("_languageScreen", languageScreen), ("_deathMenu", deathMenu));
        }

        /// <summary>Eight button groups, group N with N options (over 4 in two columns); hidden (scale 0, groups off) until a prompt.</summary>
        private static DialoguePrompt BuildDialoguePrompt(Transform view)
        {
            GameObject promptObject = Make.Object("DialoguePrompt", view, new Vector3(0f, 0f, 1.5f));
            // A zero scale hides the prompt while its object stays active. The groups below are
            // also inactive.
            promptObject.transform.localScale = Vector3.zero;
            TextMeshPro question = Make.Text(Make.Object("PromptQuestion", promptObject.transform, new Vector3(0f, 0.45f, 0f)));
            DialoguePrompt prompt = Make.Add<DialoguePrompt>(promptObject, ("_questionText", question));
            // Group N gets exactly N buttons, one group for each option count from 1 to 8.
            for (int count = 1; count <= 8; count++)
            {
                GameObject group = Make.Object("PromptGroup" + count, promptObject.transform);
                group.SetActive(false);
                var buttons = new List<DialoguePromptButton>();
                int columns = count > 4 ? 2 : 1;
                // This is the ceiling of count / columns. For 7 options there are 2 columns and (7
                // + 1) / 2 = 4 rows; for 3 options there is 1 column and 3 rows.
                int rows = (count + columns - 1) / columns;
                for (int i = 0; i < count; i++)
                {
                    // The column is i / rows and the row is i % rows, so buttons fill down the
                    // first column before the second. With 7 options, button i = 5 lands in column
                    // 1 (x = 0.35) and row 1 (y = 0.1). In a single column, x stays 0 and y steps
                    // down 0.25, 0.1, −0.05 and so on.
                    Vector3 position = new Vector3(columns == 1 ? 0f : -0.35f + 0.7f * (i / rows), 0.25f - 0.15f * (i % rows), 0f);
                    GameObject button = Make.Clickable($"Prompt{count}Option{i + 1}", group.transform, position, new Vector3(0.6f, 0.1f, 0.02f));
                    // The _id is the zero-based option index, which is what the prompt gets back
                    // when this button is chosen.
                    buttons.Add(Make.Add<DialoguePromptButton>(button, ("_id", i), ("_dialoguePrompt", prompt),
                        ("_buttonBackgroundRenderer", button.AddComponent<MeshRenderer>()), ("Collider", button.GetComponent<BoxCollider>()), ("Text", Make.Text(button))));
                }
                // Fields are set by name, so DialoguePrompt must declare _buttonGroup1 to
                // _buttonGroup8 and _buttons1 to _buttons8.
                Make.Set(prompt, "_buttonGroup" + count, group);
                Make.Set(prompt, "_buttons" + count, buttons);
            }
            return prompt;
        }

        /// <summary>One button per locale, in AvailableLocales order, each labelled in its own language; shown by the GameManager.</summary>
        private static LanguageScreen BuildLanguageScreen(Transform view)
        {
            GameObject screen = Make.Object("LanguageScreen", view, new Vector3(0f, 0f, 1.5f));
            screen.SetActive(false);
            LanguageScreen languageScreen = Make.Add<LanguageScreen>(screen);
            // Locales and labels are parallel arrays. Index i is both the button's _id and its
            // place in AvailableLocales, so adding a language means adding it to both arrays in
            // that order.
            string[] locales = { "English", "Finnish" };
            string[] labels = { "English", "Suomi" };
            for (int i = 0; i < locales.Length; i++)
            {
                // The x position, −0.4 + 0.8·i, puts the two buttons at −0.4 and 0.4.
                GameObject button = Make.Clickable(locales[i] + "Button", screen.transform, new Vector3(-0.4f + 0.8f * i, 0f, 0f), new Vector3(0.6f, 0.25f, 0.02f));
                Make.Text(button, labels[i]);
                Make.Add<LanguageScreenButton>(button, ("_glowRenderer", button.AddComponent<MeshRenderer>()), ("_languageScreen", languageScreen), ("_id", i));
            }
            return languageScreen;
        }

        private static DeathMenu BuildDeathMenu(Transform view)
        {
            GameObject menuObject = Make.Object("DeathMenu", view, new Vector3(0f, 0f, 1.5f));
            menuObject.SetActive(false);
            DeathMenu deathMenu = Make.Add<DeathMenu>(menuObject);
            TextMeshPro title = Make.Text(Make.Object("DeathTitle", menuObject.transform, new Vector3(0f, 0.2f, 0f)));
            GameObject returnButton = Make.Clickable("ReturnButton", menuObject.transform, new Vector3(0f, -0.2f, 0f), new Vector3(0.8f, 0.15f, 0.02f));
            TextMeshPro returnText = Make.Text(returnButton);
            // Releasing the click on this button calls DeathMenu.ReturnToMainMenu.
            Make.On(Make.Add<GenericButton>(returnButton), "_onClickReleased", deathMenu, "ReturnToMainMenu");
            // Strings and texts pair by index: "DeathTitle" from the "UI" table fills the title,
            // and "ReturnToMenu" fills the button text.
            Make.Add<GenericLocalisation>(menuObject,
                ("_strings", new[] { new LocalizedString("UI", "DeathTitle"), new LocalizedString("UI", "ReturnToMenu") }),
                ("_texts", new[] { title, returnText }));
            return deathMenu;
        }

        /// <summary>A root of its own (it keeps itself with DontDestroyOnLoad); a blank clip for every clip field.</summary>
        private static AudioManager BuildAudioManager()
        {
            AudioMixer mixer = Make.Asset<AudioMixer>("MainMixer");
            // The master, music and sfx mixer volumes all start at 0.
            mixer.SetFloat("masterVolume", 0f);
            mixer.SetFloat("musicVolume", 0f);
            mixer.SetFloat("sfxVolume", 0f);
            // Both groups are created bound to the same mixer that is passed in as _Master.
            AudioManager audioManager = Make.Add<AudioManager>(Make.Object("AudioManager"), ("_Master", mixer),
                ("_SFX", new AudioMixerGroup { name = "SFX", audioMixer = mixer }), ("_Music", new AudioMixerGroup { name = "Music", audioMixer = mixer }));
            // Every non-public instance AudioClip field gets a clip asset named after the field
            // with its leading underscores trimmed. For example, _footstep loads "footstep" and
            // __hit loads "hit". Fields of any other type are left as they are.
            foreach (FieldInfo field in typeof(AudioManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(AudioClip))
                {
                    field.SetValue(audioManager, Make.Asset<AudioClip>(field.Name.TrimStart('_')));
                }
            }
            return audioManager;
        }
    }
}
