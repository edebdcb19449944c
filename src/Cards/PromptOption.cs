/*
 * Holds one prompt choice: its localized text, an image and an index.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD.Cards
{
    [System.Serializable]
    public struct PromptOption
    {
        public LocalizedString PromptText;
        public Texture PromptImage;
        public int Index;
    }
}
