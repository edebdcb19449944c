/*
 * Types a description into a TextMeshPro one character at a time by scaling each glyph's quad out
 * from its center. SetText lays out the text, caches the full-size vertex positions, collapses
 * every visible glyph and restarts the reveal coroutine, stopping any running one first. Each
 * frame the coroutine keeps glyphs past the progress hidden and grows the current glyph with a
 * small vertical wobble. It shows earlier glyphs at full size and advances _textSpeed characters
 * per second. Every glyph change rebuilds its corners from the cache, so repeated calls do not
 * accumulate.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace CwtD
{
    public class SpecialCardDescription : MonoBehaviour
    {
        #region Variables

        [SerializeField] private TextMeshPro _text;

        /// <summary>
        /// Characters revealed per second.
        /// </summary>
        [SerializeField] private float _textSpeed = 100f;

        /// <summary>
        /// Vertex positions of the current text at full size, used as the fixed reference for
        /// scaling.
        /// </summary>
        private TMP_MeshInfo[] _cachedMeshInfo;

        private IEnumerator _textSettingCoroutine;

        #endregion

        // Public Methods

        #region Public Methods

        public void SetText(string text)
        {
            _text.text = text;
            _text.ForceMeshUpdate();
            // Taken right after ForceMeshUpdate so the cache matches the new text's layout.
            _cachedMeshInfo = _text.textInfo.CopyMeshInfoVertexData();

            for (int i = 0; i < _text.text.Length; i++)
            {
                AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 0f);
            }

            // Stopping the previous reveal keeps two coroutines from writing the same vertices.
            if (_textSettingCoroutine != null)
            {
                StopCoroutine(_textSettingCoroutine);
            }

            _textSettingCoroutine = UpdateText();
            StartCoroutine(_textSettingCoroutine);
        }

        #endregion

        // Private Methods

        #region Private Methods

        private IEnumerator UpdateText()
        {
            float progress = 0f;
            // progress is a fractional character position. At 3.4, characters 4 and up stay
            // hidden, character 3 is at 40% size, and characters 0 to 2 are full.
            while (progress < _text.text.Length)
            {
                for (int i = _text.text.Length - 1; i > progress; i--)
                {
                    AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 0f);
                }
                // The fraction drives both size and wobble: sin(frac × 18) makes almost three
                // up-and-down swings of 0.002 units while the glyph grows.
                AtIndexMoveAndScaleCharacter(characterIndex: (int)progress, positionOffset: 0.002f * Mathf.Sin(progress % 1f * 18f) * Vector2.up, size: progress % 1f);
                for (int i = 0; i < progress - 1f; i++)
                {
                    AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 1f);
                }
                // Scaling by deltaTime keeps the reveal speed independent of frame rate.
                progress += Time.deltaTime * _textSpeed;
                yield return null;
            }

            // The loop exits before the last glyph reaches size 1, so this pass finishes every
            // glyph at full size.
            for (int i = 0; i < _text.text.Length; i++)
            {
                AtIndexMoveAndScaleCharacter(characterIndex: i, positionOffset: Vector2.zero, size: 1f);
            }
        }

        /// <summary>
        /// Invisible characters such as spaces have no quad and are skipped.
        /// </summary>
        private void AtIndexMoveAndScaleCharacter(int characterIndex, Vector3 positionOffset, float size)
        {
            if (!_text.textInfo.characterInfo[characterIndex].isVisible)
                return;
            var meshIndex = _text.textInfo.characterInfo[characterIndex].materialReferenceIndex;
            var vertexIndex = _text.textInfo.characterInfo[characterIndex].vertexIndex;

            var initialVerts = _cachedMeshInfo[meshIndex].vertices;
            var newVerts = _text.textInfo.meshInfo[meshIndex].vertices;

            // The center is the midpoint of the quad's first and third vertices, which TMP places
            // at opposite corners.
            Vector3 offset = (initialVerts[vertexIndex] + initialVerts[vertexIndex + 2]) / 2f + positionOffset;

            // Size 0 collapses all four corners onto the center and 1 restores the cached corner.
            // Both ends get the same offset, so the wobble moves the whole glyph.
            newVerts[vertexIndex] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex] + positionOffset, size);
            newVerts[vertexIndex + 1] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex + 1] + positionOffset, size);
            newVerts[vertexIndex + 2] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex + 2] + positionOffset, size);
            newVerts[vertexIndex + 3] = Vector3.LerpUnclamped(offset, initialVerts[vertexIndex + 3] + positionOffset, size);

            // Set the geometry
            _text.textInfo.meshInfo[meshIndex].mesh.vertices = _text.textInfo.meshInfo[meshIndex].vertices;
            // Only the mesh for this character's material index is re-uploaded.
            _text.UpdateGeometry(mesh: _text.textInfo.meshInfo[meshIndex].mesh, index: meshIndex);
        }

        #endregion
    }
}
