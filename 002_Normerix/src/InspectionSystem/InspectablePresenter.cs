/*
 * Runs the close-up inspection of one object at a time. A state machine moves through Idle, Start,
 * Inspecting, Reset and Finish, and its coroutine states tween a pivot transform and release the
 * machine only once each tween has ended. TryInspect stores the target and fires the enter
 * request, while Open and Close let async callers await the Inspecting or Idle state. Input
 * callbacks write rotation fields that the Inspecting state reads on every physics step. During
 * inspection the target is parented under the pivot, so moving or rotating the pivot carries it
 * along, and the Gameplay and Inspection input maps are swapped on entry and exit.
 */
using System;
using System.Collections;
using System.Threading;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityHFSM;

namespace InspectionSystem
{
    public class InspectablePresenter : MonoBehaviour, GameInput.IInspectionActions
    {
        [SerializeField]
        private Transform pivot;

        /// <summary>
        /// Degrees applied per physics step for a unit input; see Rotate.
        /// </summary>
        [SerializeField]
        private float rotationSpeed = 5f;

        /// <summary>
        /// Duration in seconds of every pivot tween: the move in front of the camera, the return on
        /// exit and the reset.
        /// </summary>
        [SerializeField]
        private float        resetTime = 0.5f;
        
        private GameInput            _gameInput;
        private Camera               _mainCamera;
        private InspectableView      _view;
        private HelperView           _helperView;
        /// <summary>
        /// The initial pose is the pivot pose before the move, which Exit returns to; the reset
        /// pose is the pose in front of the camera, which TheReset returns to.
        /// </summary>
        private Quaternion           _initialRotation;
        private Vector3              _initialPosition;
        private Quaternion           _resetRotation;
        private Vector3              _resetPosition;
        private Vector3              _directionRotation;
        private Vector2              _deltaRotation;
        private bool                 _pressed;
        /// <summary>
        /// Parent the target had before inspection; UnParentInteractable restores it.
        /// </summary>
        private Transform            _oldParent;
        private IInspectable         _inspectable;
        private StateMachine<InspectionState, InspectionEvent> _stateMachine;

        public event Action InspectionStarted;

        /// <summary>
        /// These camera axes are read live, so rotation follows the camera's current orientation
        /// rather than the target's own axes.
        /// </summary>
        private Vector3 Up      => _mainCamera.transform.up;
        private Vector3 Right   => _mainCamera.transform.right;
        private Vector3 Forward => _mainCamera.transform.forward;

        [Inject]
        private void Construct(GameInput gameInput, Camera mainCamera, InspectableView view,
            HelperView helperView)
        {
            _gameInput = gameInput;
            _mainCamera = mainCamera;
            _view = view;
            _helperView = helperView;
        }

        public async UniTask Open(CancellationToken cancellationToken)
        {
            // Does nothing when no target is set, so TryInspect must come first. Because
            // TryInspect already fires EnterRequested, Open normally finds the machine in Start
            // and only waits.
            if (_inspectable == null)
                return;

            // In Inspecting, Reset or Finish the task completes at once without waiting.
            switch (_stateMachine.ActiveStateName)
            {
                case InspectionState.Idle:
                    _stateMachine.Trigger(InspectionEvent.EnterRequested);
                    await UniTask.WaitUntil(() => _stateMachine.ActiveStateName == InspectionState.Inspecting,
                        cancellationToken: cancellationToken);
                    break;
                case InspectionState.Start:
                    await UniTask.WaitUntil(() => _stateMachine.ActiveStateName == InspectionState.Inspecting,
                        cancellationToken: cancellationToken);
                    break;
            }
        }

        /// <summary>
        /// Completes once the machine is back in Idle; from Start, Inspecting or Reset it requests
        /// the exit, from Finish it only waits for it.
        /// </summary>
        public async UniTask Close(CancellationToken cancellationToken)
        {
            switch (_stateMachine.ActiveStateName)
            {
                case InspectionState.Start:
                case InspectionState.Inspecting:
                case InspectionState.Reset:
                    _stateMachine.Trigger(InspectionEvent.ExitRequested);
                    await UniTask.WaitUntil(() => _stateMachine.ActiveStateName == InspectionState.Idle,
                        cancellationToken: cancellationToken);
                    break;
                case InspectionState.Finish:
                    await UniTask.WaitUntil(() =>_stateMachine.ActiveStateName == InspectionState.Idle,
                        cancellationToken: cancellationToken);
                    break;
            }
        }

