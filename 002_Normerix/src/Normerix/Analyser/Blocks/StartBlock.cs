/*
 * Starts and stops the workflow through the editor and, while a calculation runs, shows the
 * elapsed time as mm:ss. StartCalculation starts a loop that adds one second after each one-second
 * delay. StopCalculation ends that loop by clearing the flag and cancelling its token, and it
 * resets the start toggle without raising its event.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.UI;
using NodeGraph;
using R3;
using TMPro;
using UnityEngine;

namespace Normerix.Analyser.Blocks
{
    public class StartBlock : AnalyserBlock
    {
        [SerializeField] 
        private TMP_Text _timerField;

        [SerializeField] 
        private ToggleButton _startButton;
        
        private CancellationTokenSource _timerTokenSource = new();
        
        private bool _isCalculating;
        private float _timer;
        
        private void OnDestroy()
        {
            _timerTokenSource?.Cancel();
            _timerTokenSource?.Dispose();
        }

        private async UniTaskVoid UpdateTimerAsync(CancellationToken cancellationToken)
        {
            while (_isCalculating)
            {
                // Cancelling the token ends the pending delay, so the loop does not wait out a
                // full second after StopCalculation.
                await UniTask.Delay(1000, cancellationToken: cancellationToken);
                SetTimerValue(_timer + 1);
            }
        }
        
        private void SetTimerValue(float value)
        {
            _timer = value;
            
            // For example, 125 seconds gives 2 minutes and 5 seconds, shown as 02:05.
            int minutes = Mathf.FloorToInt(_timer / 60);
            int seconds = Mathf.FloorToInt(_timer % 60);
            
            _timerField.text = $"{minutes:D2}:{seconds:D2}";
        }
        
        public void StartWorkflow()
        {
            Editor.RunWorkflow(this);
        }
        
        public void StopWorkflow()
        {
            Editor.StopWorkflow();
        }

        public void StartCalculation()
        {
            // A cancelled source cannot be reused, so it is replaced; StartCalculation does not
            // stop a loop that is already running.
            if (_timerTokenSource.IsCancellationRequested)
            {
                _timerTokenSource.Dispose();
                _timerTokenSource = new CancellationTokenSource();
            }

            _isCalculating = true;
            SetTimerValue(0);
            UpdateTimerAsync(_timerTokenSource.Token).Forget();
        }

        public void StopCalculation()
        {
            _isCalculating = false;
            _startButton.SetStateWithoutNotify(false);
            _timerTokenSource?.Cancel();
        }
    }
}
