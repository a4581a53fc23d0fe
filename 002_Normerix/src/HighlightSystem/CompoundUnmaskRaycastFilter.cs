using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

namespace HighlightSystem
{
    /// <summary>
    /// ICanvasRaycastFilter, поддерживающий несколько Unmask.
    /// Луч проходит сквозь элемент в точках, лежащих внутри любого из прямоугольников Unmask.
    /// </summary>
    public class CompoundUnmaskRaycastFilter : MonoBehaviour, ICanvasRaycastFilter
    {
        /// <summary>
        /// A Unmask is added only through AddUnmask, which skips null and duplicate entries.
        /// </summary>
        [Tooltip("Список компонентов Unmask. Луч проходит через все не замаскированные прямоугольники.")]
        [SerializeField] private List<Unmask> m_TargetUnmasks = new ();

        /// <summary>Список текущих Unmask (только для чтения).</summary>
        public IReadOnlyList<Unmask> TargetUnmasks => m_TargetUnmasks;

        /// <summary>Добавляет Unmask в список.</summary>
        public void AddUnmask(Unmask unmask)
        {
            if (unmask != null && !m_TargetUnmasks.Contains(unmask))
            {
                m_TargetUnmasks.Add(unmask);
            }
        }

        /// <summary>Удаляет Unmask из списка.</summary>
        public bool RemoveUnmask(Unmask unmask)
        {
            return m_TargetUnmasks.Remove(unmask);
        }

        /// <summary>Очищает список всех Unmask.</summary>
        public void ClearUnmasks()
        {
            m_TargetUnmasks.Clear();
        }

        /// <summary>
        /// Returning false lets the ray pass through this element to whatever lies beneath.
        /// Returning true blocks it.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // Если фильтр выключен или список пуст — луч всегда попадает в элемент.
            if (!isActiveAndEnabled || m_TargetUnmasks == null || m_TargetUnmasks.Count == 0)
                return true;

            // Проверяем каждый Unmask: если точка внутри хотя бы одного — пропускаем луч сквозь элемент.
            foreach (var unmask in m_TargetUnmasks)
            {
                // Catches both null entries and Unity objects that were destroyed while still in
                // the list.
                if (!unmask) continue;

                // Учитываем только включённые Unmask.
                if (!unmask.isActiveAndEnabled) continue;

                var rt = unmask.transform as RectTransform;
                if (rt == null) continue;

                // A null camera is used for Screen Space Overlay canvases, which need the
                // camera-less overload.
                bool inside = eventCamera
                    ? RectTransformUtility.RectangleContainsScreenPoint(rt, sp, eventCamera)
                    : RectTransformUtility.RectangleContainsScreenPoint(rt, sp);

                if (inside)
                {
                    // Найден Unmask, содержащий точку — луч проходит насквозь.
                    return false;
                }
            }

            // The point lies outside every active Unmask, so the element catches the click.
            return true;
        }

        private void OnEnable()
        {
        }
    }
}
