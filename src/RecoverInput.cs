/*
 * Lets the player take back one card from the table as a special input. AskForInput starts a
 * coroutine that turns the camera to the recover view and waits until it arrives. The coroutine
 * then opens picking and makes the player's on-table cards interactable. PickCard closes the pick,
 * restores the camera and reports the chosen card's Id as a one-element result.
 */
using CwtD;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CwtD
{
    public class RecoverInput : SpecialInput
    {
        [SerializeField] private CameraControl _cameraControl;
        [SerializeField] private List<CardGameobject> _playerCards;
        [SerializeField] private DiscardedCards _playerDiscardedCards;

        private bool _pickingInProgress = false;

        /// <summary>
        /// Throws InvalidOperationException while a pick is already open.
        /// </summary>
        public override void AskForInput()
        {
            if (!_pickingInProgress)
            {
                StartCoroutine(StartTheThing());
            }
            else
            {
                throw new InvalidOperationException("Can't start another recover input process while the previous one is still in progress!");
            }
        }

        private IEnumerator StartTheThing()
        {
            _playerDiscardedCards.RecoveringActivated(true);
            _cameraControl.SetCameraMode(CameraMode.RecoverCard);
            // Picking opens only once the camera reports that it reached its target, so PickCard
            // ignores clicks made during the move.
            yield return new WaitUntil(() => { return _cameraControl.hasReachedTargetPosition; });
            _pickingInProgress = true;
            _playerDiscardedCards.RecoveringActivated(true);
            EnableTableCards(true);
        }

        private void EnableTableCards(bool toggle)
        {
            _playerDiscardedCards.RecoveringActivated(true);
            // Only cards whose RPSCard.OnTable is set are touched; cards in hand keep their
            // interactable state.
            foreach (var card in _playerCards)
            {
                if (card.RPSCard.OnTable)
                {
                    card.IsInteractable = toggle;
                }
            }
        }

        public void PickCard(CardGameobject card)
        {
            // Calls made before picking opens, or for a card not on the table, are ignored.
            if (_pickingInProgress && card.RPSCard.OnTable)
            {
                EnableTableCards(false);
                _cameraControl.SetCameraMode(CameraMode.Original);
                _playerDiscardedCards.RecoveringActivated(false);
                _pickingInProgress = false;
                GiveSpecialInputResult(new int[] { card.Id });
            }
        }
    }
}
