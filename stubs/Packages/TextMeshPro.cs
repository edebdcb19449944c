// Stand-in for the TextMeshPro package (TMPro): keeps the text and lays it out as one quad per visible
// character (no font, no drawing), so scripts can move the vertices of single characters.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_text = "";
        public string text { get => m_text; set => m_text = value ?? ""; }
        public Color color = Color.white;
        [System.NonSerialized] private TMP_TextInfo m_textInfo;
        public TMP_TextInfo textInfo => m_textInfo ??= new TMP_TextInfo();
        private Mesh m_mesh;

        /// <summary>Lays out the text: quads 0.1 wide and high, advancing 0.1 per character, 0.12 per line.</summary>
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            string s = text;
            var chars = new TMP_CharacterInfo[s.Length];
            var verts = new System.Collections.Generic.List<Vector3>();
            float x = 0f, y = 0f;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                chars[i].vertexIndex = verts.Count;
                if (c == '\n') { x = 0f; y -= 0.12f; continue; }
                if (!char.IsWhiteSpace(c))
                {
                    chars[i].isVisible = true;
                    // Corners in TextMeshPro's order: bottom-left, top-left, top-right, bottom-right.
                    verts.Add(new Vector3(x, y, 0f));
                    verts.Add(new Vector3(x, y + 0.1f, 0f));
                    verts.Add(new Vector3(x + 0.1f, y + 0.1f, 0f));
                    verts.Add(new Vector3(x + 0.1f, y, 0f));
                }
                x += 0.1f;
            }
            if (m_mesh == null) m_mesh = new Mesh { name = "TextMeshPro mesh" };
            var info = new TMP_MeshInfo { mesh = m_mesh, vertices = verts.ToArray() };
            m_mesh.vertices = info.vertices;
            m_textInfo = new TMP_TextInfo { characterInfo = chars, meshInfo = new[] { info } };
        }

        public void UpdateGeometry(Mesh mesh, int index)
        {
            m_mesh = mesh;
        }
    }

    public class TextMeshPro : TMP_Text { }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_TextInfo
    {
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { vertices = new Vector3[0] } };

        /// <summary>Copies of the mesh infos with their own vertex arrays.</summary>
        public TMP_MeshInfo[] CopyMeshInfoVertexData()
        {
            var copy = new TMP_MeshInfo[meshInfo.Length];
            for (int i = 0; i < copy.Length; i++)
                copy[i] = new TMP_MeshInfo { mesh = meshInfo[i].mesh, vertices = (Vector3[])meshInfo[i].vertices?.Clone() };
            return copy;
        }
    }

    public struct TMP_CharacterInfo
    {
        public bool isVisible;
        public int materialReferenceIndex;
        public int vertexIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_InputField : MonoBehaviour
    {
        [SerializeField] private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
