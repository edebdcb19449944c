/*
 * Button clone whose Menu and Sequence the developer menu fills; Pressed hands the sequence back
 * to that menu.
 */
using UnityEngine;

namespace CwtD
{
    public class CutsceneDeveloperMenuSequenceButton : MonoBehaviour
    {
        public CutsceneDeveloperMenu Menu;
        public Sequence Sequence;

        public void Pressed()
        {
            Menu.PressedSequenceButton(Sequence);
        }

    }
}
