/*
 * Names the three volume channels: master, music and sound effects.
 */
using UnityEngine;

namespace CwtD
{
    public enum EMixer
    {
        _MASTER_VOLUME,
        _MUSIC_VOLUME,
        _SFX_VOLUME
    }
}
