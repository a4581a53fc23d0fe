using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AlexTools.Coroutines;
using AlexTools.Extensions;
using Cysharp.Threading.Tasks;
using JSAM;
using Reflex.Attributes;
using UI;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.InputSystem;
using UnityHFSM;

namespace PhotoSystem
{
    /// <summary>
    /// Manages photography mechanics, including detection, validation, and capture of photoable objects.
    /// </summary>
    public class PhotoablePresenter : MonoBehaviour
    {
        // Events
        public event Action<AlbumPhoto> AlbumPhotoEvent;
        public event Action<ItemPhoto> ItemPhotoEvent;

        // Serialized fields
        [SerializeField] private PhotoMode photoMode;

        // Private fields
        private readonly Dictionary<IPhotoable, PhotoableInfo> _photoableRegistry = new();
        private RenderTexture _renderTexture;
        private int _layerMask;
        private PhotoableView _view;
        private PhotoableModel _model;
        private PhotoableConfig _config;
        private GameInput _input;
        private Camera _mainCamera;
        private HelperView _helperView;
        private IPhotoable _photoable;
        private StateMachine<PhotoState, PhotoEvent> _stateMachine;

        // Public properties
        /// <summary>
        /// Gets whether the system is currently busy with an operation.
        /// </summary>
        public bool IsBusy => _stateMachine.ActiveStateName != PhotoState.Idle;

        /// <summary>
        /// Gets whether the system can currently be toggled.
        /// </summary>
        public bool CanToggle => _stateMachine.ActiveStateName != PhotoState.Shooting;

        // Dependency injection
        [Inject]
        private void Construct(
            PhotoableView view,
            PhotoableModel model,
            PhotoableConfig config,
            GameInput input,
            Camera mainCamera,
            HelperView helperView
        )
        {
            _view = view;
            _model = model;
            _config = config;
            _input = input;
            _mainCamera = mainCamera;
            _helperView = helperView;
        }

        // State machine setup
        private StateMachine<PhotoState, PhotoEvent> CreateStateMachine()
        {
            var fsm = new StateMachine<PhotoState, PhotoEvent>();

            // Define states
            fsm.AddState(PhotoState.Idle);

            fsm.AddState(PhotoState.Ready);

            fsm.AddState(PhotoState.Opening,
                new CoState<PhotoState>(this, Open, loop: false, needsExitTime: true));
            fsm.AddState(PhotoState.Closing,
                new CoState<PhotoState>(this, Close, loop: false, needsExitTime: true));
            fsm.AddState(PhotoState.Shooting,
                new CoState<PhotoState>(this, Shoot, loop: false, needsExitTime: true));

            // Define transitions
            fsm.AddTransition(PhotoState.Opening, PhotoState.Ready);
            fsm.AddTransition(PhotoState.Shooting, PhotoState.Ready);
            fsm.AddTransition(PhotoState.Closing, PhotoState.Idle);

            fsm.AddTriggerTransition(PhotoEvent.ToggleRequested, PhotoState.Idle, PhotoState.Opening);
            fsm.AddTriggerTransition(PhotoEvent.ToggleRequested, PhotoState.Ready, PhotoState.Closing);
            // A toggle while Opening reverses into Closing. Shooting and Closing have no toggle
            // trigger, which is why CanToggle rules out Shooting.
            fsm.AddTriggerTransition(PhotoEvent.ToggleRequested, PhotoState.Opening, PhotoState.Closing);

            // The guard runs before Shooting starts, so the capture happens before the flash
            // animation plays.
            fsm.AddTriggerTransition(PhotoEvent.TakePhoto, PhotoState.Ready, PhotoState.Shooting,
                transition => TryHandlePhoto());

            fsm.SetStartState(PhotoState.Idle);

            // Initialize state machine
            fsm.Init();

            return fsm;
        }

        private IEnumerator Open(CoState<PhotoState, string> state)
        {
            _helperView.SetPhotoHelper(true);
            AudioManager.PlaySound(NormerixAudioLibrarySounds.PhotoMode_Open);
            yield return _view.Open();
            // Photography input is enabled only after the open animation, so shots cannot be
            // triggered mid-open.
            _input.Photography.Enable();

            // These states use needsExitTime, so the automatic transition out waits until this
            // call is made.
            state.fsm.StateCanExit();
        }

