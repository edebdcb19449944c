/*
 * Holds up to six discarded cards in slot transforms and animates this object's children. Each
 * child bobs up and down out of step with the others and tilts toward a facing chosen by this
 * object's name and the recovering flag. Cards go into the first free slot and are given back to a
 * HandFunction one at a time or all together; RecoveringActivated switches the facing.
 */
using System;
using UnityEngine;

namespace CwtD
{
    public class DiscardedCards : MonoBehaviour
    {
        [SerializeField] private Transform[] _positions;
        [SerializeField] private float _floatSpeed = .5f;
        [SerializeField] private float _floatHeight = .5f;

        private CardGameobject[] _cards;

        [SerializeField] private CameraControl _cam;

        /// <summary>
        /// Set through RecoveringActivated and read every frame by CardFloat.
        /// </summary>
        public bool _recoveringCard;
        private Vector3[] _originalPositions;
        private void Start()
        {
            _cards = new CardGameobject[6];
            // Rest positions of the direct children at Start; CardFloat indexes this by child, so
            // children must not be added afterwards.
            _originalPositions = new Vector3[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                _originalPositions[i] = transform.GetChild(i).position;
            }
        }

        private void Update()
        {
            CardFloat();
        }

        private void CardFloat()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);

                // Offsetting each child by 0.9 puts them out of step; with speed 1 and height 0.5,
                // each moves within 0.5 of its rest position.
                float height = Mathf.Sin((Time.time + (i * .9f)) * _floatSpeed) * _floatHeight;
                Vector3 newPos = _originalPositions[i] + (Vector3.up * height);

                child.position = newPos;

                Quaternion newRot = Quaternion.Euler(0, 0, 0);

                // The child's parent is this object, so its name decides the branch. _floatSpeed
                // is overwritten every frame here, and a speed of 0 gives sin 0 = 0, which holds
                // the children at rest.
                if(child.transform.parent.name == "PCTableCards")
                {
                    if (_recoveringCard)
                    {
                        newRot = Quaternion.Euler(18, 0, 0);
                        _floatSpeed = 0;
                    }
                    else
                    {
                        newRot = Quaternion.Euler(-18, 180, 0);
                        _floatSpeed = 1;
                    }
                }
                else if(child.transform.parent.name == "DevilTableCards")
                {
                    if (!_recoveringCard)
                    {
                        newRot = Quaternion.Euler(18, 0, 0);
                        _floatSpeed = 1;
                    }
                    else
                    {
                        newRot = Quaternion.Euler(-18, 180, 0);
                        _floatSpeed = 1;
                    }
                }

                // Moves about a sixth of the remaining rotation per frame at 60 fps, so the tilt
                // eases in.
                child.rotation = Quaternion.Lerp(child.rotation, newRot, Time.deltaTime * 10);
            }
        }

        public void RecoveringActivated(bool toggle)
        {
            _recoveringCard = toggle;
        }

        public void PutCardToSide(CardGameobject card)
        {
            // Runs one past the end so that a full set of six throws; _positions needs an entry
            // for every slot.
            for (int i = 0; i <= _cards.Length; i++)
            {
                if (i == _cards.Length)
                {
                    throw new ArgumentOutOfRangeException("Discarded cards are full somehow??");
                }

                if (_cards[i] == null)
                {
                    _cards[i] = card;

                    card.transform.SetParent(_positions[i]);
                    card.gameObject.GetComponent<Collider>().enabled = true;
                    card.MoveTo(Vector3.zero, Vector3.zero, true);
                    break;
                }

                // Logged for each occupied slot passed over.
                Debug.Log(_cards[i].transform.parent);
            }
        }

        /// <summary>
        /// Throws when the card is in no slot; the card is unparented and handed back before its
        /// slot is cleared.
        /// </summary>
        public void RecoverCard(CardGameobject card, HandFunction hand)
        {
            for (int i = 0; i <= _cards.Length; i++)
            {
                if (i == _cards.Length)
                {
                    throw new ArgumentException("The card was not discarded to this DiscardedCards!");
                }

                if (_cards[i] == card)
                {
                    card.gameObject.transform.parent = null;
                    hand.RecoverCard(card);
                    _cards[i] = null;
                    break;
                }
            }
        }

        public void RecoverAllCards(HandFunction hand)
        {
            for (int i = 0; i < _cards.Length; i++)
            {
                if(_cards[i] != null)
                {
                    _cards[i].gameObject.transform.parent = null;
                    hand.RecoverCard(_cards[i]);
                    _cards[i] = null;
                }
            }
        }
    }
}
