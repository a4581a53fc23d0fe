using System;
using UnityEngine;
using R3;

namespace Normerix.Analyser.UI
{
	/// <summary>
	/// Базовый класс компонента редактирования аспектов.
	/// </summary>
	public abstract class FieldEditorBase<TValue, TSelf> : MonoBehaviour
		where TSelf : FieldEditorBase<TValue, TSelf>
	{
		/// <summary>
		/// Holds only one subscription, so a second SubscribeTo overwrites the reference to the
		/// first.
		/// </summary>
		protected IDisposable subscription;

		/// <summary>
		/// Установить значение аспекта.
		/// </summary>
		public abstract TSelf SetValue(TValue value);

		protected virtual void UpdateValue(TValue value)
		{
			SetValue(value);
		}

		/// <summary>
		/// Подписать компонент для автоматического обновления по значению <see cref="Observable{TValue}"/>.
		/// </summary>
		public TSelf SubscribeTo(Observable<TValue> observable)
		{
			if (observable != null)
			{
				// Each value from the observable is shown through SetValue, which does not raise
				// the editor's change events.
				subscription = observable.Subscribe(UpdateValue);
			}

			return (TSelf) this;
		}

		protected virtual void OnDestroy()
		{
			// Ends the observable subscription together with the component.
			subscription?.Dispose();
		}
	}
}
