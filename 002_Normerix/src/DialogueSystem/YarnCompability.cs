/*
 * Connects Yarn Spinner to the game's context system: Yarn variables are stored as integers in an
 * IContextProvider, and a dialogue starts when the context database fires a YarnDialogueEntry. A
 * variable name such as "$scope_key" becomes an integer id by hashing the name without its dollar
 * sign, and the result is cached by full name. Strings are stored as their hash, floats as their
 * raw bit pattern and bools as 1 or 0. Yarn scripts get hash and float functions to work with
 * those encodings, plus log and wait commands. When the runner reports completion, the entry that
 * started the dialogue goes back to the provider and its id is raised through OnDialogueComplete.
 */
using System;
using System.Collections.Generic;
using AlexTools;
using AlexTools.Coroutines;
using AlexTools.Hash;
using ContextSystem;
using ContextSystem.ContextProviders;
using ContextSystem.Entries;
using Reflex.Attributes;
using UnityEngine;
using Yarn;
using Yarn.Unity;
using Yarn.Unity.Attributes;

namespace DialogueSystem
{
    /// <summary>
    /// Rule entry that names the Yarn node to start; OnEnrtyAction rejects it when the name is
    /// empty or the node is not in the loaded dialogue.
    /// </summary>
    [Serializable]
    public class YarnDialogueEntry : RuleEntry
    {
        [SerializeField] private YarnProject yarnProject;
        [YarnNode("yarnProject", true)]
        public string startNode = "";
    }
    
    public class YarnCompability : VariableStorageBehaviour
    {
        private const string LogTag = "YarnCompability";
        private const char KeyScopeSepatator = '_';
        private const string GlobalScope = "global";
        
        private static readonly ILogger Logger = UnityEngine.Debug.unityLogger;
        
        /// <summary>
        /// Cache from the full variable name, including the '$', to its hashed id; TryGetId fills
        /// it, and it is the only thing that Clear and Contains look at.
        /// </summary>
        private readonly Dictionary<string, int> _idLookup = new();
        
        public event Action<int> OnDialogueComplete;

        private IContextProvider _provider;
        private ContextDatabase _contextDatabase;
        private Yarn.Unity.DialogueRunner _dialogueRunner;
        /// <summary>
        /// The entry whose dialogue is running. It is null when no dialogue was started through
        /// this class, and in that case FinishDialogue does nothing.
        /// </summary>
        private YarnDialogueEntry _currentDialogue;
        
        [Inject]
        void Constuct(IContextProvider provider, ContextDatabase contextDatabase, DialogueRunner dialogueRunner)
        {
            _provider = provider;
            _contextDatabase = contextDatabase;
            _dialogueRunner = dialogueRunner;
        }
        
