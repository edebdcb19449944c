/*
 * Drives the player's, the devil's and the special hand frame by frame and checks where their
 * cards end up. Each test builds its objects inside Rig.Play, steps frames with Rig.Frames, then
 * compares transforms. PlayerTable builds the player's table into the instance fields, InRow
 * checks a centred row and Settled checks a hand resting on a named spot.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Phase = CwtD.GameplayManager.GamePhase;

namespace CwtD.Tests
{
    [Collection("Engine")]
    public class HandTests
    {
        /// <summary>
        /// Only PlayerTable sets these; xUnit makes a new instance for each test, so they never
        /// carry over between tests.
        /// </summary>
        private PlayerHand _hand;
        private GameObject _playedPos;
        private DiscardedCards _pile;
        private Transform[] _slots;
        private CardGameobject[] _cards;

        /// <summary>
        /// Lays six discard slots 0.22 apart along the pile's local x, a hand tilted 15 degrees
        /// about z, and count cards parented to that hand, so the row check runs in the hand's
        /// local space.
        /// </summary>
        private void PlayerTable(int count, float spacing) => Rig.Play(() =>
        {
            _playedPos = Rig.Obj("PlayerCardPos", null, new Vector3(-0.2f, -0.2f, 2.2f), new Vector3(90f, 0f, 0f));
            GameObject pile = Rig.Obj("PCTableCards", null, new Vector3(-0.9f, 0.35f, 2.5f));
            _slots = Enumerable.Range(0, 6).Select(i => Rig.Obj("Slot" + i, pile.transform, new Vector3(0.22f * i, 0f, 0f)).transform).ToArray();
            _pile = Rig.Add<DiscardedCards>(pile, ("_positions", _slots));
            GameObject hand = Rig.Obj("PlayerHand", null, new Vector3(0f, -0.75f, 2f), new Vector3(0f, 0f, 15f));
            _hand = Rig.Add<PlayerHand>(hand, ("spacing", spacing), ("playedCardPos", _playedPos), ("discardedCards", _pile));
            _cards = Enumerable.Range(0, count).Select(i => Rig.Card("Card" + i, hand.transform)).ToArray();
        });

        /// <summary>The children lie along local x, spacing apart, centred, unturned.</summary>
        private static void InRow(Transform hand, float spacing)
        {
            for (int i = 0; i < hand.childCount; i++)
            {
                // Offsets are centred on the middle index: four cards at spacing 0.18 give (i -
                // 1.5) * 0.18, that is -0.27, -0.09, 0.09 and 0.27; one card sits at 0, and
                // spacing 0 stacks every card at the origin.
                Rig.Near(new Vector3((i - (hand.childCount - 1) / 2f) * spacing, 0f, 0f), hand.GetChild(i).localPosition, 1e-5f);
                Rig.Same(Quaternion.identity, hand.GetChild(i).localRotation);
            }
        }

        /// <summary>
        /// A null rotation means the hand must match the spot's own rotation; the spacing field is
        /// read back by name and must then also match the children's row.
        /// </summary>
        private static void Settled(HandFunction hand, string spot, Quaternion? rotation, float spacing)
        {
            Transform target = GameObject.Find(spot).transform;
            Rig.Near(target.position, hand.transform.position);
            Rig.Same(rotation ?? target.rotation, hand.transform.rotation);
            Assert.Equal(spacing, (float)Rig.Get(hand, "spacing"));
            InRow(hand.transform, spacing);
        }

        [Theory]
        [InlineData(1, 0.18f)]
        [InlineData(4, 0.18f)]
        [InlineData(3, 0f)]
        public void PlayerHandLaysItsCardsInACentredRow(int count, float spacing)
        {
            PlayerTable(count, spacing);
            Rig.Frames();
            InRow(_hand.transform, spacing);
        }

        [Fact]
        public void PlayCardEasesTheCardOntoThePlayedSpotOutOfReach()
        {
            PlayerTable(3, 0.18f);
            Rig.Frames();
            CardGameobject card = _cards[1];
            Vector3 start = card.transform.position;
            // The trail is captured before the play so its active state can be checked both at the
            // start and after arrival.
            GameObject trail = (GameObject)Rig.Get(card, "_trail");

            _hand.PlayCard(card);
            // Checked before any frame runs: PlayCard itself reparents the card to the played
            // spot, makes it uninteractable, turns off its collider and shows the trail.
            Assert.Same(_playedPos.transform, card.transform.parent);
            Assert.False(card.IsInteractable);
            Assert.False(card.GetComponent<Collider>().enabled);
            Assert.True(trail.activeSelf);
            Rig.Frames(3);
            // After three frames the card must lie between start and spot, moved at all yet not
            // already there, so a card that jumps straight to the spot fails.
            Assert.True(Vector3.Distance(card.transform.position, start) > 1e-3f, "did not move");
            Assert.True(Vector3.Distance(card.transform.position, _playedPos.transform.position) > 1e-3f, "jumped");
            Rig.Frames(30);
            Rig.Near(_playedPos.transform.position, card.transform.position, 1e-5f);
            Rig.Same(_playedPos.transform.rotation, card.transform.rotation);
            Assert.False(trail.activeSelf);
            InRow(_hand.transform, 0.18f);   // the two left close up
        }

        [Fact]
        public void DiscardedCardsFillFreeSlotsAndComeBackToTheHand()
        {
            PlayerTable(3, 0.18f);
            Rig.Frames();
            foreach (CardGameobject card in _cards.Take(2))
            {
                _hand.PlayCard(card);
                Rig.Frames(20);
                _hand.DiscardCard(card);
                Assert.True(card.GetComponent<Collider>().enabled);
            }
            Rig.Frames(20);
            // Discards take the slots in order, the first discarded card the first slot.
            Assert.Same(_slots[0], _cards[0].transform.parent);
            Assert.Same(_slots[1], _cards[1].transform.parent);
            Rig.Near(_slots[0].position, _cards[0].transform.position, 1e-4f);

            _pile.RecoverCard(_cards[0], _hand);
            Assert.Same(_hand.transform, _cards[0].transform.parent);
            Assert.True(_cards[0].IsInteractable);
            Assert.True((bool)Rig.Get(_hand, "recoveryInProgress"));
            Rig.Frames();
            Assert.False((bool)Rig.Get(_hand, "recoveryInProgress"));
            // Card 1 is still in the pile, so the hand holds card 0, back again, and card 2.
            Assert.Equal(2, _hand.transform.childCount);
            InRow(_hand.transform, 0.18f);

            // Card 2 was never played, yet discarding it straight from the hand puts it in slot 0,
            // freed by the recovery, ahead of the untouched slot 2.
            _hand.DiscardCard(_cards[2]);   // into the freed first slot
            Assert.Same(_slots[0], _cards[2].transform.parent);
        }

        /// <summary>Spacing starts at 0.09; the cutscene pose keeps it.</summary>
        [Theory]
        [InlineData(CameraMode.Original, Phase.CardPlaying, false, false, "DevilHandPos", 0.18f, true)]
        [InlineData(CameraMode.Original, Phase.Blocked, true, false, "DevilHandPos", 0.18f, true)]
        [InlineData(CameraMode.Original, Phase.Blocked, true, true, "CheeseHandPos", 0f, false)]
        [InlineData(CameraMode.Original, Phase.Blocked, false, false, "CheeseHandPos", 0f, false)]
        [InlineData(CameraMode.Cutscene, Phase.CardPlaying, false, false, "PlayedCardPos", 0.09f, false)]
        public void DevilHandTakesThePoseOfTheMoment(CameraMode mode, Phase phase, bool bottleNeck, bool cheese, string spot, float spacing, bool bottleNeckAfter)
        {
            // In Original mode, card playing ends on DevilHandPos spread to 0.18 with the
            // bottleneck flag set, and Blocked with the flag set ends the same; Blocked with
            // cheese active or without the flag ends closed on CheeseHandPos with the flag clear.
            // The Cutscene camera ends on PlayedCardPos with the starting spacing of 0.09.
            DevilHand hand = null;
            Rig.Play(() =>
            {
                GameObject Inactive(string name) { GameObject go = Rig.Obj(name); go.SetActive(false); return go; }   // never wakes
                CameraControl hub = Rig.Add<CameraControl>(Rig.Obj("Hub"), ("currentMode", mode));
                GameObject handObject = Rig.Obj("DevilHand", null, new Vector3(0f, 1f, 3f));
                // All three cards start at the same offset, so passing the row check means the
                // hand laid them out itself.
                for (int i = 0; i < 3; i++) Rig.Obj("Card" + i, handObject.transform, new Vector3(0.5f, 0.5f, 0.5f));
                hand = Rig.Add<DevilHand>(handObject, ("spacing", 0.09f), ("cameraHub", hub.gameObject), ("devilTurnBottleNeck", bottleNeck),
                    ("gp", Rig.Add<GameplayManager>(Inactive("GameplayManager"), ("_gamePhase", phase))),
                    ("cheeseInput", Rig.Add<CheeseInput>(Inactive("CheeseInput"), ("_cheeseActivated", cheese))),
                    ("devilHandPos", Rig.Obj("DevilHandPos", null, new Vector3(0f, 0.75f, 3f), new Vector3(10f, 180f, 0f))),
                    ("cheeseHandPos", Rig.Obj("CheeseHandPos", null, new Vector3(0.6f, 0.9f, 3.2f), new Vector3(0f, 150f, 20f))),
                    ("playedCardPos", Rig.Obj("PlayedCardPos", null, new Vector3(0.2f, -0.2f, 2.2f), new Vector3(0f, 30f, 0f))));
            });
            // 720 frames give every move time to finish before the pose is compared.
            Rig.Frames(720);
            // In Cutscene mode the expected rotation is Euler(90, 180, 0), not PlayedCardPos's own
            // (0, 30, 0).
            Settled(hand, spot, mode == CameraMode.Cutscene ? Quaternion.Euler(90f, 180f, 0f) : null, spacing);
            Assert.Equal(bottleNeckAfter, hand.devilTurnBottleNeck);
        }

        /// <summary>HoverModeOff is what hover-enter calls; it raises the hand. Spacing starts at 0.09.</summary>
        [Theory]
        [InlineData("SpMenuActivate", "OpenPos", 0.18f)]
        [InlineData("HoverModeOff", "RaisedPos", 0f)]
        [InlineData("HoverModeOn", "RestPos", 0f)]
        public void SpecialHandSpreadsOnlyInTheMenuWithItsColliderOff(string call, string spot, float spacing)
        {
            // SpMenuActivate ends spread at 0.18 on OpenPos, HoverModeOff closed on RaisedPos and
            // HoverModeOn closed on RestPos; collider and sparkle must be on exactly in the closed
            // poses.
            SpecialHand hand = null;
            ParticleSystem sparkle = null;
            Rig.Play(() =>
            {
                GameObject handObject = Rig.Obj("SpecialHand");
                handObject.AddComponent<BoxCollider>();
                for (int i = 0; i < 2; i++) Rig.Obj("Card" + i, handObject.transform);
                sparkle = Rig.Obj("Sparkle").AddComponent<ParticleSystem>();
                hand = Rig.Add<SpecialHand>(handObject, ("spacing", 0.09f), ("cameraHub", Rig.Obj("Hub").AddComponent<CameraControl>().gameObject),
                    ("particlePlayerPrkl", Rig.Add<ParticlePlayer>(Rig.Obj("SparklePlayer"), ("_particleSystem", sparkle), ("_playPosition", handObject.transform))),
                    ("spTriggerPos", Rig.Obj("RestPos", null, new Vector3(1.3f, -0.75f, 2f), new Vector3(0f, 0f, 10f))),
                    ("sptriggerPosNoHover", Rig.Obj("RaisedPos", null, new Vector3(1.3f, -0.68f, 2f), new Vector3(0f, 0f, 20f))),
                    ("spHandPos", Rig.Obj("OpenPos", null, new Vector3(0f, -0.45f, 1.5f), new Vector3(30f, 0f, 0f))));
            });
            Rig.Frames();   // Start
            // The sparkle is started before the call, so the last assertion shows whether the call
            // stopped it or left it playing.
            sparkle.Play();
            typeof(SpecialHand).GetMethod(call).Invoke(hand, null);
            Rig.Frames(300);
            Settled(hand, spot, null, spacing);
            // A spacing of 0 or less marks the closed poses, in which the hand must stay clickable
            // and keep sparkling.
            Assert.Equal(spacing <= 0f, hand.GetComponent<Collider>().enabled);
            Assert.Equal(spacing <= 0f, sparkle.isPlaying);
        }
    }
}
