// The AITester scene: a bench of six devil and six player cards, each with its tableness and icon
// texts; its UI buttons call the AITester (ToggleCardTableness N, SwitchCardIcon N, AskTheDevilForAnExecutiveOpinion).
using TMPro;
using UnityEngine;

namespace CwtD.Example
{
    public static partial class Scenes
    {
        public static void BuildAITester()
        {
            GameObject bench = Make.Object("AITester");
            Texture rock = Make.Asset<Texture>("RockIcon"), paper = Make.Asset<Texture>("PaperIcon"), scissors = Make.Asset<Texture>("ScissorsIcon");
            var devilCards = new CardGameobject[6];
            var pcCards = new CardGameobject[6];
            var tableness = new TextMeshProUGUI[12];
            var icons = new TextMeshProUGUI[12];
            for (int i = 0; i < 12; i++)
            {
                string name = (i < 6 ? "AIDevilCard" : "AIPlayerCard") + (i % 6 + 1);
                GameObject go = Make.Object(name, bench.transform, new Vector3((i % 6 - 2.5f) * 0.3f, i < 6 ? 0.5f : -0.5f, 3f));
                CardGameobject card = Make.Add<CardGameobject>(go, ("_cardIcon", Make.Add<CardIcon>(go, ("_renderer", go.AddComponent<MeshRenderer>()))),
                    ("_rockTexture", rock), ("_paperTexture", paper), ("_scissorsTexture", scissors));
                (i < 6 ? devilCards : pcCards)[i % 6] = card;
                tableness[i] = Label(name + "Tableness", go.transform, -0.15f, "OnTable? : FALSE");
                icons[i] = Label(name + "Icon", go.transform, -0.2f, "Icon : ROCK");
            }
            Make.Add<AITester>(bench, ("_devilCards", devilCards), ("_pcCards", pcCards), ("_tablenessText", tableness), ("_cardIconText", icons));
        }

        /// <summary>A UI text under parent.</summary>
        private static TextMeshProUGUI Label(string name, Transform parent, float y, string text)
        {
            var label = Make.Object(name, parent, new Vector3(0f, y, 0f)).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }
    }
}
