using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using static CwtD.Tests.StartRunner;

namespace CwtD.Tests
{
    /// <summary>
    /// The jobs of MainScene: the story and the duel at the devil's table, played through the start as a
    /// player would. Runs that depend on the devil's picks and the special card draws seed
    /// UnityEngine.Random through CWTD_SEED, so each run repeats exactly.
    /// </summary>
    public class MainSceneTests : IDisposable
    {
        private readonly StartRunner _start = new StartRunner();

        // First start: English, the splash skipped, start game; the two intro lines clicked through.
        private const string ToStory = "wait 1.5\nclick EnglishButton\nwait 0.5\nkey Space\nwait 2\nclick StartButton\nwait 5\n";
        private const string ToPrompt = ToStory + "click DevilBody\nwait 2.5\nclick DevilBody\nwait 1\n";
        // "Play": the flag is set and the duel starts; its first special cards are dealt.
        private const string ToDuel = ToPrompt + "click Prompt2Option1\nwait 4\n";
        // A click on the player's hand, just right of its centre, where a card lies however many are left.
        private const string ClickHand = "mouse 981 189\ndown\nup\n";
        // With the special hand open (Down pose), the same spot in its spread cards.
        private const string PointAtSpecialHand = "mouse 1002 493\n";

        // The limbs lost, in order, by each fiend and friend.
        private static readonly Dictionary<string, string[]> LimbStages = new Dictionary<string, string[]>
        {
            ["animator Fiend1"] = new[] { "FI_Idle", "FI_LeftArmGone", "FI_BothArmsGone", "FI_Death" },
            ["animator Fiend2"] = new[] { "FI2_Idle", "FI2_LeftArmGone", "FI2_BothArmsGone", "FI2_Death" },
            ["animator Friend1"] = new[] { "Fr_Idle", "Fr_LeftLimbLost", "Fr_RightLimbLost", "Fr_Death" },
            ["animator Friend2"] = new[] { "Fr_Idle", "Fr_LeftLimbLost", "Fr_RightLimbLost", "Fr_Death" },
        };

        public void Dispose()
        {
            _start.Dispose();
        }

        private string Run(string commands, int seed = 0, string scene = null)
        {
            _start.Seed = seed == 0 ? null : seed;
            string output = _start.Run(commands, scene);
            Assert.DoesNotContain("Exception: ", output);
            Assert.DoesNotContain("Error: ", output);
            return output;
        }

        private static string Repeat(string commands, int times)
        {
            return new StringBuilder().Insert(0, commands, times).ToString();
        }

        private static string[] Lines(string[] show, string prefix)
        {
            return show.Where(l => l.StartsWith(prefix)).ToArray();
        }

        /// <summary>The player's special cards lying in the closed special hand (Original pose).</summary>
        private static int PlayerSpecialCards(string[] show)
        {
            return Lines(show, "clickable SpecialCard(Clone): ").Select(l => l.Split(' ')).Count(p => p[2] == "1568" && p[3] == "189");
        }

        /// <summary>Player cards in the hand row (Original pose).</summary>
        private static int CardsInHand(string[] show)
        {
            return Lines(show, "clickable PlayerCard").Count(l => l.EndsWith(" 189"));
        }

