// Stand-in for TextMesh Pro's font asset types (package not served): named assets a text refers to.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Asset : ScriptableObject
    {
    }

    public class TMP_FontAsset : TMP_Asset
    {
    }
}
