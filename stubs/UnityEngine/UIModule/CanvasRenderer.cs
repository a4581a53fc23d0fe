// Stand-in for Unity's UnityEngine.CanvasRenderer (engine not shipped): the colour a Graphic's
// cross-fades act on (values only; nothing is drawn).
namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private Color _color = Color.white;

        public void SetAlpha(float alpha) => _color.a = alpha;
    }
}