        [Fact]
        public void StoryRunsFromStartPointThroughTimelinePromptFlagAndConditionToEndPoint()
        {
            List<string[]> shows = Shows(Run(ToStory.Replace("wait 5\n", "wait 1.5\n") + "show\nwait 2\nshow\n"
                + "click DevilBody\nwait 0.1\nshow\nwait 2.5\nshow\nclick DevilBody\nwait 1\nshow\n"
                + "click Prompt2Option2\nwait 0.5\nshow\nwait 2.5\nclick DevilBody\nwait 3\nshow\n"));

            // The start point for 0 games played: the timeline node's first devil line is typed out...
            Assert.Equal("Persistent, MainScene", Value(shows[0], "scenes"));
            Assert.Equal("InGame, in game: CutsceneIn", Value(shows[0], "state"));
            Assert.Equal("Intro", Value(shows[0], "music"));
            Assert.Equal("Ah, a guest. Sit down, the cards are already dealt.", Value(shows[0], "text SubtitleText"));
            Assert.Equal("NoIndicator", Value(shows[0], "animator SubtitleIndicator"));
            Assert.Equal("IndicatorPopUp", Value(shows[1], "animator SubtitleIndicator"));
            // ...and a click goes on to the second.
            Assert.Equal("We play for limbs. Rock, paper, scissors, and a few tricks of mine.", Value(shows[2], "text SubtitleText"));
            Assert.Equal("NoIndicator", Value(shows[2], "animator SubtitleIndicator"));
            Assert.Equal("IndicatorPopUp", Value(shows[3], "animator SubtitleIndicator"));

            // Lines and timeline over, the prompt asks.
            Assert.Equal("InGame, in game: Prompt", Value(shows[4], "state"));
            Assert.Equal("Will you play against the devil?", Value(shows[4], "text PromptQuestion"));
            Assert.Equal("Play", Value(shows[4], "text Prompt2Option1"));
            Assert.Equal("Leave", Value(shows[4], "text Prompt2Option2"));
            Point(shows[4], "Prompt2Option2");

            // "Leave": no flag set, so the check flag node skips the duel; the condition (limbs lost) is false.
            Assert.Equal("InGame, in game: CutsceneIn", Value(shows[5], "state"));
            Assert.Equal("Not a scratch on you. Go, before I change my mind.", Value(shows[5], "text SubtitleText"));

            // The end point returns to the main menu.
            Assert.Equal("Persistent, MainMenu", Value(shows[6], "scenes"));
            Assert.Equal("MainMenu, in game: CutsceneIn", Value(shows[6], "state"));
            Assert.Equal("MainMenu", Value(shows[6], "music"));
        }

        [Fact]
        public void StoryGoesOnAfterTheCutsceneManagerIsDisabledAndEnabledAgain()
        {
            string[] show = Shows(Run(ToStory + "call CutsceneManager CutsceneManager.set_enabled false\ncall CutsceneManager CutsceneManager.set_enabled true\n"
                + "click DevilBody\nwait 2.5\nclick DevilBody\nwait 1\nshow\n"))[0];
            Assert.Equal("InGame, in game: Prompt", Value(show, "state"));
        }

        [Fact]
        public void DuelPlaysClickedCardAgainstDevilJudgesAndReturnsCardsWhenHandsAreEmpty()
        {
            List<string[]> shows = Shows(Run(ToDuel + "show\n" + ClickHand + Repeat("wait 0.5\nshow\n", 24)
                + Repeat(ClickHand + "wait 6\nshow\n", 14), seed: 5));

            // The duel: six cards in hand, three special cards dealt to each side.
            Assert.Equal("InGame, in game: CardGameIn", Value(shows[0], "state"));
            Assert.Equal("Original", Value(shows[0], "camera TableCameraHub"));
            Assert.Equal(6, CardsInHand(shows[0]));
            Assert.Equal(3, PlayerSpecialCards(shows[0]));
            Assert.Equal(6, Lines(shows[0], "clickable SpecialCard(Clone)").Length);

            // The first round: the card leaves the hand face down, the devil thinks and plays, both turn up
            // under the PlayedCard camera, the loser's card loses and the two are put aside.
            List<string[]> round = shows.Skip(1).Take(24).ToList();
            Assert.Equal(5, CardsInHand(round[0]));
            Assert.Equal("PCard_FaceDown", Value(round[0], "animator PlayerCardPos"));
            Assert.Contains(round, s => Value(s, "animator Devil") == "D_Thinking");
            Assert.Contains(round, s => Value(s, "animator DevilCardPos") == "DCard_TurnFaceUp");
            Assert.Contains(round, s => Value(s, "camera TableCameraHub").StartsWith("PlayedCard"));
            Assert.Contains(round, s => Value(s, "animator PlayerCardPos") == "PCard_Attack" && Value(s, "animator DevilCardPos") == "DCard_Lose");
            // The devil lost a limb: his first fiend's arm, seen from the FiendLeft camera.
            Assert.Contains(round, s => Value(s, "animator Fiend1") == "FI_LeftArmGone" && Value(s, "camera TableCameraHub").StartsWith("FiendLeft"));
            string[] aside = round.Last();
            Assert.Equal("Original", Value(aside, "camera TableCameraHub"));
            Assert.Single(Lines(aside, "clickable PlayerCard"), l => int.Parse(l.Split(' ').Last()) > 500);

            // Later rounds empty both hands; the cards come back and each side draws two special cards.
            List<string[]> later = shows.Skip(25).Where(s => Value(s, "camera TableCameraHub") == "Original").ToList();
            int aside4 = later.FindIndex(s => Lines(s, "clickable PlayerCard").Count(l => int.Parse(l.Split(' ').Last()) > 500) >= 4);
            Assert.True(aside4 >= 0);
            int back = later.FindIndex(aside4, s => CardsInHand(s) == 6);
            Assert.True(back > aside4);
            Assert.True(PlayerSpecialCards(later[back]) >= 5);
            Assert.Contains(later, s => Lines(s, "animator ").Any(l => l.Contains("LimbLost") || l.Contains("ArmGone") || l.Contains("Death")));
        }