        private StateMachine<InspectionState, InspectionEvent> CreateStateMachine()
        {
            var fsm = new StateMachine<InspectionState, InspectionEvent>();
            fsm.AddState(InspectionState.Idle, new State<InspectionState>());
            // needsExitTime keeps Start, Finish and Reset active until their coroutine calls
            // StateCanExit, so the plain transitions below fire only after each tween has ended.
            fsm.AddState(InspectionState.Start, new CoState<InspectionState>(this, Enter, loop: false, needsExitTime: true));
            fsm.AddState(InspectionState.Finish, new CoState<InspectionState>(this, Exit, loop: false, needsExitTime: true));
            fsm.AddState(InspectionState.Reset, new CoState<InspectionState>(this, TheReset, loop: false, needsExitTime: true));
            fsm.AddState(InspectionState.Inspecting, new State<InspectionState, InspectionEvent>()
                .AddAction(InspectionEvent.FixedUpdate, () =>
                {
                    // Pressed drag input takes priority over directional input. Only this state
                    // reacts to the FixedUpdate action, so there is no manual rotation while a
                    // tween runs.
                    if (_pressed)
                        Rotate(_deltaRotation);
                    else
                        Rotate(_directionRotation);
                }));
            
            fsm.AddTriggerTransition(InspectionEvent.EnterRequested, InspectionState.Idle, InspectionState.Start);
            fsm.AddTriggerTransition(InspectionEvent.ResetRequested, InspectionState.Inspecting, InspectionState.Reset);
            fsm.AddTransition(InspectionState.Reset, InspectionState.Inspecting);
            // forceInstantly lets the exit cut into any state immediately, even a Start or Reset
            // coroutine that is still running.
            fsm.AddTriggerTransitionFromAny(InspectionEvent.ExitRequested, InspectionState.Finish, forceInstantly: true);
            fsm.AddTransition(InspectionState.Start, InspectionState.Inspecting);
            fsm.AddTransition(InspectionState.Finish, InspectionState.Idle);
            fsm.SetStartState(InspectionState.Idle);
            fsm.Init();
            return fsm;
        }

        void GameInput.IInspectionActions.OnDirection(InputAction.CallbackContext context)
        {
            _directionRotation = context.ReadValue<Vector3>();
        }

        void GameInput.IInspectionActions.OnDelta(InputAction.CallbackContext context)
        {
            // Normalized, so drag speed does not matter: (3,4) becomes (0.6,0.8), and any non-zero
            // delta rotates by exactly rotationSpeed per step.
            _deltaRotation = context.ReadValue<Vector2>().normalized;
        }

        void GameInput.IInspectionActions.OnPreesed(InputAction.CallbackContext context)
        {
            // True only in the performed phase; started and canceled callbacks set it to false.
            _pressed = context.performed;
        }

        void GameInput.IInspectionActions.OnReset(InputAction.CallbackContext context)
        {
            // Ignored outside Inspecting, because ResetRequested has only that source state.
            if (context.performed) _stateMachine.Trigger(InspectionEvent.ResetRequested);
        }

        void GameInput.IInspectionActions.OnClose(InputAction.CallbackContext context)
        {
        }

        private void EnableGameplayActions()
        {
            _gameInput.Gameplay.Enable();
            _gameInput.Inspection.Disable();
        }

        private void EnableInspectionActions()
        {
            _gameInput.Gameplay.Disable();
            _gameInput.Inspection.Enable();
        }

        private void Awake()
        {
            _stateMachine = CreateStateMachine();
        }

        private void Update()
        {
            // Ticking every frame lets the machine run its coroutine states and take the
            // untriggered transitions once exit is allowed.
            _stateMachine.OnLogic();
        }

        private void FixedUpdate()
        {
            // Forwards the physics tick as an action, so rotation runs in step with FixedUpdate.
            _stateMachine.OnAction(InspectionEvent.FixedUpdate);
        }

        private void OnEnable()
        {
            // Depends on the injected GameInput already being set by the time the component is
            // enabled.
            _gameInput.Inspection.AddCallbacks(this);
        }

        private void OnDisable()
        {
            _gameInput.Inspection.RemoveCallbacks(this);
            // If the component is disabled mid-inspection, input still goes back to gameplay.
            EnableGameplayActions();
        }

        public bool IsBusy => _stateMachine.ActiveStateName != InspectionState.Idle;

