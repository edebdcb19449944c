/*
 * Base for special choices: a subclass starts a request in AskForInput and reports an int array
 * through GiveSpecialInputResult, which raises SpecialInputResult if anyone subscribed.
 */
using UnityEngine;

namespace CwtD
{
    public abstract class SpecialInput : MonoBehaviour
    {
        public delegate void SpecialInputResultEvent(int[] result);
        public event SpecialInputResultEvent SpecialInputResult;

        public abstract void AskForInput();

        protected void GiveSpecialInputResult(int[] result)
        {
            SpecialInputResult?.Invoke(result);
        }
    }
}