        private IEnumerator Close(CoState<PhotoState, string> state)
        {
            _helperView.SetPhotoHelper(false);
            Clear();
            // Input is disabled before the close animation so no TakePhoto arrives while closing.
            _input.Photography.Disable();
            AudioManager.PlaySound(NormerixAudioLibrarySounds.PhotoMode_Close);
            yield return _view.Close();

            state.fsm.StateCanExit();
        }

        private IEnumerator Shoot(CoState<PhotoState, string> state)
        {
            // The target is cleared during the animation, but Update picks it again on the next
            // frame because the state is not Idle.
            Clear();

            AudioManager.PlaySound(NormerixAudioLibrarySounds.Photo_Shot);

            // Flash effect
            yield return _view.FlashIn();
            _view.MoveLastPhoto();
            yield return _view.FlashOut();

            // There is a fixed pause between the flash and the last-photo animation.
            yield return WaitFor.Seconds(0.3f);
            yield return _view.AnimateLastPhoto();

            state.fsm.StateCanExit();
        }

        /// <summary>
        /// Toggles between photo mode and regular gameplay mode.
        /// </summary>
        private void RequestToggle()
        {
            _stateMachine.Trigger(PhotoEvent.ToggleRequested);
        }

        /// <summary>
        /// Initiates the process of taking a photograph.
        /// </summary>
        private void RequestPhoto()
        {
            _stateMachine.Trigger(PhotoEvent.TakePhoto);
        }

        // Unity lifecycle methods
        private void Awake()
        {
            _stateMachine = CreateStateMachine();

            // The texture is sized once from the screen at Awake. The snapshot, copy and crop all
            // assume that size.
            _renderTexture = new RenderTexture(Screen.width, Screen.height, 0);
            _renderTexture.Create();

            SetLayerMask();
        }

        private void Start()
        {
            // The view starts closed and the counter is shown, with no animation.
            UpdateView();
        }

        private void OnEnable()
        {
            _input.Photography.TakePhoto.performed += OnTakePhoto;
        }

        private void OnDisable()
        {
            _input.Photography.TakePhoto.performed -= OnTakePhoto;
        }

        private void Update()
        {
            _stateMachine.OnLogic();

            // The target and frame are also refreshed in the Opening, Shooting and Closing states,
            // not only in Ready.
            if (_stateMachine.ActiveStateName != PhotoState.Idle)
            {
                UpdateVisibleObjects();
            }
        }

        /// <summary>
        /// Asynchronously opens the photo mode interface.
        /// </summary>
        /// <returns>A UniTask representing the asynchronous operation.</returns>
        public UniTask Open() => Open(CancellationToken.None);

