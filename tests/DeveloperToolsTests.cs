/*
 * Drives developer-tool scenes through a StartRunner: each test sends a newline-separated script
 * of commands (wait, show, type, call, key) plus the scene to start in, then checks the captured
 * output. Shows splits that output into one snapshot per show command, and Value reads a named
 * entry from a snapshot. Listed extracts the sequence-button labels from a snapshot, and
 * PersistentsMade counts how often a new persistent scene was created, which marks each scene load
 * or reload. The runner is owned by the test instance and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static CwtD.Tests.StartRunner;

namespace CwtD.Tests
{
    /// <summary>The developer tools' scenes, played through the start: UI buttons are pressed with `call`.</summary>
    public class DeveloperToolsTests : IDisposable
    {
        private readonly StartRunner _start = new StartRunner();

        /// <summary>
        /// xUnit calls Dispose after each test, so every test gets a fresh runner.
        /// </summary>
        public void Dispose()
        {
            _start.Dispose();
        }

        private static string[] Listed(string[] show)
        {
            // Substring(28) drops the prefix "text SequenceButton(Clone): ", which is exactly 28
            // characters. For example, "text SequenceButton(Clone): Start (start)" yields "Start
            // (start)", so the prefix and the count must change together.
            return show.Where(l => l.StartsWith("text SequenceButton(Clone): ")).Select(l => l.Substring(28)).ToArray();
        }

        private static int PersistentsMade(string output)
        {
            // Each match counts one creation of a persistent scene, and therefore one load of the
            // main scene.
            return Regex.Matches(output, "No pre-existing persistent scene was found").Count;
        }

        [Fact]
        public void MainSceneOpenedDirectlyShowsCutsceneDeveloperMenu()
        {
            // The counter field gets "abc" first, so the press fails parsing, and then "2", so the
            // same button plays. R and the keep-playing toggle follow, and the two StartGameNormal
            // calls try one game played and then none.
            string output = _start.Run("wait 0.5\nshow\n"
                + "type LostLimbsField abc\ncall SequenceButton(Clone)#7 Pressed\nshow\n"
                + "type LostLimbsField 2\ncall SequenceButton(Clone)#7 Pressed\nwait 3\nshow\nkey M\nshow\nkey M\nshow\n"
                + "key R\nwait 0.5\nshow\ncall CutsceneDeveloperMenu SequencesKeepPlayingPressed\nshow\n"
                + "call SequenceButton(Clone)#4 Pressed\nwait 0.5\nshow\n"
                + "type GamesPlayedField 1\ncall CutsceneDeveloperMenu StartGameNormal\n"
                + "type GamesPlayedField 0\ncall CutsceneDeveloperMenu StartGameNormal\nwait 2\nshow\n", "MainScene");
            List<string[]> shows = Shows(output);

            // Every sequence listed; the keep-playing toggle starts on.
            Assert.Equal("MainScene, Persistent, CutsceneDeveloperMenu", Value(shows[0], "scenes"));
            Assert.Equal(11, Listed(shows[0]).Length);
            Assert.Equal("Start (start)", Listed(shows[0])[0]);
            Assert.Equal("Lost limbs? (cond)", Listed(shows[0])[6]);
            Assert.Equal("Keep playing sequences? : TRUE", Value(shows[0], "text KeepPlayingButton"));

            // A non-numeric counter is refused by int.Parse: nothing played, the menu stays.
            Assert.Contains("Exception: System.FormatException", output);
            Assert.Equal("InGame, in game: None", Value(shows[1], "state"));
            Assert.Equal(11, Listed(shows[1]).Length);

            // Two limbs lost in total: the condition goes on to the scarred line; the menu hides; M toggles it.
            Assert.Equal("You paid in limbs, and still you won. Until next time.", Value(shows[2], "text SubtitleText"));
            Assert.Empty(Listed(shows[2]));
            Assert.Equal(11, Listed(shows[3]).Length);
            Assert.Empty(Listed(shows[4]));

            // R reloads the scene (a new persistent scene, a fresh menu).
            Assert.Equal(2, PersistentsMade(output.Substring(0, output.IndexOf("Keep playing sequences? : FALSE"))));
            Assert.Null(Value(shows[5], "text SubtitleText"));
            Assert.Equal(11, Listed(shows[5]).Length);

            // Keep playing off: one sequence, then the scene reloads with a fresh menu.
            Assert.Equal("Keep playing sequences? : FALSE", Value(shows[6], "text KeepPlayingButton"));
            Assert.Equal("Keep playing sequences? : TRUE", Value(shows[7], "text KeepPlayingButton"));
            // The third creation comes from the reload that follows the single sequence played
            // with keep-playing off.
            Assert.Equal(3, PersistentsMade(output));

            // Start normally: no start point for one game played; the intro for none.
            Assert.Contains("Error: No valid starting sequence was found!", output);
            Assert.Equal("Ah, a guest. Sit down, the cards are already dealt.", Value(shows[8], "text SubtitleText"));
        }

        [Fact]
        public void AITesterEditsCardsAndAsksTheDevil()
        {
            // Toggling the same card twice, or switching one icon three times, exercises repeated
            // presses on one control. Checks only assert the final snapshot texts.
            string output = _start.Run("show\ncall AITester ToggleCardTableness 0\ncall AITester ToggleCardTableness 8\ncall AITester ToggleCardTableness 8\n"
                + "call AITester SwitchCardIcon 2\ncall AITester SwitchCardIcon 7\ncall AITester SwitchCardIcon 7\ncall AITester SwitchCardIcon 7\n"
                + "call AITester AskTheDevilForAnExecutiveOpinion\nshow\n", "AITester");
            // No exception may be logged by any button press in this scene.
            Assert.DoesNotContain("Exception: ", output);
            List<string[]> shows = Shows(output);

            Assert.Equal("OnTable? : FALSE", Value(shows[0], "text AIDevilCard1Tableness"));
            Assert.Equal("Icon : ROCK", Value(shows[0], "text AIPlayerCard2Icon"));
            Assert.Equal("OnTable? : TRUE", Value(shows[1], "text AIDevilCard1Tableness"));
            Assert.Equal("OnTable? : FALSE", Value(shows[1], "text AIPlayerCard3Tableness"));
            Assert.Equal("Icon : PAPER", Value(shows[1], "text AIDevilCard3Icon"));
            Assert.Equal("Icon : ROCK", Value(shows[1], "text AIPlayerCard2Icon"));
        }

        [Fact]
        public void PreAlphaMenuOpensPrototypeAndPreviewAndQuits()
        {
            Assert.Equal("SampleScene", Value(Shows(_start.Run("call PreAlphaMenu GoTo2DProto\nshow\n", "PreAlphaMenu"))[0], "scenes"));
            Assert.Equal("MainScene, Persistent, CutsceneDeveloperMenu",
                Value(Shows(_start.Run("call PreAlphaMenu GoTo3DPreview\nwait 0.5\nshow\n", "PreAlphaMenu"))[0], "scenes"));
            // After Quit the run produces no output at all, not even from the following show.
            Assert.Equal("", _start.Run("call PreAlphaMenu Quit\nshow\n", "PreAlphaMenu"));
        }
    }
}
