// The SplashScreen scene: a line of text, then the main menu after a delay or at a key.
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        public static void BuildSplashScreen()
        {
            GameObject splash = Make.Object("SplashScreen");
            Make.Add<PersistentCheck>(splash, ("_whatTheGameStateShouldBe", GameState.SplashScreen));
            TextMeshPro text = Make.Text(Make.Object("SplashText", splash.transform, new Vector3(0f, 0f, 3f)));
            Make.Add<GenericLocalisation>(splash, ("_strings", new[] { new LocalizedString("UI", "SplashText") }), ("_texts", new[] { text }));
            Make.Add<SplashScreenDelay>(splash, ("_delayUntilMainMenu", 3f));
        }
    }
}
