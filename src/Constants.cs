/*
 * Shared names and values: pool size, save file name, Resources and asset paths, scene names and
 * settings keys, plus the colour tint for each card colour and the Masterpiece texture.
 */
using UnityEngine;

namespace CwtD
{
    public class Constants
    {
        public const int PoolSize_AudioSFX = 32;

        public const string PCSaveFileName = "CwtD.save";

        // Paths
        public const string CardDBAssetsPath = "Assets/Resources/CardDB.asset";
        /// <summary>
        /// Resources paths are relative to a Resources folder and carry no file extension; CardDB
        /// loads its asset through this one.
        /// </summary>
        public const string CardDBResourcesPath = "CardDB";

        public const string CutsceneDBAssetsPath = "Assets/Resources/CutsceneDB.asset";
        public const string CutsceneDBResourcesPath = "CutsceneDB";

        public const string CardNumberPath = "Prefabs/CardNumber";
        public const string CardObjectPath = "Prefabs/Card";
        public const string SpecialCardObjectPath = "Prefabs/SpecialCard";
        /// <summary>
        /// Loaded by Card when no number sprite applies.
        /// </summary>
        public const string NothingSpritePath = "Nothing";

        // Scenes
        public const string PersistentSceneName = "Persistent";
        public const string SplashScreenSceneName = "SplashScreen";
        public const string MainSceneName = "MainScene";
        public const string MainMenuSceneName = "MainMenu";

        // Settings
        public const string Language = "Language";
        public const string MasterVolume = "MasterVolume";
        public const string MusicVolume = "MusicVolume";
        public const string SfxVolume = "SfxVolume";

        public static Color GetColor(CardColor cardColor)
        {
            // Dark grey, about 0.17 per channel, for any colour without a case below.
            Color result = new Color(43f / 255f, 43f / 255f, 43f / 255f);

            switch (cardColor)
            {
                case CardColor.Red:
                    result = new Color(113f / 255f, 0, 1f / 255f);
                    break;
                case CardColor.Green:
                    result = new Color(20f / 255f, 74f / 255f, 38f / 255f);
                    break;
                case CardColor.Blue:
                    result = new Color(29f / 255f, 43f / 255f, 68f / 255f);
                    break;
                case CardColor.Yellow:
                    // The only light tint; the others stay under about 0.45 per channel.
                    result = new Color(255f / 255f, 199f / 255f, 107f / 255f);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Calls Resources.Load on each access instead of holding the texture in a field.
        /// </summary>
        public static Texture Masterpiece
        {
            get
            {
                return (Texture)Resources.Load("Masterpiece");
            }
        }
    }
}
