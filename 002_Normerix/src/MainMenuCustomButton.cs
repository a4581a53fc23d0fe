/*
 * Swaps a text label between two localizable strings as the pointer enters and leaves this object,
 * showing the highlight string while hovered and the normal string otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuCustomButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TMP_Text textField;
    [SerializeField] private Normerix.Localization.RawOrLocalizedString normalText;
    [SerializeField] private Normerix.Localization.RawOrLocalizedString highlightText;

    public void OnPointerEnter(PointerEventData eventData)
    {
        textField.SetText(highlightText.Value, true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        textField.SetText(normalText.Value, true);
    }
}