        /// <summary>
        /// Asynchronously opens the photo mode interface with cancellation support.
        /// </summary>
        /// <param name="cancellationToken">Token to cancel the operation.</param>
        /// <returns>A UniTask representing the asynchronous operation.</returns>
        public async UniTask Open(CancellationToken cancellationToken)
        {
            // The call returns at once from Ready, Shooting or Closing. Only Idle starts opening,
            // and only Idle or Opening waits for Ready.
            switch (_stateMachine.ActiveStateName)
            {
                case PhotoState.Idle:
                    RequestToggle();
                    await WaitForOpenState();
                    break;
                case PhotoState.Opening:
                    await WaitForOpenState();
                    break;
            }

            UniTask WaitForOpenState() =>
                UniTask.WaitUntil(() => _stateMachine.ActiveStateName == PhotoState.Ready,
                    cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Asynchronously closes the photo mode interface.
        /// </summary>
        public UniTask Close() => Close(CancellationToken.None);

        /// <summary>
        /// Asynchronously closes the photo mode interface with cancellation support.
        /// </summary>
        /// <param name="cancellationToken">Token to cancel the operation.</param>
        public async UniTask Close(CancellationToken cancellationToken)
        {
            // The call returns at once from Idle, Opening or Shooting. Only Ready starts closing.
            switch (_stateMachine.ActiveStateName)
            {
                case PhotoState.Ready:
                    RequestToggle();
                    await WaitForCloseState();
                    break;
                case PhotoState.Closing:
                    await WaitForCloseState();
                    break;
            }

            UniTask WaitForCloseState() =>
                UniTask.WaitUntil(() => _stateMachine.ActiveStateName == PhotoState.Idle,
                    cancellationToken: cancellationToken);
        }

        // Input handlers
        private void OnTakePhoto(InputAction.CallbackContext context)
        {
            RequestPhoto();
        }

        private bool TryHandlePhoto()
        {
            var probablyCanTakeAlbumPhoto = !_model.AlbumIsFull;
            // _photoable is the object picked on the last update. If it was unregistered since
            // then, no item photo is taken of it.
            var probablyCanTakeItemPhoto = _photoable is { CanBePhotographed: true }
                                           && _photoableRegistry.TryGetValue(_photoable, out var targetInfo)
                                           && CalculateAccuracy(targetInfo)
                                           > _config.goodPhotoAccuracy;

            // Standard needs album space for any shot and adds an item photo when one qualifies.
            // Smart takes only the item photo when one qualifies, otherwise only an album photo.
            // AlbumOnly and ItemOnly each ignore the other result.
            var (canTakeAlbumPhoto, canTakeItemPhoto) = photoMode switch
            {
                PhotoMode.Standard => probablyCanTakeAlbumPhoto
                    ? (true, probablyCanTakeItemPhoto)
                    : (false, false),
                PhotoMode.AlbumOnly => (probablyCanTakeAlbumPhoto, false),
                PhotoMode.ItemOnly => (false, probablyCanTakeItemPhoto),
                PhotoMode.Smart => probablyCanTakeItemPhoto
                    ? (false, true)
                    : (probablyCanTakeAlbumPhoto, false),
                _ => throw new ArgumentOutOfRangeException()
            };

            // Returning false cancels the trigger transition, so the machine stays in Ready with
            // no sound or flash.
            if (!canTakeAlbumPhoto && !canTakeItemPhoto)
            {
                return false;
            }

            // A single snapshot feeds both the album photo and the item photo, so they show the
            // same frame.
            _mainCamera.Snapshot(_renderTexture);

            if (canTakeAlbumPhoto)
            {
                var photo = CreateAlbumPhoto();
                _model.AddAlbumPhoto(photo);

                // The counter is refreshed only after an album photo, since item photos do not use
                // album space.
                UpdatePhotoCount();

                AlbumPhotoEvent?.Invoke(photo);
            }

            if (canTakeItemPhoto)
            {
                var info = _photoableRegistry[_photoable];

                var photo = CreateItemPhoto(_photoable, info);
                _model.AddItemPhoto(photo);

                _view.SetLastPhoto(photo);

                ItemPhotoEvent?.Invoke(photo);
            }

            return true;
        }

        // Photo management
        private static string GeneratePhotoPath() => $"{Guid.NewGuid()}.png";

        private AlbumPhoto CreateAlbumPhoto()
        {
            var key = GeneratePhotoPath();

            var texture = new Texture2D(_renderTexture.width, _renderTexture.height, _renderTexture.graphicsFormat,
                TextureCreationFlags.None);
            Graphics.CopyTexture(_renderTexture, texture);

            return new AlbumPhoto { key = key, texture = texture };
        }

        private ItemPhoto CreateItemPhoto(IPhotoable photoable, PhotoableInfo info)
        {
            var key = GeneratePhotoPath();

            var area = _view.PhotoArea;
            var rect = area.ToRectInt();
            var texture = _renderTexture.Crop(rect);

            // Calculate accuracy weighted by frame size
            var accuracy = CalculateAccuracy(info);

            var correctedRect = info.FrameRect;
            // The frame rect is stored relative to the photo area, to match the cropped texture.
            correctedRect = correctedRect.WithPosition(correctedRect.position - area.position);

            return new ItemPhoto
            {
                key = key,
                rect = correctedRect,
                texture = texture,
                data = photoable.Data,
                accuracy = accuracy
            };
        }

        /// <summary>
        /// The ratio is the share of the visible outline that falls inside the photo area, and it
        /// is 1 when the object is fully framed. Sigma here is the framed size as a fraction of the
        /// photo-area diagonal. For example, a ratio of 0.9 gives exp(-0.01/0.02) ≈ 0.61, a sigma
        /// of 0.6 gives exp(-0.16/0.32) ≈ 0.61, and the accuracy is about 0.37.
        /// </summary>
        private float CalculateAccuracy(PhotoableInfo info)
        {
            var ratio = info.ClippedRect.size.magnitude
                        / info.OutlineRect.size.magnitude;

            var sigma = info.ClippedRect.size.magnitude
                        / _view.PhotoArea.size.magnitude;

            // Main requirement is to frame the target itself. The less redundant information
            // at the frame - the less penalty.
            var mainPenalty = PmfGauss(ratio, 0.1f);

            // Secondary requirement is to not overly zoom-in on the object, getting just a cut part.
            // If zoom is just enough - target potentially gets full in frame after slight rotation of camera.
            var secondaryPenalty = PmfGauss(sigma, 0.4f);

            return mainPenalty * secondaryPenalty;
        }

        // Utility methods
        private void SetLayerMask()
        {
            // A layer ends up in the mask when it is in neither hitLayer nor ignoreLayer, or in
            // both of them. A layer in exactly one of the two is left out of the raycasts.
            _layerMask = ~_config.hitLayer.value ^ _config.ignoreLayer.value;
        }

        private void Clear()
        {
            _photoable = null;
        }

        private void UpdateVisibleObjects()
        {
            foreach (var (registeredPhotoable, registeredInfo) in _photoableRegistry)
            {
                registeredInfo.IsVisible = CheckVisibility(registeredPhotoable, registeredInfo);
            }

            // The object closest to the frame centre wins, and the smaller framed area wins a tie.
            // An empty result gives a default pair with a null key.
            var photoableInfo = _photoableRegistry
                .Where(x => x.Value.IsVisible)
                .OrderByDescending(x => x.Value.LookPercentage)
                .ThenBy(x =>
                {
                    var rectSize = x.Value.FrameRect.size;
                    return rectSize.x * rectSize.y;
                })
                .FirstOrDefault();

            var (photoable, info) = photoableInfo;

            // The colour is computed before _photoable is reassigned below, so it reflects the
            // target chosen on the previous update.
            var color = GetColor();
            if (photoable == null)
            {
                _photoable = null;
                _view.UpdateFrame(null, default, color, false);
                return;
            }

            var data = photoable.Data;
            var rect = info.FrameRect;
            var containsItem = _model.ContainsItemPhoto(data);

            _photoable = photoable;
            _view.UpdateFrame(data, rect, color, containsItem);
        }

        private Color GetColor()
        {
            if (_photoable == null)
            {
                return _config.colors.clear;
            }

            if (_model.ContainsItemPhoto(_photoable.Data))
            {
                return _config.colors.clear;
            }

            if (!_photoable.CanBePhotographed)
            {
                return _config.colors.yellow;
            }

            if (_photoableRegistry.TryGetValue(_photoable, out var info)
                && CalculateAccuracy(info) > _config.goodPhotoAccuracy)
            {
                return _config.colors.green;
            }

            return _config.colors.red;
        }

        private bool CheckVisibility(IPhotoable photoable, PhotoableInfo info)
        {
            // Perform visibility checks
            var cameraRay = _mainCamera.ScreenPointToRay(_view.PhotoArea.center);
            var toPhotoable = photoable.Position - cameraRay.origin;

            if (toPhotoable.magnitude > _config.detectionRange)
            {
                info.Reason = Reason.OuOfRange;
                return false;
            }

            // Both vectors are unit length, so this is the cosine of the angle off the frame
            // centre. Straight ahead gives 1, 90 degrees off gives 0, and behind the camera gives
            // a negative value.
            var lookPercentage = Vector3.Dot(cameraRay.direction, toPhotoable.normalized);
            info.LookPercentage = lookPercentage;

            if (lookPercentage < _config.lookPercentageThreshold)
            {
                info.Reason = Reason.LookPercentage;
                return false;
            }

            // Min starts at the screen size and max starts at zero. If no vertex counts, the outline
            // rect is inverted and has a negative size.
            var min = new Vector3(Screen.width, Screen.height);
            var max = Vector3.zero;

            var visibleVertexCount = 0;
            foreach (var worldV in photoable.Vertices)
            {
                var screenV = _mainCamera.WorldToScreenPoint(worldV);

                var ray = _mainCamera.ScreenPointToRay(screenV);
                // The ray length stops at the vertex, so geometry behind the object cannot count
                // as blocking it.
                var distance = (ray.origin - worldV).magnitude;

                var isHit = Physics.Raycast(ray, out var hit, distance, _layerMask);

                // This cast throws InvalidCastException for any IPhotoable that is not a
                // Photoable. Every registered object must therefore derive from Photoable.
                var id = ((Photoable)photoable).ID;

                Debug.DrawLine(ray.origin, worldV, isHit ? Color.red : Color.green);

                // A vertex counts when nothing lies between it and the camera, or when the first
                // thing hit is the object's own collider. The visibility check passes only when at
                // least blockedAmount vertices are unblocked.
                if (!isHit
                    || hit.colliderInstanceID == id)
                {
                    min = Vector3.Min(min, screenV);
                    max = Vector3.Max(max, screenV);

                    visibleVertexCount++;
                }
            }

            var outlineRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            info.OutlineRect = outlineRect;

            if (visibleVertexCount < _config.blockedAmount)
            {
                info.Reason = Reason.Blocked;
                return false;
            }

            var areaRect = _view.PhotoArea;

            // The outline rect is clipped to the photo area. If the two do not overlap, min exceeds
            // max and the clipped rect gets a negative size.
            min = Vector3.Max(outlineRect.min, areaRect.min);
            max = Vector3.Min(outlineRect.max, areaRect.max);

            var clippedRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            info.ClippedRect = clippedRect;

            // The border can extend past the photo area, so the bordered rect is clipped to the
            // area again.
            var borderedRect = clippedRect.AddBorder(_config.borderRadius);

            min = Vector3.Max(borderedRect.min, areaRect.min);
            max = Vector3.Min(borderedRect.max, areaRect.max);

            borderedRect = Rect.MinMaxRect(min.x, min.y, max.x, max.y);
            info.FrameRect = borderedRect;

            var borderedRectSize = borderedRect.size;
            var frameMinSize = _view.FrameMinSize;
            // The size is checked after clipping, so an object at the frame edge can fail this
            // test even when it is large on screen.
            if (borderedRectSize.x < frameMinSize.x || borderedRectSize.y < frameMinSize.y)
            {
                info.Reason = Reason.TooSmall;
                return false;
            }

            return true;
        }

        private void UpdateView()
        {
            _view.CloseInstantly();
            UpdatePhotoCount();
        }

        private void UpdatePhotoCount()
        {
            var amount = _model.AlbumPhotosAmount;
            var maxAmount = _model.MaxAlbumPhotosAmount;

            _view.SetPhotoCount($"{amount} / {maxAmount}");
        }

        /// <summary>
        /// This is an unnormalised Gaussian centred on 1. It returns exactly 1 at x = 1 and falls
        /// toward 0 on either side, with sigma setting the width.
        /// </summary>
        private static float PmfGauss(float x, float sigma = 0.5f)
                => Mathf.Exp(-((x - 1) * (x - 1)) / (2 * sigma * sigma));

        // API for registration
        /// <summary>
        /// Registers an object to be tracked by the photo system.
        /// </summary>
        /// <param name="photoable">The photoable object to register.</param>
        public void RegisterPhotoable(IPhotoable photoable)
        {
            // A duplicate registration is ignored and keeps the existing info.
            _photoableRegistry.TryAdd(photoable, new PhotoableInfo());
        }

        /// <summary>
        /// Removes an object from being tracked by the photo system.
        /// </summary>
        /// <param name="photoable">The photoable object to unregister.</param>
        public void UnregisterPhotoable(IPhotoable photoable)
        {
            // Removing the current target here leaves _photoable pointing at it until the next
            // visibility update.
            _photoableRegistry.Remove(photoable);
        }

        /// <summary>
        /// Defines possible states in the photography state machine.
        /// </summary>
        private enum PhotoState : byte
        {
            Idle,
            Opening,
            Ready,
            Shooting,
            Closing
        }

        /// <summary>
        /// Defines events that can trigger state transitions in the photography state machine.
        /// </summary>
        private enum PhotoEvent : byte
        {
            ToggleRequested,
            TakePhoto
        }
    }
}
