/*
 * Drives the built example through StartRunner, one process per Run, and asserts on the text each
 * show prints: scene lists, state, button texts, camera positions, sliders and mixer levels. Runs
 * within one test share a HOME, so stored PlayerPrefs such as language and volume carry from one
 * run into the next, which lets later runs begin at the splash instead of the language screen.
 * Shows splits the output into one line array per show, in order, and Value, Point and Number read
 * keyed lines out of them.
 */
using System;
using System.Collections.Generic;
using Xunit;
using static CwtD.Tests.StartRunner;

namespace CwtD.Tests
{
    /// <summary>The jobs of the start, menus and settings, played through the start as a player would.</summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own HOME and starts
        /// with no stored preferences.
        /// </summary>
        private readonly StartRunner _start = new StartRunner();

        // From a first start (no language stored) to the main menu in English.
        private const string ToMainMenu = "wait 1.5\nclick EnglishButton\nwait 0.5\nkey Space\nwait 2\n";

        public void Dispose()
        {
            _start.Dispose();
        }

        /// <summary>
        /// Run already throws on a nonzero exit or any stderr text; this also catches exception or
        /// error text printed to stdout.
        /// </summary>
        private static void NoErrors(string output)
        {
            Assert.DoesNotContain("Exception: ", output);
            Assert.DoesNotContain("Error: ", output);
        }

        [Fact]
        public void FirstStartPicksLanguageThenSplashThenMenuInIt()
        {
            string output = _start.Run("wait 1.5\nshow\nclick FinnishButton\nwait 0.1\nshow\nwait 5\nshow\n");
            NoErrors(output);
            List<string[]> shows = Shows(output);

            Assert.Equal("LanguageScreen, in game: None", Value(shows[0], "state"));
            // Point throws when the clickable line is absent, so these calls alone assert that
            // both buttons are shown.
            Point(shows[0], "EnglishButton");
            Point(shows[0], "FinnishButton");

            // Clicking Finnish stores Language as 1 before the splash appears.
            Assert.Contains("\"Language\":1", _start.PlayerPrefs);
            Assert.Equal("Persistent, SplashScreen", Value(shows[1], "scenes"));
            Assert.Equal("Kuulokkeita suositellaan", Value(shows[1], "text SplashText"));
            Assert.Null(Value(shows[1], "clickable FinnishButton"));

            Assert.Equal("Persistent, MainMenu", Value(shows[2], "scenes"));
            Assert.Equal("Aloita peli", Value(shows[2], "text StartButton"));
            Assert.Equal("Asetukset", Value(shows[2], "text SettingsButton"));
        }

        [Fact]
        public void LaterStartGoesFromSplashToMenuAfterDelayOrAtKey()
        {
            // This run only stores the language, so the runs below start at the splash.
            _start.Run("wait 1.5\nclick FinnishButton\n");

            // A key in the first 0.2 s is ignored; a later one goes on at once.
            List<string[]> shows = Shows(_start.Run("show\nwait 0.1\nkey Space\nshow\nwait 0.2\nkey Space\nshow\nwait 2\nshow\n"));
            Assert.Equal("Persistent, SplashScreen", Value(shows[0], "scenes"));
            Assert.Equal("Kuulokkeita suositellaan", Value(shows[0], "text SplashText"));
            // The key at 0.1 s is ignored and the splash stays; the next key comes at 0.1 + 0.2 =
            // 0.3 s and moves to the menu at once.
            Assert.Equal("SplashScreen, in game: None", Value(shows[1], "state"));
            Assert.Equal("MainMenu, in game: None", Value(shows[2], "state"));
            Assert.Equal("Persistent, MainMenu", Value(shows[3], "scenes"));
            Assert.Equal("Aloita peli", Value(shows[3], "text StartButton"));

            // Without a key the splash stays its 3 s.
            shows = Shows(_start.Run("wait 2.9\nshow\nwait 0.2\nshow\n"));
            // At 2.9 s the splash is still up; at 3.1 s its 3 s have passed and the menu is shown.
            Assert.Equal("SplashScreen, in game: None", Value(shows[0], "state"));
            Assert.Equal("MainMenu, in game: None", Value(shows[1], "state"));
        }

