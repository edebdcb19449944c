/*
 * Lets the player change one card in hand into rock, paper or scissors. AskForInput subscribes to
 * the dialogue prompt's answer event and marks every card not on the table with a blue glow and
 * the transmute indicator. PickCard accepts one such card, opens the prompt and switches the game
 * to the Prompt state. OnPromptAnswered undoes the marking, returns to CardGameIn, unsubscribes,
 * and reports the card Id and the prompt answer.
 */
using System.Collections.Generic;
using UnityEngine.Localization;
using UnityEngine;

namespace CwtD
{
    public class TransmuteInput : SpecialInput
    {
        [SerializeField] private LocalizedString _question;
        [SerializeField] private LocalizedString _rock;
        [SerializeField] private LocalizedString _paper;
        [SerializeField] private LocalizedString _scissors;
        [SerializeField] private CardGameobject[] _playerCards;

        /// <summary>
        /// Starts true, so PickCard ignores cards until AskForInput opens a selection; it is set
        /// again once a card is chosen, so only one pick is taken.
        /// </summary>
        private bool _transmutedCardSelected = true;
        private float _oldIntensity;
        private Color _oldColor;
        private int _cardToChangeId;

        public override void AskForInput()
        {
            _transmutedCardSelected = false;
            GameManager.DialoguePrompt.PromptAnswered += OnPromptAnswered;
            foreach (var card in _playerCards)
            {
                if (!card.RPSCard.OnTable)
                {
                    _oldColor = card.GlowColor;
                    _oldIntensity = card.GlowIntensity;
                    card.SetGlowColor(Color.blue);
                    card.SetGlowIntensity(5.0f);
                    card.ToggleTransmuteIndicator(true);
                }
            }
        }

        public void PickCard(CardGameobject card)
        {
            if (card.RPSCard.OnTable == true || _transmutedCardSelected == true)
            {
                return;
            }
            _cardToChangeId = card.Id;
            _transmutedCardSelected = true;
            // The choices are listed in the order rock, paper, scissors, with null as the third
            // argument.
            GameManager.DialoguePrompt.SetupPrompt(_question, new List<LocalizedString>() { _rock, _paper, _scissors }, null);
            GameManager.DialoguePrompt.ToggleVisibility(true);
            GameManager.SetInGameState(InGameState.Prompt);
        }

        private void OnPromptAnswered()
        {
            foreach (var card in _playerCards)
            {
                if (!card.RPSCard.OnTable)
                {
                    card.SetGlowColor(_oldColor);
                    card.SetGlowIntensity(_oldIntensity);
                    card.ToggleTransmuteIndicator(false);
                }
            }
            GameManager.SetInGameState(InGameState.CardGameIn);
            // After unsubscribing, later prompt answers do not reach this component until
            // AskForInput subscribes again.
            GameManager.DialoguePrompt.PromptAnswered -= OnPromptAnswered;
            // The result holds two values: the chosen card's Id, then the prompt's answer.
            GiveSpecialInputResult(new int[] { _cardToChangeId, GameManager.DialoguePrompt.PromptAnswer });
        }
    }
}
