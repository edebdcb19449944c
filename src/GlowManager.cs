using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    /// <summary>
    /// Lowers each glow's intensity when other glows are near it, based on their average distance.
    /// </summary>
    public class GlowManager : MonoBehaviour
    {
        List<CardGlow> _glows;

        public void AddGlow(CardGlow glow)
        {
            if (_glows == null)
            {
                _glows = new List<CardGlow>();
            }

            _glows.Add(glow);
        }
        public void RemoveGlow(CardGlow glow)
        {
            _glows.Remove(glow);
        }

        private void Update()
        {
            if (_glows == null)
            {
                return;
            }

            for (int i = 0; i < _glows.Count; i++)
            {
                float totalProximityIntensity = 0;
                int objectsCounted = 0;
                for (int j = 0; j < _glows.Count; j++)
                {
                    // Only glows closer than 0.2 are counted. The glow itself is at distance 0, so
                    // objectsCounted is always at least 1.
                    float distance = Mathf.Min(.2f, Vector3.Distance(_glows[j].transform.position, _glows[i].transform.position));

                    if (distance != .2f)
                    {
                        // Scaled so a distance of 0.2 would map to 2; closer glows give smaller
                        // values.
                        totalProximityIntensity += distance * 10;
                        objectsCounted++;
                    }
                }

                totalProximityIntensity /= objectsCounted;

                // The floor of 0.2 keeps tightly stacked cards from losing their glow entirely.
                _glows[i].ProximityIntensity = Mathf.Max(.2f, totalProximityIntensity);
            }
        }
    }
}
