// A stand-in for the RimWorld game's interface and the Unity engine: plain types that the Boom mod's
// gizmo draws with. Widgets.FillableBar and TooltipHandler.TipRegion keep what they were last given.
using UnityEngine;

namespace UnityEngine
{
    public struct Vector2(float x, float y) { public float x = x, y = y; }

    public struct Rect(float x, float y, float width, float height)
    {
        public float x = x, y = y, width = width, height = height;

        public float yMin
        {
            get => y;
            set { height += y - value; y = value; }
        }
    }

    /// <summary>
    /// Unlike Unity's Color, which has an alpha channel, this one has only red, green and blue, so
    /// clear is just zero in each.
    /// </summary>
    public record struct Color(float r, float g, float b)
    {
        public static Color clear => new();
    }

    public class Texture2D { }

    public enum TextAnchor { UpperLeft, MiddleCenter }
}

namespace Verse
{
    public enum GameFont { Tiny, Small }
    public enum GizmoState { Clear }
    public struct GizmoRenderParms { }
    public struct GizmoResult(GizmoState state) { public GizmoState State = state; }

    public abstract class Gizmo
    {
        public float Order;
        public abstract float GetWidth(float maxWidth);
        public abstract GizmoResult GizmoOnGUI(Vector2 topLeft, float maxWidth, GizmoRenderParms parms);
    }

    public static class Widgets
    {
        public static float lastFillPercent;
        /// <summary>
        /// Draws nothing here, where the game paints a window background.
        /// </summary>
        public static void DrawWindowBackground(Rect rect) { }
        public static void FillableBar(Rect rect, float fillPercent, Texture2D fillTex, Texture2D bgTex, bool doBorder) =>
            lastFillPercent = fillPercent;
    }

    public static class Text
    {
        public static GameFont Font;
        public static TextAnchor Anchor;
    }

    public static class TooltipHandler
    {
        public static string lastTip;
        public static void TipRegion(Rect rect, string tip) => lastTip = tip;
    }

    public static class SolidColorMaterials
    {
        public static Texture2D NewSolidColorTexture(Color color) => new();
    }

    public static class GenUI
    {
        public static Rect ContractedBy(this Rect rect, float margin) =>
            new(rect.x + margin, rect.y + margin, rect.width - 2f * margin, rect.height - 2f * margin);
    }

    public static class Translator
    {
        // The stand-in has no language data: a key translates to itself.
        public static string Translate(this string key) => key;
    }
}