        /// <summary>
        /// Commands are registered on _dialogueRunner here, so Constuct must have injected it
        /// before Awake runs.
        /// </summary>
        private void Awake()
        {
            AddCommandsAndFunctions();
        }
        private void OnEnable()
        {
            _contextDatabase.AddListener(OnEnrtyAction);
            // Completion of any dialogue on the runner calls FinishDialogue, which ignores it
            // unless _currentDialogue is set.
            _dialogueRunner.onDialogueComplete?.AddListener(FinishDialogue);
        }
        private void OnDisable()
        {
            _contextDatabase.RemoveListener(OnEnrtyAction);
            _dialogueRunner.onDialogueComplete?.RemoveListener(FinishDialogue);
        }
        private void OnEnrtyAction(BaseEntry entry, IContextProvider provider)
        {
            if (entry is not YarnDialogueEntry dialogueEntry)
                return;
            
            Logger.Log(LogTag, "Requst dialog " + dialogueEntry.startNode);
            
            // A request that arrives while a dialogue is running is dropped, not queued.
            if (_dialogueRunner.IsDialogueRunning)
            {
                Logger.Log(LogTag, "Request denied. Reason: DialogueRunner is busy!");
                return;
            }

            var startNode = dialogueEntry.startNode;
            
            if (string.IsNullOrEmpty(startNode))
            {
                Logger.LogWarning(LogTag, "Request denied. Reason: Start node name is null or empty!");
                return;
            }
            
            if (!_dialogueRunner.Dialogue.NodeExists(startNode))
            {
                Logger.LogWarning(LogTag, "Request denied. Reason: Start node does not exists!");
                return;
            }
            
            _currentDialogue = dialogueEntry;
            StartDialogue();
        }
        private void StartDialogue()
        {
            var startNode = _currentDialogue.startNode;
            Logger.Log(LogTag, "Starting dialogue " + startNode);
            _dialogueRunner.StartDialogue(startNode);
        }
        private void FinishDialogue()
        {
            if (_currentDialogue == null)
                return;
            
            Logger.Log(LogTag, "Finishing dialogue " + _currentDialogue.startNode);
            // The entry is handed to the provider only after its dialogue has completed.
            _provider.Process(_currentDialogue);
            
            OnDialogueComplete?.Invoke(_currentDialogue.id);
            _currentDialogue = null;
        }
        private void AddCommandsAndFunctions()
        {
            _dialogueRunner.AddCommandHandler<string>("log", LogFunction);
            // hash lets a script compare a string variable, which is stored as its hash, against
            // hash("text").
            _dialogueRunner.AddFunction<string, int>("hash", HashFunction);
            // float turns a stored bit pattern back into the number it came from: SetValue with
            // 1.0f stores 1065353216, and float(1065353216) gives 1.0.
            _dialogueRunner.AddFunction<int, float>("float", FloatFunction);
            _dialogueRunner.AddCommandHandler<string>("wait_for", WaitForCommand);
            _dialogueRunner.AddCommandHandler<string, int>("wait_until", WaitUntilCommand);
            _dialogueRunner.AddCommandHandler<string, int>("wait_while", WaitWhileCommand);
        }
        
        private void LogFunction(string str) => Logger.Log(LogTag, str);
        private int HashFunction(string str) => Hash.DefaultFunc(str);
        private float FloatFunction(int value) => BitConverter.Int32BitsToSingle(value);
        private string FormatFunction(string value, string format) => string.Format(value, format);
        
        private System.Collections.IEnumerator WaitForCommand(string variableName)
        {
            // The variable's integer value is used as the number of seconds. If the name does not
            // resolve, an error is logged and the command waits one frame instead.
            if (TryGetValueInternal(variableName, out int value))
            {
                yield return WaitFor.Seconds(value);
                yield break;
            }
            
            Logger.LogError(LogTag, "No such variable as " + variableName);
            
            yield return null;
        }
        private System.Collections.IEnumerator WaitUntilCommand(string variableName, int value = 1)
        {
            // TryGetId resolves any valid name, so a variable not yet read or written waits too.
            if (TryGetId(variableName, out _))
            {
                // Checked every frame until the variable reaches at least the given value, which
                // defaults to 1.
                yield return new WaitUntil(() => TryGetValueInternal(variableName, out int v) && v >= value);
                yield break;
            }
            
            Logger.LogError(LogTag, "No such variable as " + variableName);
        }
        private System.Collections.IEnumerator WaitWhileCommand(string variableName, int value)
        {
            if (TryGetId(variableName, out _))
            {
                yield return new WaitUntil(() => TryGetValueInternal(variableName, out int v) && v == value);
                yield break;
            }
            
            Logger.LogError(LogTag, "No such variable as " + variableName);
        }
        
