/*
 * Switches the on-screen helper icons between two sprites and shows or hides the related info
 * panels, where a true value selects the first sprite of each pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelperView : MonoBehaviour
{
    [SerializeField]
    private RectTransform info1;
    [SerializeField]
    private RectTransform info2;
    [SerializeField]
    private RectTransform info3;
    [SerializeField]
    private Image photo;
    [SerializeField]
    private Image inspection;
    [SerializeField]
    private Image dialogueHistory;

    [SerializeField]
    private Sprite photo1;
    [SerializeField]
    private Sprite photo2;
    [SerializeField]
    private Sprite inspection1;
    [SerializeField]
    private Sprite inspection2;
    [SerializeField]
    private Sprite dialogueHistory1;
    [SerializeField]
    private Sprite dialogueHistory2;

    public void SetInspectionHelper(bool value)
    {
        inspection.sprite = value
            ? inspection1
            : inspection2;

        // The inspection helper also toggles the info1 panel along with its icon.
        info1.gameObject.SetActive(value);
    }
    
    public void SetPhotoHelper(bool value)
    {
        photo.sprite = value
            ? photo1
            : photo2;

        // Photo mode drives two panels, info2 and info3, together.
        info2.gameObject.SetActive(value);
        info3.gameObject.SetActive(value);
    }

    public void SetDialogueHistoryHelper(bool value)
    {
        // Only swaps the sprite, since no info panel is tied to dialogue history.
        dialogueHistory.sprite = value
            ? dialogueHistory1
            : dialogueHistory2;
    }
}
