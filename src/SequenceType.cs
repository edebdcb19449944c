/*
 * Names the step kinds a sequence is built from, from start point to end point.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD
{
    public enum SequenceType
    {
        StartPoint,
        Timeline,
        Condition,
        Prompt,
        Game,
        CheckFlag,
        SetFlag,
        EndPoint
    }
}
