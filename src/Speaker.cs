/*
 * Names who can speak a subtitle line; Subtitles voices only Devil.
 */
using UnityEngine;

namespace CwtD
{
    public enum Speaker
    {
        Narrator,
        Devil,
        Fiend1,
        Fiend2,
        Friend1,
        Friend2,
        Gnome
    }
}
