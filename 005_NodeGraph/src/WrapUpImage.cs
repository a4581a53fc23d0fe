/*
 * Makes a moving background look endless. Each LateUpdate, on each axis, once the object has
 * drifted at least one step from its starting position, it is pulled back by whole steps. Running
 * in LateUpdate means this happens after the frame's Update-time movement.
 */
using UnityEngine;

namespace NodeGraph
{
    public class WrapUpImage : MonoBehaviour
    {
        [SerializeField] private float _wrapUpStep;

        private Vector3 _initialPosition;
        private Transform _transform;

        #region Unity Methods

        private void Start()
        {
            _transform = transform;
            _initialPosition = _transform.position;
        }

        private void LateUpdate()
        {
            var position = _transform.position;
            var offset = position - _initialPosition;
            var scale = _transform.lossyScale;
            // The step is scaled by lossyScale, so the wrap distance grows and shrinks with the
            // world scale of the object.
            var step = new Vector2(_wrapUpStep * scale.x, _wrapUpStep * scale.y);

            float x = WrapAxis(offset.x, position.x, step.x);
            float y = WrapAxis(offset.y, position.y, step.y);

            _transform.position = new Vector3(x, y, position.z);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Example: with step 100, offset 250 and position 1250, repeatCount is 2 and the result is
        /// 1050. An offset smaller than one step leaves the position unchanged.
        /// </summary>
        private float WrapAxis(float offset, float position, float step)
        {
            if (Mathf.Abs(offset) < step)
                return position;

            float repeatCount = Mathf.Floor(Mathf.Abs(offset) / step);
            return position - repeatCount * step * Mathf.Sign(offset);
        }

        #endregion
    }
}
