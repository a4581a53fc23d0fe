/*
 * Adapts a NormerixPlayer to the ISaveHandler contract by copying its position and rotation into a
 * new PlayerSaveData on capture and writing both back on restore. Both methods finish
 * synchronously and never read the cancellation token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using Normerix.Character;
using UnityEngine;


namespace Normerix.SaveSystem
{
    public class PlayerSaveHandler : ISaveHandler<PlayerSaveData>
    {
        private readonly NormerixPlayer _player;

        public PlayerSaveHandler(NormerixPlayer player)
        {
            _player = player;
        }

        public UniTask<PlayerSaveData> CaptureAsync(CancellationToken token)
        {
            var saveData = new PlayerSaveData
            {
                Position = _player.GetPosition(),
                Rotation = _player.GetRotation()
            };
            // The result is returned as an already-completed task because nothing here awaits.
            return UniTask.FromResult(saveData);
        }

        public UniTask RestoreAsync(PlayerSaveData saveData, CancellationToken token)
        {
            _player.SetPositionAndRotation(saveData.Position, saveData.Rotation);
            return UniTask.CompletedTask;
        }
    }
}
