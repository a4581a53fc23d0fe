/*
 * Registers the gameplay UI state machine and its two states, the gameplay modules and request
 * objects as singletons, the scene's level data and player instances, and FadeStairLifeProcessor
 * under IStairLiftProcessor.
 */
using UnityEngine;
using Reflex.Core;
using Normerix.Gameplay;
using Normerix.Character;
using Normerix.Character.Stairs;
using UniState;

public class GameplayInstaller : MonoBehaviour, IInstaller
{
    [SerializeField] 
    private LevelData levelData;
    [SerializeField]
    private NormerixPlayer player;

    public void InstallBindings(ContainerBuilder containerBuilder)
    {
        // The state machine is exposed to consumers through the IStateMachine contract.
        containerBuilder.AddStateMachine(typeof(GameUIStateMachine), typeof(IStateMachine));
        
        containerBuilder.AddState(typeof(GameplayState));
        containerBuilder.AddState(typeof(AnalyserState));
        
        containerBuilder.AddSingleton(typeof(PauseModule));
        containerBuilder.AddSingleton(typeof(PhotoModule));
        containerBuilder.AddSingleton(typeof(InspectionModule));
        containerBuilder.AddSingleton(typeof(HistoryModule));
        containerBuilder.AddSingleton(typeof(GameplayRequests));
        containerBuilder.AddSingleton(typeof(AnalyserRequests));
        containerBuilder.AddSingleton(typeof(GameplayController));
        containerBuilder.AddSingleton(levelData);
        containerBuilder.AddSingleton(player);
        containerBuilder.AddSingleton(typeof(FadeStairLifeProcessor), typeof(IStairLiftProcessor));
        
        // Resolving GameplayController here creates it as soon as the container is built instead
        // of on its first request.
        containerBuilder.OnContainerBuilt += container =>
        {
            container.Resolve<GameplayController>();
        };
    }
}
