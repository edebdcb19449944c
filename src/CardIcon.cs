/*
 * Swaps the texture on a mesh through a queued half-second transition: distortion ramps up, the
 * next texture goes in at the peak, and distortion ramps back down. SetTextureInstant replaces the
 * texture with no transition, and whichever setter runs first creates the property block and
 * queue.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class CardIcon : MonoBehaviour
    {
        [SerializeField] private MeshRenderer _renderer;

        private MaterialPropertyBlock _mpb;

        private float _duration = 0;
        private List<Texture> _newTexture;

        private void Initialize()
        {
            _newTexture = new List<Texture>();

            _mpb = new MaterialPropertyBlock();
            _renderer.GetPropertyBlock(_mpb);
        }

        private void SetTextureProperty(Texture value)
        {
            _mpb.SetTexture("_MainTex", value);
            _renderer.SetPropertyBlock(_mpb);
        }

        private void SetDistortionProperty(float value)
        {
            _mpb.SetFloat("_Distortion", value);
            _renderer.SetPropertyBlock(_mpb);
        }


        public void SetTextureInstant(Texture texture)
        {
            if (_mpb == null) { Initialize(); }
            SetTextureProperty(texture);
        }

        public void SetTexture(Texture texture)
        {
            if (_mpb == null) { Initialize(); }
            _newTexture.Add(texture);
        }

        private void Update()
        {
            if (_duration > 0)
            {
                // Same easing as CardGlow, 0 at duration 1 and 1 at 0. Doubling maps each half to
                // 0..1, so duration 0.75 gives about 0.15 and a distortion of about 0.29.
                float interpolater = 1 - ((Mathf.Sin((_duration - .5f) * Mathf.PI) / 2) + .5f);

                if (_duration > .5f)
                {
                    SetDistortionProperty(Mathf.Lerp(0, 1, interpolater * 2));
                }
                else
                {
                    // The texture is set on every frame of the second half, not just once.
                    SetTextureProperty(_newTexture[0]);
                    SetDistortionProperty(Mathf.Lerp(1, 0, (interpolater * 2)-1));
                }
                
                _duration -= Time.deltaTime * 2;

                if (_duration <= 0)
                {
                    SetDistortionProperty(0);
                    _newTexture.RemoveAt(0);
                }
            }

            // Checked after the running transition, so the next queued texture starts on the same
            // frame the last one ends; the null check covers frames before any setter has run.
            if (_newTexture != null && _duration <= 0 && _newTexture.Count > 0)
            {
                _duration = 1;
            }
        }
    }
}
