// The PreAlphaMenu scene: a swaying title and three UI buttons that call the PreAlphaMainMenu
// (GoTo2DProto, GoTo3DPreview, Quit).
using UnityEngine;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        public static void BuildPreAlphaMenu()
        {
            GameObject menu = Make.Object("PreAlphaMenu");
            Make.Add<PreAlphaMainMenu>(menu);

            // PreAlphaTitle sways its parent.
            GameObject pivot = Make.Object("PreAlphaTitlePivot", null, new Vector3(0f, 1f, 0f));
            GameObject title = Make.Object("PreAlphaTitle", pivot.transform);
            Make.Text(title, "Pre-alpha");
            Make.Add<PreAlphaTitle>(title);

            Label("2DPrototypeButton", menu.transform, 0.2f, "2D prototype");
            Label("3DPreviewButton", menu.transform, 0f, "3D preview");
            Label("QuitButton", menu.transform, -0.2f, "Quit");
        }
    }
}