        [Fact]
        public void PlayerPlaysEverySpecialCardFromTheSpecialHand()
        {
            // Each turn: open the special hand, hover and play a card, answer what it asks (pick a hand card
            // and "Paper" for a transmutation, the first discarded card for a recovery, keys for cheese),
            // then play a round.
            string turn = "click SpecialHand\nwait 1.5\n" + PointAtSpecialHand + "wait 0.5\nshow\ndown\nup\nwait 4\nshow\n"
                + ClickHand + "wait 1\nclick Prompt3Option2\nwait 1\nshow\nmouse 754 634\ndown\nup\n"
                + Repeat("key Space\n", 30) + "wait 1\n" + ClickHand + "wait 7\nshow\n";
            List<string[]> shows = Shows(Run(ToDuel + Repeat(turn, 14), seed: 12));

            var played = new HashSet<string>();
            for (int t = 0; t + 3 < shows.Count; t += 4)
            {
                string description = Value(shows[t], "text SpecialCardDescription");
                if (Value(shows[t], "camera TableCameraHub") != "Down" || string.IsNullOrWhiteSpace(description))
                {
                    continue;
                }
                // The hovered card is played: it leaves the hand, and the camera goes back to the table.
                int before = Lines(shows[t], "clickable SpecialCard(Clone)").Length;
                Assert.Equal(before - 1, Lines(shows[t + 1], "clickable SpecialCard(Clone)").Length);
                played.Add(description.Split(':')[0]);
                switch (description.Split(':')[0])
                {
                    case "Transmutation":
                        // A hand card picked, the rock/paper/scissors prompt shown and answered.
                        Assert.Equal("What shall the card become?", Value(shows[t + 2], "text PromptQuestion"));
                        Assert.Equal("Paper", Value(shows[t + 2], "text Prompt3Option2"));
                        Assert.Equal("InGame, in game: CardGameIn", Value(shows[t + 2], "state"));
                        break;
                    case "Recover":
                        // The camera turns to the discarded cards, and back once one is picked up again.
                        Assert.StartsWith("RecoverCard", Value(shows[t + 1], "camera TableCameraHub"));
                        Assert.Equal("Original", Value(shows[t + 3], "camera TableCameraHub"));
                        break;
                    case "Double damage":
                        // The round's loser loses two limbs at once.
                        Assert.Contains(LimbStages, p => Array.IndexOf(p.Value, Value(shows[t + 3], p.Key)) - Array.IndexOf(p.Value, Value(shows[t], p.Key)) == 2);
                        break;
                    case "Cheese":
                        // Keys against the devil's bites: the player eats faster and gets two special cards.
                        Assert.Equal("Eat that cheese!", Value(shows[t + 2], "text CheeseText"));
                        Assert.Equal("CheeseEatingCompetition", Value(shows[t + 2], "camera TableCameraHub"));
                        Assert.Equal("You ate faster!", Value(shows[t + 3], "text CheeseText"));
                        Assert.True(PlayerSpecialCards(shows[t + 3]) >= 2);
                        break;
                }
            }
            Assert.Equal(new[] { "Cheese", "Double damage", "Healing", "Recover", "Remove", "Transmutation" }, played.OrderBy(p => p).ToArray());
        }
            [Fact]
        public void DevilPlaysItsSpecialCardsAndAnswersItsOwnPrompts()
        {
            // The player only plays rounds (and eats when the devil throws cheese).
            string output = Run(ToDuel + Repeat(ClickHand + "wait 3\n" + Repeat("key Space\n", 26) + "show\n", 30), seed: 5);
            List<string[]> shows = Shows(output);
            List<string[]> original = shows.Where(s => Value(s, "camera TableCameraHub") == "Original").ToList();

            // The devil weighs his special cards after each round and throws some on the table.
            Assert.Matches(@"(?m)^(MultiplyDamage|Healing|Transmutation|RecoverCard|RemoveOpponentCard|Cheese) \d+$", output);
            Assert.Contains(original, s => Lines(s, "clickable SpecialCard(Clone): 1365 805").Length < 3);
            // His transmutation and recovery he answers himself, thinking a while: no prompt, no recover view.
            Assert.Matches(@"(?m)^(Transmutation|RecoverCard) 20$", output);
            Assert.Contains(shows, s => Value(s, "animator Devil") == "D_Thinking");
            Assert.DoesNotContain(shows, s => Value(s, "text PromptQuestion") == "What shall the card become?");
            Assert.DoesNotContain(shows, s => Value(s, "camera TableCameraHub").StartsWith("RecoverCard"));
            // His cheese starts a contest the player's keys win.
            Assert.Contains(shows, s => Value(s, "text CheeseText") == "Eat that cheese!" || Value(s, "text CheeseText") == "You ate faster!");
            Assert.Contains("You ate faster!", output);
            Assert.Equal("InGame, in game: CardGameIn", Value(shows.Last(), "state"));
        }

