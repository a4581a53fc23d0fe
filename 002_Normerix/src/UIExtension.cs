/*
 * Extension methods that read a RectTransform's world-space edges from its four corners, which
 * Unity fills in the order bottom-left, top-left, top-right, bottom-right.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIExtension
{
    public static Vector3[] GetCorners(this RectTransform rectTransform)
    {
        // Each call allocates a new four-element array and queries the corners again, so every Min
        // or Max call pays for its own query.
        Vector3[] array = new Vector3[4];
        rectTransform.GetWorldCorners(array);
        return array;
    }

    public static float MaxY(this RectTransform rectTransform)
    {
        return rectTransform.GetCorners()[1].y;
    }

    public static float MinY(this RectTransform rectTransform)
    {
        return rectTransform.GetCorners()[0].y;
    }

    public static float MaxX(this RectTransform rectTransform)
    {
        return rectTransform.GetCorners()[2].x;
    }

    public static float MinX(this RectTransform rectTransform)
    {
        return rectTransform.GetCorners()[0].x;
    }

}
