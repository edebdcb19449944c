/*
 * Invokes one of an inspector-configured list of UnityEvents by index; an index outside the list
 * throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CwtD
{
    public class MethodCaller : MonoBehaviour
    {
        [SerializeField]
        private List<UnityEvent> _methods;

        public void InvokeMethod(int listIndex)
        {
            _methods[listIndex].Invoke();
        }
    }
}
