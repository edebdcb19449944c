/*
 * Stretches a fill part between two marker transforms every frame. Both markers are read in this
 * object's local x, the fill is scaled to their distance and centered between them. For example,
 * markers at -0.3 and 0.1 give width 0.4 centered at -0.1.
 */
using UnityEngine;

namespace CwtD
{
    public class SliderFill : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private Transform _left, _right;

        [SerializeField]
        private Transform _fillPart;

        #endregion

        // Private Methods

        #region Private Methods

        private void Update()
        {
            float leftPos = transform.InverseTransformPoint(_left.position).x;
            float rightPos = transform.InverseTransformPoint(_right.position).x;

            _fillPart.localScale = new Vector3(Mathf.Abs(leftPos - rightPos), _fillPart.localScale.y, _fillPart.localScale.z);
            _fillPart.localPosition = new Vector3((leftPos + rightPos) / 2, _fillPart.localPosition.y, _fillPart.localPosition.z);
        }

        #endregion
    }
}