        [Fact]
        public void WinningRebirthsTheDevilAndGoesOnLosingShowsTheDeathScreen()
        {
            string round = ClickHand + "wait 3\n" + Repeat("key Space\n", 26) + "show\n";

            // Won: the devil and his fiends are reborn, the counters go to the save and the story goes on:
            // the condition on the save's lost limbs is true.
            List<string[]> shows = Shows(Run(ToDuel + Repeat(round, 41) + "wait 12\nshow\nclick DevilBody\nwait 3\nshow\n", seed: 61));
            string[] won = shows[shows.Count - 2];
            Assert.Equal("D_Respawn", Value(won, "animator Devil"));
            Assert.Equal("FI_Respawn", Value(won, "animator Fiend1"));
            Assert.Equal("FI2_Respawn", Value(won, "animator Fiend2"));
            Assert.Equal("InGame, in game: CutsceneIn", Value(won, "state"));
            Assert.Equal("Cutscene", Value(won, "camera TableCameraHub"));
            Assert.Equal("You paid in limbs, and still you won. Until next time.", Value(won, "text SubtitleText"));
            Assert.Equal("Persistent, MainMenu", Value(shows.Last(), "scenes"));

            // Lost: the helmet comes down, blood, the death screen, and its button back to the main menu.
            shows = Shows(Run(ToDuel + Repeat(round, 41) + "show\nclick ReturnButton\nwait 3\nshow\n", seed: 53));
            string[] dead = shows[shows.Count - 2];
            Assert.Equal("PlayerHelmetLowering", Value(dead, "animator PlayerHelmet"));
            Assert.Equal("Cutscene", Value(dead, "camera TableCameraHub"));
            Assert.Equal("You died", Value(dead, "text DeathTitle"));
            Point(dead, "ReturnButton");
            Assert.Equal("Persistent, MainMenu", Value(shows.Last(), "scenes"));
            Assert.Equal("MainMenu, in game: CardGameIn", Value(shows.Last(), "state"));
            Assert.Null(Value(shows.Last(), "text DeathTitle"));
        }

        /// <summary>The developer menu's duel button starts a second duel at the same table after a won one.</summary>
        [Fact]
        public void SecondDuelAfterAWonOneStartsAfresh()
        {
            string round = ClickHand + "wait 3\n" + Repeat("key Space\n", 26) + "show\n";
            string duel = "call SequenceButton(Clone)#6 Pressed\nwait 4\n";
            List<string[]> shows = Shows(Run("wait 0.5\n" + duel + Repeat(round, 50) + "wait 12\nshow\n" + duel + "show\n" + Repeat(round, 20), seed: 69, scene: "MainScene"));
            Assert.Equal("D_Respawn", Value(shows[50], "animator Devil"));
            // Full hands and only the new duel's three special cards; played on until the hands come back.
            Assert.Equal(6, CardsInHand(shows[51]));
            Assert.Equal(3, PlayerSpecialCards(shows[51]));
            Assert.Equal(6, CardsInHand(shows.Last()));
            Assert.Equal(5, PlayerSpecialCards(shows.Last()));
        }

