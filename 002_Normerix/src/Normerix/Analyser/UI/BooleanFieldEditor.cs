using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Normerix.Analyser.UI
{
	/// <summary>
	/// Компонент редактирования аспекта.
	/// </summary>
	public class BooleanFieldEditor : FieldEditorBase<bool, BooleanFieldEditor>
	{
		// Компоненты редактирования аспекта.
		[SerializeField]
		private TMP_Text titleField;

		[SerializeField]
		private Toggle toggleField;

		/// <summary>
		/// Установить заголовок.
		/// </summary>
		public BooleanFieldEditor SetTitle(string title)
		{
			// An empty or null title hides the label instead of showing an empty line.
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
		public override BooleanFieldEditor SetValue(bool value)
		{
			// Changes the toggle without firing onValueChanged, so setting it from code does not
			// reach subscribers.
			toggleField.SetIsOnWithoutNotify(value);
			return this;
		}

		/// <summary>
		/// Подписка на изменение значения аспекта.
		/// </summary>
		public BooleanFieldEditor OnValueChanged(Action<bool> callback)
		{
			// Each call adds one more listener, so calling it twice invokes the callback twice.
			toggleField.onValueChanged.AddListener(delegate(bool value)
			{
				callback.Invoke(value);
			});

			return this;
		}
	}
}