        [Fact]
        public void MainMenuMovesCameraChangesLanguageAndExits()
        {
            // Each click is followed by a 2 s wait so the camera finishes moving before the show.
            string output = _start.Run(ToMainMenu + "show\n"
                + "click CreditsButton\nwait 2\nshow\nclick CreditsBackButton\nwait 2\nshow\n"
                + "click SettingsButton\nwait 2\nshow\nclick SettingsBackButton\nwait 2\nshow\n"
                + "click LanguageButton\nwait 2\nshow\nclick EnglishButton\nwait 0.5\nkey Space\nwait 2\n"
                + "click ExitButton\nshow\n");
            NoErrors(output);
            List<string[]> shows = Shows(output);

            Assert.Equal("Original", Value(shows[0], "camera CameraHub"));
            Assert.Equal("Right", Value(shows[1], "camera CameraHub"));
            Point(shows[1], "CreditsBackButton");
            // A menu page the camera has turned away from reports its buttons as off screen rather
            // than omitting them.
            Assert.Equal("off screen", Value(shows[1], "clickable StartButton"));
            Assert.Equal("Original", Value(shows[2], "camera CameraHub"));
            Assert.Equal("Left", Value(shows[3], "camera CameraHub"));
            Point(shows[3], "MasterVolumeSlider");
            Assert.Equal("Original", Value(shows[4], "camera CameraHub"));
            Point(shows[4], "StartButton");

            // The language button unloads the menu and returns to the language screen; picking
            // English then goes through the splash back to the menu before Exit.
            Assert.Equal("Persistent", Value(shows[5], "scenes"));
            Assert.Equal("LanguageScreen, in game: None", Value(shows[5], "state"));
            Point(shows[5], "EnglishButton");

            // Exit ends the run: the show after it never comes.
            Assert.Equal(6, shows.Count);
        }

        [Fact]
        public void VolumeSliderSetsMixerAndIsRestoredNextStart()
        {
            const string toSettings = "wait 0.5\nkey Space\nwait 2\nclick SettingsButton\nwait 2\n";
            _start.Run(ToMainMenu);
            string[] before = Shows(_start.Run(toSettings + "show\n"))[0];
            // The default 0.5 maps to 20·log10(0.5) ≈ −6.02 dB.
            Assert.Equal("0.500", Value(before, "slider MusicVolumeSlider"));
            Assert.Equal("-6.02 dB", Value(before, "mixer musicVolume"));

            (int x, int y) = Point(before, "MusicVolumeSlider");
            // Drags the slider: press on it, move 45 pixels right of its point, release.
            string output = _start.Run(toSettings + $"hover MusicVolumeSlider\ndown\nmouse {x + 45} {y}\nup\nshow\n");
            NoErrors(output);
            string[] after = Shows(output)[0];
            float value = Number(after, "slider MusicVolumeSlider");
            // A range, since how far 45 pixels moves the value depends on the slider's screen
            // width.
            Assert.InRange(value, 0.6f, 0.9f);
            // The mixer follows 20·log10(value); for example, 0.75 gives about −2.50 dB.
            Assert.Equal(20f * MathF.Log10(value), Number(after, "mixer musicVolume"), 0.02f);
            Assert.Equal("0.500", Value(after, "slider MasterVolumeSlider"));
            float stored = System.Text.Json.JsonDocument.Parse(_start.PlayerPrefs).RootElement.GetProperty("MusicVolume").GetSingle();
            Assert.Equal(value, stored, 0.001f);

            // next[0] comes at the splash, so the mixer level is already restored at start; the
            // slider is read only after Settings opens, in next[1].
            List<string[]> next = Shows(_start.Run("show\n" + toSettings + "show\n"));
            Assert.Equal(Value(after, "mixer musicVolume"), Value(next[0], "mixer musicVolume"));
            Assert.Equal(Value(after, "slider MusicVolumeSlider"), Value(next[1], "slider MusicVolumeSlider"));
        }

        [Fact]
        public void MainMenuOpenedDirectlyMakesPersistentAroundIt()
        {
            // Passing a scene name starts the example directly in MainMenu, without a language
            // screen or splash.
            string output = _start.Run("show\nclick CreditsButton\nwait 2\nshow\n", "MainMenu");
            NoErrors(output);
            List<string[]> shows = Shows(output);

            Assert.Contains("No pre-existing persistent scene was found, creating one...", output);
            // Persistent is listed after MainMenu because it is created once MainMenu is already
            // loaded.
            Assert.Equal("MainMenu, Persistent", Value(shows[0], "scenes"));
            Assert.Equal("MainMenu, in game: None", Value(shows[0], "state"));
            Assert.Equal("Start game", Value(shows[0], "text StartButton"));
            Assert.Equal("Right", Value(shows[1], "camera CameraHub"));
        }
    }
}
