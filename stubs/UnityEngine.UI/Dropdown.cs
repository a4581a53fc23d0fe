// Stand-in for Unity's legacy UnityEngine.UI.Dropdown (engine not shipped): a list of options and the
// chosen index with onValueChanged; the caption image shows the chosen option's. A click only marks the
// list as shown (no item objects are built).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private Sprite m_Image;

            public OptionData() { }

            public Sprite image => m_Image;
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options = new();

            public List<OptionData> options => m_Options;
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new();
        [SerializeField] private DropdownEvent m_OnValueChanged = new();

        private bool _expanded;

        public List<OptionData> options => m_Options.options;

        public DropdownEvent onValueChanged => m_OnValueChanged;

        public int value => m_Value;

        public void RefreshShownValue()
        {
            var data = options.Count > 0 && m_Value >= 0 && m_Value < options.Count ? options[m_Value] : null;
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void Show()
        {
            if (IsActive() && IsInteractable())
                _expanded = true;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
    }
}
