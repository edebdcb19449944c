// The CutsceneDeveloperMenu scene, loaded beside MainScene when it is opened directly: the list of
// sequences, the save counters and two buttons. Its UI buttons call the CutsceneDeveloperMenu
// (SequencesKeepPlayingPressed, StartGameNormal) or a listed copy (call SequenceButton(Clone)#N Pressed).
using TMPro;
using UnityEngine;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        public static void BuildCutsceneDeveloperMenu()
        {
            GameObject root = Make.Object("CutsceneDeveloperMenu");
            GameObject menuParent = Make.Object("DeveloperMenuPanel", root.transform);
            Transform list = Make.Object("SequenceButtonList", menuParent.transform).transform;

            // The template stays active: a copy of an inactive one would be inactive too, and
            // GetComponentInChildren would not find its text. It sits apart from the list, blank.
            GameObject buttonBase = Make.Object("SequenceButton", menuParent.transform);
            buttonBase.AddComponent<TextMeshProUGUI>();
            Make.Add<CutsceneDeveloperMenuSequenceButton>(buttonBase);

            TMP_InputField Field(string name, float y)
            {
                GameObject field = Make.Object(name, menuParent.transform, new Vector3(0.5f, y, 0f));
                return Make.Add<TMP_InputField>(field);
            }
            Label("StartNormallyButton", menuParent.transform, -0.5f, "Start normally");
            Make.Add<CutsceneDeveloperMenu>(root, ("_menuParent", menuParent), ("_buttonBase", buttonBase), ("_buttonListContent", list),
                ("_playerLimbCountField", Field("PlayerLimbCountField", 0.25f)), ("_friend1LimbCountField", Field("Friend1LimbCountField", 0.15f)),
                ("_friend2LimbCountField", Field("Friend2LimbCountField", 0.05f)), ("_lostLimbsField", Field("LostLimbsField", -0.05f)),
                ("_deadFriendsField", Field("DeadFriendsField", -0.15f)), ("_gamesPlayedField", Field("GamesPlayedField", -0.25f)),
                ("_sequencesKeepPlayingButtonText", Label("KeepPlayingButton", menuParent.transform, -0.4f, "Keep playing sequences? : TRUE")));
        }
    }
}
