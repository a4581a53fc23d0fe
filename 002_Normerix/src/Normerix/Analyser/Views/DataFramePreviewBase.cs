/*
 * Base for components that display a Daany DataFrame, letting the prefab set hold any kind of
 * preview.
 */
using Daany;
using UnityEngine;

namespace Normerix.Analyser.Views
{
    public abstract class DataFramePreviewBase : MonoBehaviour
    {
        public abstract void SetDataFrame(DataFrame dataFrame);
    }
}
