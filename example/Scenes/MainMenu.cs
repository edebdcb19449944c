// The MainMenu scene: the menu ahead of the camera, settings to its left, credits to its right.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        public static void BuildMainMenu()
        {
            var texts = new List<TextMeshPro>();
            var strings = new List<LocalizedString>();

            GameObject menuObject = Make.Object("MainMenu");
            Make.Add<PersistentCheck>(menuObject, ("_whatTheGameStateShouldBe", GameState.MainMenu));

            // One pose per CameraMode the menu uses: Original, Left (settings), Right (credits).
            GameObject hub = Make.Object("CameraHub");
            Transform original = Make.Object("OriginalPose", hub.transform).transform;
            Transform settingsPose = Make.Object("SettingsPose", hub.transform, new Vector3(-1f, 0f, 0f), new Vector3(0f, -90f, 0f)).transform;
            Transform creditsPose = Make.Object("CreditsPose", hub.transform, new Vector3(1f, 0f, 0f), new Vector3(0f, 90f, 0f)).transform;
            Make.Add<CameraControl>(hub, ("_cameraPositions", new[] { original, settingsPose, creditsPose }));

            MainMenu menu = Make.Add<MainMenu>(menuObject, ("_cameraHub", hub), ("_defaultMenuPos", original.gameObject));

            MainMenuButton Button(string name, Transform parent, float y, string entry, string action)
            {
                GameObject button = Make.Clickable(name, parent, new Vector3(0f, y, 3f), new Vector3(1.6f, 0.4f, 0.1f));
                texts.Add(Make.Text(button));
                strings.Add(new LocalizedString("UI", entry));
                MainMenuButton menuButton = Make.Add<MainMenuButton>(button, ("_submenuInWhichTheButtonIsActive", MainMenuSubmenu.Main));
                Make.On(menuButton, "_onClickReleased", menu, action);
                return menuButton;
            }

            // The settings panel, facing the Left pose; off until the settings are opened, so its
            // AudioPreferencesListener wakes after the AudioManager has restored the volumes.
            GameObject settings = Make.Object("Settings", null, settingsPose.localPosition, new Vector3(0f, -90f, 0f));
            Slider VolumeSlider(string name, float y, string entry)
            {
                texts.Add(Make.Text(Make.Object(name + "Label", settings.transform, new Vector3(-0.9f, y, 3f))));
                strings.Add(new LocalizedString("UI", entry));
                GameObject slider = Make.Clickable(name + "Slider", settings.transform, new Vector3(0.4f, y, 3f), new Vector3(0.8f, 0.2f, 0.05f));
                Transform ball = Make.Object(name + "Ball", slider.transform).transform;
                Transform leftEnd = Make.Object(name + "LeftEnd", slider.transform, new Vector3(-0.3f, 0f, 0f)).transform;
                GameObject fill = Make.Object(name + "Fill", slider.transform);
                Make.Add<SliderFill>(fill, ("_left", leftEnd), ("_right", ball), ("_fillPart", Make.Object(name + "FillBar", fill.transform).transform));
                return Make.Add<Slider>(slider, ("_sliderBall", ball), ("_blankSpace", 0.3f));
            }
            Make.Add<AudioPreferencesListener>(settings,
                ("masterVolume", VolumeSlider("MasterVolume", 0.6f, "MasterVolume")),
                ("musicVolume", VolumeSlider("MusicVolume", 0.1f, "MusicVolume")),
                ("sfxVolume", VolumeSlider("SfxVolume", -0.4f, "SfxVolume")));
            MainMenuButton settingsBack = Button("SettingsBackButton", settings.transform, -1f, "Back", "BackButton");
            Make.On(settingsBack, "_onClickReleased", settings, "SetActive", false);
            settings.SetActive(false);

            GameObject credits = Make.Object("Credits", null, creditsPose.localPosition, new Vector3(0f, 90f, 0f));
            texts.Add(Make.Text(Make.Object("CreditsText", credits.transform, new Vector3(0f, 0.5f, 3f))));
            strings.Add(new LocalizedString("UI", "CreditsText"));
            Button("CreditsBackButton", credits.transform, -1f, "Back", "BackButton");

            Button("StartButton", menuObject.transform, 1f, "StartGame", "StartGame");
            MainMenuButton settingsButton = Button("SettingsButton", menuObject.transform, 0.5f, "Settings", "Settings");
            Make.On(settingsButton, "_onClickReleased", settings, "SetActive", true);
            Button("CreditsButton", menuObject.transform, 0f, "Credits", "Credits");
            Button("LanguageButton", menuObject.transform, -0.5f, "Language", "LanguageChange");
            Button("ExitButton", menuObject.transform, -1f, "Exit", "ExitGame");

            Make.Set(menu, "_textToTranslate", texts);
            Make.Set(menu, "_local", strings);
        }
    }
}
