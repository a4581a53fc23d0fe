/*
 * Shows one notification that fades in, stays for ten seconds, then fades out and destroys itself.
 * Initialize sets the text and starts the timed wait. Close can be called by the timer or from
 * outside. It cancels the wait so the timer cannot close the popup a second time, then destroys
 * the object after a 0.3 s fade.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using static DG.Tweening.DOTweenModuleUI;

namespace Normerix.UI.Notifications
{
	public class NotifyPopup : MonoBehaviour
	{
		#region Editor Fields


		[SerializeField] private CanvasGroup canvasGroup;
		[SerializeField] private TMP_Text    messageField;
		#endregion
		
		#region Variables
		
		private CancellationTokenSource _cts;

		#endregion

		#region Functions
		private void OnDestroy()
		{
			// A popup destroyed early, e.g. with its scene, stops its wait so Close never runs on it.
			_cts?.Cancel();
		}

		public void Close()
		{
			canvasGroup.interactable = false;
			_cts?.Cancel();

			canvasGroup.DOFade(0, 0.3f).From(1, true).OnComplete(() =>
			{
				Destroy(gameObject);
			});
		}
		
		internal void Initialize(string message)
		{
			messageField.text = message;
			
			canvasGroup.DOFade(1, 0.2f).From(0, true);
			ShowPopupTask().Forget();
		}

		#endregion

		#region Task
		
		private async UniTaskVoid ShowPopupTask()
		{
			_cts = new CancellationTokenSource();
			
			// 10000 ms is ten seconds. Cancelling the token ends the method here, so Close below
			// does not run.
			await UniTask.Delay(10000, cancellationToken: _cts.Token, cancelImmediately: true);
			
			Close();
		}

		#endregion
	}
}
