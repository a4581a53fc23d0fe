using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
    /// <summary>
    /// Компонент, отображающий информационное текстовое сообщение об изменении имющегося датафрейма.
    /// </summary>
    public class InfoText : MonoBehaviour
    {
        // Отображаемый текст.
        [SerializeField]
        private TMP_Text textField;

        /// <summary>
        /// Отображает заданный текст в компоненте.
        /// </summary>
        /// <param name="text">Текст, отображаемый в компоненте.</param>
        public InfoText WithText(string text)
        {
            // Returns this so calls can be chained right after instantiation.
            textField.SetText(text);
            return this;
        }
    }
}