        public bool TryInspect(IInspectable inspectable)
        {
            // Refuses while any state other than Idle is active, which keeps _inspectable fixed
            // for the whole enter-to-exit cycle.
            if (IsBusy) return false;

            _inspectable = inspectable;
            _stateMachine.Trigger(InspectionEvent.EnterRequested);
            return true;
        }

        private void StartInspection()
        {
            InspectionStarted?.Invoke();
            _view.Show();
            _view.UpdateData(_inspectable.Data);
            _inspectable.OnInspectionStart();
        }

        private void FinishInspection()
        {
            _view.Hide();
            _view.UpdateData();
            _inspectable.OnInspectionFinish();
            // Cleared last, after the calls that still use it.
            _inspectable = null;
        }

        private void ParentInteractable()
        {
            // The pivot is aligned to the target's pivot point and rotation before parenting, so
            // the target keeps its world pose and then follows the pivot.
            pivot.SetPositionAndRotation(_inspectable.Pivot, _inspectable.Transform.rotation);
            _oldParent = _inspectable.Transform.parent;
            _inspectable.Transform.SetParent(pivot);
        }

        private void UnParentInteractable()
        {
            _inspectable.Transform.SetParent(_oldParent);
            _oldParent = null;
        }

        private void SetInitialValues()
        {
            _initialPosition = pivot.position;
            _initialRotation = pivot.rotation;
        }

        private void SetResetValues()
        {
            _resetPosition = pivot.position;
            _resetRotation = pivot.rotation;
        }

        private void Rotate(Vector3 rotationVector)
        {
            // Example: with rotationSpeed 5 and input (1,0,0), the pivot turns -5 degrees about
            // the camera's up axis around its own position, so the object spins in place.
            rotationVector *= rotationSpeed;
            pivot.RotateAround(pivot.position, Up, -rotationVector.x);
            pivot.RotateAround(pivot.position, Right, rotationVector.y);
            pivot.RotateAround(pivot.position, Forward, -rotationVector.z);
        }

        private IEnumerator Enter(CoState<InspectionState, string> state)
        {
            _helperView.SetInspectionHelper(true);
            EnableInspectionActions();
            ParentInteractable();
            // Captured after the pivot is aligned to the target, since Exit tweens back to this
            // pose.
            SetInitialValues();
            StartInspection();
            // Viewport (0.5,0.5) is the screen centre. For example, a near plane of 0.3 and a
            // DistanceToCamera of 0.5 place the pivot 0.8 units in front of the camera.
            var distance = _mainCamera.nearClipPlane + _inspectable.Data.DistanceToCamera;
            var newPivotPoint = new Vector3(.5f, .5f, distance);
            var targetPosition = _mainCamera.ViewportToWorldPoint(newPivotPoint);
            var cameraPosition = _mainCamera.transform.position;
            yield return DOTween.Sequence()
                .Join(pivot.DOMove(targetPosition, resetTime))
                .Join(pivot.DOLookAt(cameraPosition, resetTime))
                .WaitForCompletion();
            // The pose in front of the camera becomes the target for TheReset.
            SetResetValues();
            state.fsm.StateCanExit();
        }

        private IEnumerator Exit(CoState<InspectionState, string> state)
        {
            _helperView.SetInspectionHelper(false);
            yield return DOTween.Sequence()
                .Join(pivot.DORotate(_initialRotation.eulerAngles, resetTime))
                .Join(pivot.DOMove(_initialPosition, resetTime))
                .WaitForCompletion();
            // Unparenting and clearing wait until the return tween ends, so the object is back in
            // its original place before it is handed back to its old parent.
            UnParentInteractable();
            FinishInspection();
            EnableGameplayActions();
            state.fsm.StateCanExit();
        }

        private IEnumerator TheReset(CoState<InspectionState, string> state)
        {
            yield return DOTween.Sequence()
                .Join(pivot.DORotate(_resetRotation.eulerAngles, resetTime))
                .Join(pivot.DOMove(_resetPosition, resetTime))
                .WaitForCompletion();
            // Allows the transition back to Inspecting.
            state.fsm.StateCanExit();
        }

        private enum InspectionEvent : byte
        {
            EnterRequested,
            ExitRequested,
            ResetRequested,
            FixedUpdate
        }

        private enum InspectionState : byte
        {
            Idle,
            Start,
            Inspecting,
            Finish,
            Reset
        }
    }
}
