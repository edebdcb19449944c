/*
 * Runs a cheese-eating contest as a special input. AskForInput refills both cheeses to 25 bites
 * and starts CheeseAppear, which bounces both cheeses onto the table, switches the camera and
 * shows the eat prompt. While the contest runs, Update shrinks each cheese by its bites left. It
 * takes a player bite on any key press and a devil bite once every two seconds, and starts
 * CompetitionEnded when either count reaches zero. CompetitionEnded shows the winner, lifts the
 * cheeses away and reports 1 for a devil win or 0 for a player win. Start must run before
 * AskForInput, because it stores the targets and the full scale.
 */
using CwtD;
using System.Collections;
using TMPro;
using UnityEngine.Localization;
using UnityEngine;

namespace CwtD
{
    public class CheeseInput : SpecialInput
    {
        [SerializeField] private Transform _playerCheeseTransform;
        [SerializeField] private Transform _devilCheeseTransform;
        [SerializeField] private LocalizedString _eatThatCheese;
        [SerializeField] private LocalizedString _devilWon;
        [SerializeField] private LocalizedString _playerWon;
        [SerializeField] private TextMeshPro _eatTextText;
        [SerializeField] private RectTransform _eatText;
        [SerializeField] private Animator _devilAnimator;
        [SerializeField] private CameraControl _cameraControl;
        [SerializeField] private ParticleSystem _devilCheeseParticle;
        [SerializeField] private GameplayManager _gameplayManager;

        /// <summary>
        /// The running prompt-text coroutine is kept here so CompetitionEnded can stop it before
        /// showing the winner text.
        /// </summary>
        private IEnumerator _textAppear;
        private Vector3 _playerCheeseTarget;
        private Vector3 _devilCheeseTarget;
        private Vector3 _cheeseScale;
        /// <summary>
        /// True only from the moment the cheeses land until a zero bite count is seen; Update does
        /// nothing while it is false.
        /// </summary>
        private bool _competitionInProgress = false;
        private bool _cheeseActivated = false;
        private const int _maxCheeseBiteCount = 25;
        private int _playerCheeseBitesLeft;
        private int _devilCheeseBitesLeft;
        private float _tableSurfaceYPosition;
        /// <summary>
        /// Starts true, so the devil takes no bite until Update has passed through the second half
        /// of a two-second window and cleared it.
        /// </summary>
        private bool _devilAteSomeCheeseRecently = true;

        public override void AskForInput()
        {
            _playerCheeseBitesLeft = _maxCheeseBiteCount;
            _devilCheeseBitesLeft = _maxCheeseBiteCount;
            _playerCheeseTransform.localScale = _cheeseScale;
            _devilCheeseTransform.localScale = _cheeseScale;
            _cheeseActivated = true;
            StartCoroutine(CheeseAppear());
        }

        /// <summary>
        /// Piecewise parabolas that map 0 to 0 and 1 to 1 with rebounds in between. The "x -="
        /// inside each expression shifts x before it is multiplied again, so each branch squares
        /// the shifted value. For example, x = 0.5 falls in the second branch, shifts to about
        /// -0.045 and returns 0.765625.
        /// </summary>
        private float EaseOutBounceThatINickedFromTheInterwebs(float x)
        {   
            var d1 = 2.75f;
            var n1 = 7.5625f;

            if (x < 1 / d1)
            {
                return n1 * x * x;
            }
            else if (x < 2 / d1)
            {
                return n1 * (x -= 1.5f / d1) * x + 0.75f;
            }
            else if (x < 2.5 / d1)
            {
                return n1 * (x -= 2.25f / d1) * x + 0.9375f;
            }
            else
            {
                return n1 * (x -= 2.625f / d1) * x + 0.984375f;
            }

        }

