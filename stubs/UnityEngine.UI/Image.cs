// Stand-in for Unity's UnityEngine.UI.Image and RawImage (engine not shipped): the sprite or texture
// an element shows (values only; nothing is drawn).
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }

        // ILayoutElement: an image asks for no particular size.
        public virtual float minWidth => 0f;

        public virtual float preferredWidth => 0f;

        public virtual float flexibleWidth => -1f;

        public virtual float minHeight => 0f;

        public virtual float preferredHeight => 0f;

        public virtual float flexibleHeight => -1f;

        public virtual int layoutPriority => 0;
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get => m_Texture; set => m_Texture = value; }
    }
}
