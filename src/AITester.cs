/*
 * Drives a test bench for the devil's card choices. Start gives each of the six devil cards and
 * six player cards a Rock card. UI buttons then flip a card's on-table state or cycle its type,
 * and show the change in a label. A request passes both rows to a DevilAI and logs the special
 * cards it returns. Buttons use one combined index, 0 to 5 for the devil row and 6 to 11 for the
 * player row, and that index also selects the label in both text arrays.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CwtD
{
    public class AITester : MonoBehaviour
    {
        private DevilAI _devilAI;

        [SerializeField] private CardGameobject[] _devilCards;
        [SerializeField] private CardGameobject[] _pcCards;
        [SerializeField] private TextMeshProUGUI[] _tablenessText;
        [SerializeField] private TextMeshProUGUI[] _cardIconText;
        private List<CardGameobject> _specialCards;

        private void Start()
        {
            _specialCards = new List<CardGameobject>();
            _devilAI = new DevilAI(null);
            for (int i = 0; i < 6; i++)
            {
                _devilCards[i].UpdateLook(new RPSCard(RPS.Rock), i);
                _pcCards[i].UpdateLook(new RPSCard(RPS.Rock), i);
            }
        }

        void Update()
        {

        }

        public void AskTheDevilForAnExecutiveOpinion()
        {
            foreach (CardGameobject cardGameObject in _devilAI.PlayedSpecialCards(_specialCards, _devilCards, _pcCards))
            {
                Debug.Log(cardGameObject.SpecialCard);
            }
        }

        public void ToggleCardTableness(int index)
        {
            bool isOnTable;
            // Index 6 maps to player card 0, so the label arrays need twelve entries while each
            // card array needs six.
            if (index < 6)
            {
                isOnTable = !_devilCards[index].RPSCard.OnTable;
                _devilCards[index].RPSCard.OnTable = isOnTable;
            }
            else
            {
                isOnTable = !_pcCards[index - 6].RPSCard.OnTable;
                _pcCards[index - 6].RPSCard.OnTable = isOnTable;
            }

            _tablenessText[index].text = "OnTable? : " + (isOnTable ? "TRUE" : "FALSE");
        }

        public void SwitchCardIcon(int index)
        {
            RPS type;
            if (index < 6)
            {
                // Cycles the type through its integer value modulo 3, so a value of 2 wraps back
                // to 0; this relies on the enum's three members holding 0 to 2.
                type = (RPS)((((int)_devilCards[index].RPSCard.Type) + 1) % 3);
                _devilCards[index].RPSCard.Type = type;
            }
            else
            {
                type = (RPS)((((int)_pcCards[index - 6].RPSCard.Type) + 1) % 3);
                _pcCards[index - 6].RPSCard.Type = type;
            }

            _cardIconText[index].text = "Icon : " + (type == RPS.Paper ? "PAPER" : type == RPS.Scissors ? "SCISSORS" : "ROCK");
        }
    }
}