        /// <summary>
        /// True from AskForInput until CompetitionEnded begins.
        /// </summary>
        public bool CheeseAlert() 
        {
            if (_cheeseActivated) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Quarter-circle curve sqrt(1 - (x - 1)^2): 0 maps to 0, 0.5 to about 0.866 and 1 to 1.
        /// </summary>
        private float EaseOutCircThatIAlsoNickedFromTheInterwebs(float x)
        {
            return Mathf.Sqrt(1 - Mathf.Pow(x - 1, 2));
        }

        /// <summary>
        /// Drops each cheese from 5 units above its target over about one second of progress. The
        /// devil's progress runs 1.1 times faster, and Vector3.Lerp clamps its factor at 1, so that
        /// cheese lands near progress 0.91 and stays put. The loop exits before progress 1 is
        /// evaluated, so positions are snapped to the targets afterwards.
        /// </summary>
        private IEnumerator CheeseAppear()
        {
            var progress = 0.0f;
            while (progress < 1.0f)
            {
                _playerCheeseTransform.position = Vector3.Lerp(_playerCheeseTarget + 5 * Vector3.up, _playerCheeseTarget, EaseOutBounceThatINickedFromTheInterwebs(progress));
                _devilCheeseTransform.position = Vector3.Lerp(_devilCheeseTarget + 5 * Vector3.up, _devilCheeseTarget, EaseOutBounceThatINickedFromTheInterwebs(progress * 1.1f));
                progress += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            _playerCheeseTransform.position = _playerCheeseTarget;
            _devilCheeseTransform.position = _devilCheeseTarget;
            _competitionInProgress = true;
            _cameraControl.SetCameraMode(CameraMode.CheeseEatingCompetition);
            _textAppear = TextAppear(_eatThatCheese.GetLocalizedString());
            
            StartCoroutine(_textAppear);
        }

        /// <summary>
        /// Stretches the text's X scale in with the bounce curve over about a second, holds it for
        /// 1.5 seconds, then shrinks it with the mirrored curve and ends at zero scale. Progress
        /// grows only after each yield, so the first frame shows X scale 0.
        /// </summary>
        private IEnumerator TextAppear(string text)
        {
            Debug.Log(text);

            _eatTextText.text = text;

            var progress = 0.0f;
            while (progress < 1.0f)
            {
                _eatText.localScale = new Vector3(EaseOutBounceThatINickedFromTheInterwebs(progress), 1.0f, 1.0f);
                yield return null;
                progress += Time.deltaTime;
            }
            progress = 0;

            yield return new WaitForSeconds(1.5f);

            while (progress < 1.0f)
            {
                _eatText.localScale = new Vector3(1.0f - EaseOutBounceThatINickedFromTheInterwebs(progress), 1.0f, 1.0f);
                yield return null;
                progress += Time.deltaTime;
            }
            _eatText.localScale = Vector3.zero;
        }

        private void Start()
        {
            // The scene position is treated as a parked spot, and each cheese's contest target
            // lies 1000 units below it.
            _playerCheeseTarget = _playerCheeseTransform.position - 1000 * Vector3.up;
            _devilCheeseTarget = _devilCheeseTransform.position - 1000 * Vector3.up;
            _cheeseScale = _playerCheeseTransform.localScale;
            // The table height is the bottom face of a full-size player cheese at its target;
            // Update keeps each shrinking cheese resting on it.
            _tableSurfaceYPosition = _playerCheeseTarget.y - (_cheeseScale.y / 2);
        }

        /// <summary>
        /// Picks the devil's idle animation from DevilHealth: 3 or more, exactly 2, or the no-arms
        /// version otherwise. After two seconds it restores the camera and lifts both cheeses 5
        /// units with the bounce curve. Only then does it raise the result, so listeners hear of it
        /// after the cheeses have left.
        /// </summary>
        private IEnumerator CompetitionEnded(bool devilWon)
        {
            if (!devilWon)
            {
                GameManager.AudioManager.PlayAudioAtLocation(_playerCheeseTarget, EGameSFX._BURP, 1.0f);
            }
            
            _devilCheeseParticle.Stop();
            if (_gameplayManager.DevilHealth >= 3)
            {
                _devilAnimator.Play("D_Idle");
            }
            else
            {
                if (_gameplayManager.DevilHealth == 2)
                {
                    _devilAnimator.Play("D_IdleOneArm");
                }
                else
                {
                    _devilAnimator.Play("D_IdleNoArms");
                }
            }

            var progress = 0.0f;
            _cheeseActivated = false;
            _eatText.localScale = Vector3.zero;
            // Both text coroutines write _eatText.localScale, so the prompt's remaining steps
            // would otherwise fight the winner text.
            StopCoroutine(_textAppear);

            if (devilWon)
            {
                StartCoroutine(TextAppear(_devilWon.GetLocalizedString()));
            }
            else
            {
                StartCoroutine(TextAppear(_playerWon.GetLocalizedString()));
            }
            
            yield return new WaitForSeconds(2.0f);

            _cameraControl.SetCameraMode(CameraMode.Original);

            while (progress < 1.0f)
            {
                _playerCheeseTransform.position = Vector3.Lerp(_playerCheeseTarget, _playerCheeseTarget + 5 * Vector3.up, EaseOutBounceThatINickedFromTheInterwebs(progress));
                _devilCheeseTransform.position = Vector3.Lerp(_devilCheeseTarget, _devilCheeseTarget + 5 * Vector3.up, EaseOutBounceThatINickedFromTheInterwebs(progress * 1.1f));
                progress += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            GiveSpecialInputResult(new int[] { devilWon ? 1 : 0 });
        }

        private void Update()
        {
            if (!_competitionInProgress)
            {
                return;
            }

            var playerCheeseScale = (float)_playerCheeseBitesLeft / _maxCheeseBiteCount;
            var devilCheeseScale = (float)_devilCheeseBitesLeft / _maxCheeseBiteCount;
            // Blends the circular curve toward the linear fraction s with weight s/3 + 0.75, so
            // the cheese shrinks slowly at first and faster near the end. With s = 0.5, circ gives
            // 0.866, the weight is 0.917 and the result is about 0.53. At s = 1 both curves give
            // 1, and at s = 0 the scale is 0.
            _playerCheeseTransform.localScale = _cheeseScale * Mathf.Lerp(EaseOutCircThatIAlsoNickedFromTheInterwebs(playerCheeseScale), playerCheeseScale, playerCheeseScale/3 + 0.75f);
            _devilCheeseTransform.localScale = _cheeseScale * Mathf.Lerp(EaseOutCircThatIAlsoNickedFromTheInterwebs(devilCheeseScale), devilCheeseScale, devilCheeseScale/3 + 0.75f);
            // Y is set to the table height plus half the current height, which keeps each cheese's
            // bottom on the table as it shrinks.
            _playerCheeseTransform.localPosition = new Vector3(_playerCheeseTarget.x, _tableSurfaceYPosition + (_playerCheeseTransform.localScale.y / 2), _playerCheeseTarget.z);
            _devilCheeseTransform.localPosition = new Vector3(_devilCheeseTarget.x, _tableSurfaceYPosition + (_devilCheeseTransform.localScale.y / 2), _devilCheeseTarget.z);

            // The player is checked first, so if both counts hit zero by the same frame the player
            // wins. Clearing the flag keeps the end coroutine from starting twice.
            if (_playerCheeseBitesLeft <= 0 && _competitionInProgress)
            {
                StartCoroutine(CompetitionEnded(false));
                _competitionInProgress = false;
                return;
            }
            else if (_devilCheeseBitesLeft <= 0 && _competitionInProgress)
            {
                StartCoroutine(CompetitionEnded(true));
                _competitionInProgress = false;
                return;
            }

            #region Cheaty shit
            // The devil bites at most once per two-second window. In the first second it bites if
            // the flag is clear and then sets the flag, and the second second clears it, so 25
            // bites take about 50 seconds.
            if (Time.time % 2 < 1)
            {
                if (!_devilAteSomeCheeseRecently)
                {
                    if (_gameplayManager.DevilHealth >= 3)
                    {
                        _devilAnimator.Play("D_Eat");
                    }
                    else
                    {
                        if (_gameplayManager.DevilHealth == 2)
                        {
                            _devilAnimator.Play("D_EatOneArm");
                        }
                        else
                        {
                            _devilAnimator.Play("D_EatNoArms");
                        }
                    }
                    _devilAteSomeCheeseRecently = true;
                    _devilCheeseBitesLeft--;
                    _devilCheeseParticle.Play();
                }
            }
            else
            {
                _devilAteSomeCheeseRecently = false;
            }
            #endregion

            // Each key press is one player bite; the third sound argument is drawn at random
            // between 0.8 and 1.2.
            if (Input.anyKeyDown)
            {
                GameManager.AudioManager.PlayAudioAtLocation(_playerCheeseTarget, EGameSFX._OM_NOM, Random.Range(0.8f, 1.2f));
                _playerCheeseBitesLeft--;
            }
        }
    }
}
