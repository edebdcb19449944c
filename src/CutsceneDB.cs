/*
 * ScriptableObject asset whose sequence list CutsceneManager loads from Resources at Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class CutsceneDB : ScriptableObject
    {
        [HideInInspector]
        public List<Sequence> Sequences;
    }
}
