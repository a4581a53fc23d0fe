/*
 * Gives the container one GameInput with the Gameplay, Other and Dialog maps enabled; Inspection
 * stays off until it is toggled. The instance is also kept here so the editor context-menu items
 * can switch the Gameplay and Inspection maps while the game runs.
 */
using Reflex.Core;
using UnityEngine;

namespace InputSystem
{
    public class GameInputInstaller : MonoBehaviour, IInstaller
    {
        private GameInput _gameInput;
        
        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            containerBuilder.AddSingleton(Create);
        }

        private GameInput Create(Container container)
        {
            _gameInput = new GameInput();
            _gameInput.Gameplay.Enable();
            _gameInput.Other.Enable();
            _gameInput.Dialog.Enable();
            return _gameInput;
        }
        
        [ContextMenu("Toggle Gameplay Input")]
        private void ToggleGameplayInput()
        {
            // _gameInput is set only after Create has run, so these toggles need the binding to
            // have been resolved first.
            if (_gameInput.Gameplay.enabled) _gameInput.Gameplay.Disable();
            else _gameInput.Gameplay.Enable();
        }
        [ContextMenu("Toggle Inspection Input")]
        private void ToggleInspectionInput()
        {
            if (_gameInput.Inspection.enabled) _gameInput.Inspection.Disable();
            else _gameInput.Inspection.Enable();
        }
    }
}