        [Fact]
        public void PauseMenuSlidesInAndOutHasSettingsAndExitsToMainMenu()
        {
            List<string[]> shows = Shows(Run(ToDuel + "wait 2\nkey Escape\nshow\nwait 0.5\nshow\nclick PauseResumeButton\nwait 0.5\nshow\n"
                + "key Tab\nwait 0.5\nclick PauseSettingsButton\nwait 0.1\nshow\nmouse 960 484\ndown\nmouse 1170 484\nup\nshow\n"
                + "key F1\nwait 0.1\nshow\nclick PauseExitButton\nwait 3\nshow\n"));

            // Escape while choosing a card: the menu slides in before the camera.
            Assert.NotEqual("960 540", Value(shows[0], "clickable PauseResumeButton"));
            Assert.Equal("Resume", Value(shows[1], "text PauseResumeButton"));
            Assert.Equal(960, Point(shows[1], "PauseResumeButton").x);
            Assert.Equal(960, Point(shows[1], "PauseExitButton").x);
            // Resume: it slides out of view.
            Assert.Equal("off screen", Value(shows[2], "clickable PauseResumeButton"));
            // Tab opens it again; settings show the volume sliders, and dragging one sets the mixer.
            Assert.Equal("Master volume", Value(shows[3], "text PauseMasterVolumeLabel"));
            Assert.Null(Value(shows[3], "clickable PauseResumeButton"));
            Assert.Equal(0.5f, Number(shows[3], "slider PauseMusicVolumeSlider"));
            Assert.Equal(1f, Number(shows[4], "slider PauseMusicVolumeSlider"));
            Assert.Equal(0f, Number(shows[4], "mixer musicVolume"));
            // F1 in the settings goes back to the menu, which stays open.
            Assert.Null(Value(shows[5], "text PauseMasterVolumeLabel"));
            Assert.Equal(960, Point(shows[5], "PauseExitButton").x);
            // Exit: the main menu.
            Assert.Equal("Persistent, MainMenu", Value(shows[6], "scenes"));
            Assert.Equal("MainMenu", Value(shows[6], "music"));
        }

        [Fact]
        public void SpecialCardDescriptionGramophoneCandlesAndLimbCutting()
        {
            string[] descriptions =
            {
                "Cheese: an eating contest. The winner gets two special cards.", "Double damage: this round's loser loses twice the limbs.",
                "Transmutation: turn a card in your hand into rock, paper or scissors.", "Recover: take back a card you have played.",
                "Remove: throw away one of the devil's cards.", "Healing: this round heals instead of hurting.",
            };
            List<string[]> shows = Shows(Run(ToDuel + "click SpecialHand\nwait 1.5\n" + PointAtSpecialHand + "wait 1\nshow\nmouse 1002 700\nwait 0.5\nshow\n"
                + "click Gramophone\nwait 3\nshow\ncall Gramophone ChooseSong _GAME_IN_SESSION\ncall Gramophone PlayMusic\nwait 4\nshow\n"
                + "click Gramophone\nwait 4\nshow\nclick Gramophone\nwait 4\nshow\nclick Gramophone\nwait 4\nshow\n"
                + "call MethodCaller InvokeMethod 0\ncall MethodCaller InvokeMethod 1\nwait 1\nshow\n"));

            // Hovering a special card in the open special hand describes it; leaving it blanks the text.
            Assert.Equal("Down", Value(shows[0], "camera TableCameraHub"));
            Assert.Contains(Value(shows[0], "text SpecialCardDescription"), descriptions);
            Assert.Equal(" ", Value(shows[1], "text SpecialCardDescription"));

            // The gramophone only steps through the in-session tracks once one of them is playing.
            Assert.Equal("Intro", Value(shows[2], "music"));
            Assert.Equal("Game_In_Session", Value(shows[3], "music"));
            Assert.Equal("Game_In_Session_2", Value(shows[4], "music"));
            Assert.Equal("Game_In_Session_3", Value(shows[5], "music"));
            Assert.Equal("Game_In_Session", Value(shows[6], "music"));

            // The method caller's events cut the friend's and the fiend's arms off (the candles flicker all
            // along); the start's output shows neither lights nor rigid bodies, so only that they run cleanly.
            Assert.Equal("InGame, in game: CardGameIn", Value(shows[7], "state"));
        }
    }
}
