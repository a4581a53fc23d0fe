using System;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.UI
{
	/// <summary>
	/// Базовый класс компонента редактирования аспектов, работающих с текстовым полем ввода.
	/// </summary>
	public abstract class InputFieldEditorBase<TValue, TSelf> : FieldEditorBase<TValue, TSelf>
		where TSelf : InputFieldEditorBase<TValue, TSelf>
	{
		// Компоненты редактирования аспекта.
		[SerializeField]
		protected TMP_Text titleField;

		[SerializeField]
		protected TMP_InputField inputField;

		[SerializeField]
		protected TMP_Text placeholderField;

		protected abstract TMP_InputField.ContentType GetContentType();
		protected abstract TValue ConvertValue(string value);

		/// <summary>
		/// False for text a numeric editor cannot convert, such as "" or a lone "-".
		/// </summary>
		private bool TryConvertValue(string value, out TValue converted)
		{
			try
			{
				converted = ConvertValue(value);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				converted = default;
				return false;
			}
		}

		private void Awake()
		{
			if (inputField != null)
			{
				// The content type comes from the subclass, so the input field limits typed
				// characters to match the parser.
				inputField.contentType = GetContentType();
			}
		}

		/// <summary>
		/// Установить заголовок.
		/// </summary>
		public TSelf SetTitle(string title)
		{
			if (titleField != null)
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
			}

			return (TSelf) this;
		}

		/// <summary>
		/// Установить значение аспекта.
		/// </summary>
		public override TSelf SetValue(TValue value)
		{
			if (inputField != null)
			{
				// Shown with value.ToString(), which follows the current culture for numbers.
				inputField.SetTextWithoutNotify(value.ToString());
			}
			return (TSelf) this;
		}

		/// <summary>
		/// Заполнить слот текстом по умолчанию.
		/// </summary>
		public TSelf SetPlaceholder(string value)
		{
			if (placeholderField != null)
			{
				if (string.IsNullOrEmpty(value))
				{
					placeholderField.gameObject.SetActive(false);
				}
				else
				{
					placeholderField.gameObject.SetActive(true);
					placeholderField.text = value;
				}
			}

			return (TSelf) this;
		}

		/// <summary>
		/// Заполнить слот текстом по умолчанию.
		/// </summary>
		public TSelf SetPlaceholder(float value)
		{
			// The number is turned into text with the current culture, e.g. 0.5 may show as "0,5".
			SetPlaceholder(value.ToString());
			return (TSelf) this;
		}

		/// <summary>
		/// Подписка на изменение значения аспекта.
		/// </summary>
		public TSelf OnValueChanged(Action<TValue> callback)
		{
			if (inputField != null)
			{
				inputField.onValueChanged.AddListener(delegate(string value)
				{
					// Converts on every keystroke; a partial entry like "-" that a numeric editor
					// cannot convert is skipped.
					if (TryConvertValue(value, out TValue converted))
						callback.Invoke(converted);
				});
			}

			return (TSelf) this;
		}

		/// <summary>
		/// Подписка на окончательное изменение значения аспекта.
		/// </summary>
		public TSelf OnEndEdit(Action<TValue> callback)
		{
			if (inputField != null)
			{
				inputField.onEndEdit.AddListener(delegate(string value)
				{
					// Fires once when editing ends, using the same conversion as OnValueChanged,
					// so text that cannot be converted is skipped too.
					if (TryConvertValue(value, out TValue converted))
						callback.Invoke(converted);
				});
			}

			return (TSelf) this;
		}
	}
}