        private bool TryGetId(string variableName, out int id)
        {
            // A name without '$' fails and leaves id at 0.
            if (!variableName.StartsWith("$"))
            {
                id = 0;
                Logger.LogError(LogTag, variableName + " is not a valid variable name: " +
                                        $"Variable names must start with a '$'. (Did you mean to use '${variableName}'?)");
                return false;
            }
            
            // A cached name returns its id without hashing again.
            if (_idLookup.TryGetValue(variableName, out id))
            {
                return true;
            }
            
            // Only the first '_' matters. When it sits at index 1 the name has no scope, so
            // "$_coins" becomes the key "global_coins", while "$hero_hp" keeps the key "hero_hp".
            var keyScopeSeparatorIndex = variableName.IndexOf(KeyScopeSepatator);
            
            if (keyScopeSeparatorIndex == -1)
            {
                Logger.LogError(LogTag, variableName + " is not a valid variable name: " +
                                "Variable names must contains key-scope separator '_'.");
                return false;
            }
            
            var keyName = variableName[1..];
            
            if (keyScopeSeparatorIndex == 1)
                keyName = GlobalScope + keyName;
            
            id = HashFunction(keyName);
            
            // Only valid names are cached, so an invalid name logs its error again on every use.
            _idLookup[variableName] = id;
            Logger.Log(LogTag, $"Key ({keyName}) with ID ({id}) was added to lookup.");
            
            return true;
        }

        private bool TryGetValueInternal(string variableName, out int value)
        {
            if (TryGetId(variableName, out var id))
            {
                // Any name that resolves succeeds here, even if the provider has never had this id
                // set.
                value = _provider.Get(id);
                return true;
            }
            
            value = 0;
            return false;
        }
        private bool TryGetValueInternal<T>(string variableName, out T result)
        {
            if (TryGetValueInternal(variableName, out var rawData))
            {
                // When IConvertible is asked for, the stored int is returned boxed as it is.
                // Otherwise Convert.ChangeType converts it numerically, so a bool request yields
                // true for any non-zero value.
                result = typeof(T) == typeof(IConvertible)
                        ? (T)(object)rawData
                        : (T)Convert.ChangeType(rawData, typeof(T));
                return true;
            }
            
            result = default;
            return false;
        }
        
        private void SetValueInternal(string variableName, int value)
        {
            if (TryGetId(variableName, out var id))
            {
                _provider.Set(id, value);
            }
        }
        
        public override bool TryGetValue<T>(string variableName, out T result)
        {
            // Smart variables are evaluated by Yarn's SmartVariableEvaluator instead of being read
            // from the provider.
            switch (GetVariableKind(variableName))
            {
                case VariableKind.Variable:
                    return TryGetValueInternal(variableName, out result);
                case VariableKind.SmartVariable:
                    return SmartVariableEvaluator.TryGetSmartVariable(variableName, out result);
                case VariableKind.Unknown:
                default:
                    result = default;
                    return false;
            }
        }
        public override void SetValue(string variableName, string stringValue)
        {
            // Only the hash is stored, not the text, so a string can be compared but never read
            // back.
            var hashValue = HashFunction(stringValue);
            SetValueInternal(variableName, hashValue);
        }
        public override void SetValue(string variableName, float floatValue)
        {
            // Stores the float's raw bits as an int; for example, 0.5f is stored as 1056964608.
            var convertedValue = BitConverter.SingleToInt32Bits(floatValue);
            SetValueInternal(variableName, convertedValue);
        }
        public override void SetValue(string variableName, bool boolValue)
        {
            var convertedValue = boolValue ? 1 : 0;
            SetValueInternal(variableName, convertedValue);
        }
        /// <summary>
        /// Clears only the name-to-id cache; the values stay in the provider.
        /// </summary>
        public override void Clear() => _idLookup.Clear();
        /// <summary>
        /// True only for names resolved since the last Clear, not for every value the provider
        /// holds.
        /// </summary>
        public override bool Contains(string variableName) => _idLookup.ContainsKey(variableName);
        public override void SetAllVariables(Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools, bool clear = true){}
        public override (Dictionary<string, float> floats, Dictionary<string, string> strings, Dictionary<string, bool> bools) GetAllVariables()
        {
            return (null, null, null);
        }
    }
}
