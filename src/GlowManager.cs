/*
 * Keeps the enabled CardGlow components and each frame sets every glow's ProximityIntensity from
 * how near the others are, comparing every pair.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CwtD
{
    public class GlowManager : MonoBehaviour
    {
        List<CardGlow> _glows;

        /// <summary>
        /// The list is created on first registration, and Update does nothing until then.
        /// </summary>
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
                    // Only other glows closer than 0.2 are counted.
                    float distance = Mathf.Min(.2f, Vector3.Distance(_glows[j].transform.position, _glows[i].transform.position));

                    // Skips itself and any glow clamped to 0.2; each near glow adds ten times its
                    // distance, so closer glows lower the average.
                    if (distance != .2f && j != i)
                    {
                        totalProximityIntensity += distance * 10;
                        objectsCounted++;
                    }
                }

                // A glow with no other near it gets the full 2.
                totalProximityIntensity = objectsCounted == 0 ? 2f : totalProximityIntensity / objectsCounted;

                // One neighbour at 0.05 gives 0.5; at 0.01 the result of 0.1 is raised to the 0.2
                // floor.
                _glows[i].ProximityIntensity = Mathf.Max(.2f, totalProximityIntensity);
            }
        }
    }
}
