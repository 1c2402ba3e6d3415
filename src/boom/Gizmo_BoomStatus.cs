/*
 * Draws the collar's charge as a 140-by-75 panel. A bar in the lower half of the padded area fills
 * in proportion to Energy over EnergyMax, with a tooltip over it.
 */
using UnityEngine;
using Verse;

namespace Boom
{
    [StaticConstructorOnStartup]
    public class Gizmo_BoomStatus : Gizmo
    {
        public CompBombNecklace necklace;

        public Gizmo_BoomStatus()
        {
            // The negative order sorts this gizmo ahead of the default-ordered ones.
            Order = -100f;
        }

        public override float GetWidth(float maxWidth)
        {
            return 140f;
        }

        public override GizmoResult GizmoOnGUI(Vector2 topLeft, float maxWidth, GizmoRenderParms parms)
        {
            Rect rect = new Rect(topLeft.x, topLeft.y, GetWidth(maxWidth), 75f);
            Rect innerRect = rect.ContractedBy(6f);
            Widgets.DrawWindowBackground(rect);
            Text.Font = GameFont.Tiny;
            Rect barRect = innerRect;
            // The bar takes the lower half of the area inside the 6-pixel padding.
            barRect.yMin = innerRect.y + innerRect.height / 2f;
            // Example: a charge of 5 out of 10 fills half the bar. Because the empty texture is
            // clear, the drained part shows the window background.
            float fillPercent = necklace.Energy / necklace.EnergyMax;
            Widgets.FillableBar(barRect, fillPercent, FullShieldBarTex, EmptyShieldBarTex, doBorder: false);
            Text.Font = GameFont.Small;
            Text.Anchor = TextAnchor.MiddleCenter;

            // Restores the global text anchor so later GUI drawing is not affected.
            Text.Anchor = TextAnchor.UpperLeft;
            TooltipHandler.TipRegion(innerRect, "ShieldPersonalTip".Translate());

            return new GizmoResult(GizmoState.Clear);
        }

        private static readonly Texture2D FullShieldBarTex = SolidColorMaterials.NewSolidColorTexture(new Color(0.2f, 0.2f, 0.24f));
        private static readonly Texture2D EmptyShieldBarTex = SolidColorMaterials.NewSolidColorTexture(Color.clear);
    }
}
