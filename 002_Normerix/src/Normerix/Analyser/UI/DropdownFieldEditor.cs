using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
	/// <summary>
	/// Компонент редактирования аспекта.
	/// </summary>
	public class DropdownFieldEditor : FieldEditorBase<int, DropdownFieldEditor>
	{
		// Компоненты редактирования аспекта.
		[SerializeField]
		private TMP_Text titleField;

		[SerializeField]
		private TMP_Dropdown dropdown;

		/// <summary>
		/// Установить заголовок.
		/// </summary>
		public DropdownFieldEditor SetTitle(string title)
		{
			if (string.IsNullOrEmpty(title))
			{
				titleField.gameObject.SetActive(false);
			}
			else
			{
				titleField.gameObject.SetActive(true);
				titleField.text = title;
			}

			return this;
		}

		/// <summary>
		/// Установить значение аспекта.
		/// </summary>
		public override DropdownFieldEditor SetValue(int value)
		{
			// Clamps into the option range, e.g. with 3 options a value of 7 becomes 2 and -1
			// becomes 0. With no options the upper bound is -1, which clamps to -1.
			dropdown.SetValueWithoutNotify(Mathf.Clamp(value, 0, dropdown.options.Count - 1));
			// Needed so the caption shows the new selection, since it was set without
			// notification.
			dropdown.RefreshShownValue();
			return this;
		}

		/// <summary>
		/// Задать опции выбора.
		/// </summary>
		/// <param name="options">Возможные варианты.</param>
		/// <param name="currentValue">Выбранное значение.</param>
		public DropdownFieldEditor SetOptions(string[] options, int currentValue = 0)
		{
			SetOptions(new List<string>(options), currentValue);
			return this;
		}

		/// <summary>
		/// Задать опции выбора.
		/// </summary>
		/// <param name="options">Возможные варианты.</param>
		/// <param name="currentValue">Выбранное значение.</param>
		public DropdownFieldEditor SetOptions(List<string> options, int currentValue = 0)
		{
			// Options are replaced rather than appended, and the selection is applied only after
			// the new list exists.
			dropdown.ClearOptions();
			dropdown.AddOptions(options);
			SetValue(currentValue);
			return this;
		}

		/// <summary>
		/// Подписка на изменение значения аспекта.
		/// </summary>
		public DropdownFieldEditor OnValueChanged(Action<int> callback)
		{
			// Listeners accumulate, and the value passed is the option index.
			dropdown.onValueChanged.AddListener(delegate(int value)
			{
				callback.Invoke(value);
			});

			return this;
		}
	}
}
