/*
 * Checks in the running engine how GlowManager sets each CardGlow's ProximityIntensity: two glows
 * 0.1 apart each read 1, while a glow 5 units from every other reads 2.
 */
using UnityEngine;
using Xunit;

namespace CwtD.Tests
{
    /// <summary>GlowManager dims each card glow by the mean distance of the other glows within 0.2.</summary>
    [Collection("Engine")]
    public class GlowManagerTests
    {
        [Fact]
        public void NearGlowsDimEachOtherAndALoneGlowStaysBright()
        {
            CardGlow near = null, neighbour = null, alone = null;
            // Each glow gets its own object, with a new MeshRenderer passed to the component under
            // the field name _renderer.
            CardGlow Glow(string name, Vector3 position)
            {
                GameObject go = Rig.Obj(name, null, position);
                return Rig.Add<CardGlow>(go, ("_renderer", go.AddComponent<MeshRenderer>()));
            }
            Rig.Play(() =>
            {
                Rig.Obj("GlowManager").AddComponent<GlowManager>();
                near = Glow("Near", Vector3.zero);
                neighbour = Glow("Neighbour", new Vector3(0.1f, 0f, 0f));
                alone = Glow("Alone", new Vector3(5f, 0f, 0f));
            });
            // Intensities are read only after two frames, once the manager has run with all three
            // glows in place.
            Rig.Frames(2);
            Assert.Equal(1f, near.ProximityIntensity, 3);
            Assert.Equal(1f, neighbour.ProximityIntensity, 3);
            Assert.Equal(2f, alone.ProximityIntensity, 3);
        }
    }
}
