/*
 * Drives the main menu buttons. Awake unlocks the cursor and enables Continue only if a save
 * exists. Continuing marks the shared game context as not new and restores the save. Starting
 * marks it new and loads the gameplay scene.
 */
using Cysharp.Threading.Tasks;
using Normerix.Core;
using Normerix.SaveSystem;
using Eflatun.SceneReference;
using JSAM;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuUI : MonoBehaviour
{
    [SerializeField] private SceneReference gameplayScene;
    [SerializeField] private MusicPlayer musicPlayer;
    [SerializeField] private Button continueButton;
    
    [Inject] private readonly LoadingService _loadingService;
    [Inject] private readonly GameContext _gameContext;
    [Inject] private readonly NormerixSave _normerixSave;

    private void Awake()
    {
        Cursor.lockState = CursorLockMode.None;
        // The check is asynchronous, so the button keeps its authored interactable state until the
        // result arrives.
        _normerixSave.ExistsAsync().ContinueWith(x => continueButton.interactable = x).Forget();
    }

    public void ContinueGame()
    {
        _gameContext.NewGame = false;
        _normerixSave.RestoreAsync().Forget();
    }

    public void StartGame()
    {
        _gameContext.NewGame = true;
        _loadingService.LoadSceneAsync(gameplayScene).Forget();
    }

    public void ExitFromGame()
    {
        Application.Quit();
    }
}
