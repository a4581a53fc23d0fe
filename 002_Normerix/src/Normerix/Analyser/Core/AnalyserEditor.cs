/*
 * Runs the node-graph editor for an analysis pipeline. SetPipeline clears the injected Graph and
 * fills it from the pipeline's saved bytes or, if there are none, from its pre-placed blocks, and
 * only then starts listening to graph history. Each history change, creation, duplication or
 * removal rebuilds BlocksCountMap, and CanCreateBlock checks that map against the pipeline's
 * per-block limits. Save serializes the active blocks and every connection into an EditorInfo.
 * Load rebuilds nodes under their saved ids before reconnecting ports by those ids. WorkflowRunner
 * awaits the blocks reachable from a start block one at a time, in topological order, and ends in
 * Complete or Error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using Normerix.Analyser.Blocks;
using Normerix.Analyser.Logging;
using Normerix.Analyser.Pipelines;
using Normerix.Analyser.Pipelines.Criteria;
using Normerix.Analyser.Pipelines.Results;
using Normerix.Analyser.Ports;
using Normerix.Analyser.Workflow;
using Normerix.SaveSystem;
using NodeGraph;
using NodeGraph.History;
using Reflex.Attributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Normerix.Analyser.Core
{
    public class AnalyserEditor : MonoBehaviour
    {
        public event Action PipelineChanged;
        public event Action BlocksCountChanged;

        /// <summary>
        /// The setter also pushes the flag into Graph, so the graph blocks edits itself. The getter
        /// reads only the local copy, so setting Graph.IsReadonly directly is not reflected here.
        /// </summary>
        public bool IsReadonly
        {
            get => _isReadonly;
            set
            {
                Graph.IsReadonly = value;
                _isReadonly = value;
            }
        }

        [Header("Block Visualisation")]
        [SerializeField] private VisualisationBlock visualBlockPrefab;
        [SerializeField] private PortDataType visualisationPortType;
        [SerializeField] private Vector2 visualBlockOffset;

        /// <summary>
        /// These fields are filled by the Reflex container, not the Inspector, and the members
        /// below use Graph without a null check.
        /// </summary>
        [Inject] public readonly Graph Graph;
        [Inject] public readonly IAnalyserEditorLogger Logger;

        [Inject] private ResultsRepository _resultsRepository;

        private bool _isReadonly;

        public bool CanZoom
        {
            get => Graph.Viewport.CanZoom;
            set => Graph.Viewport.CanZoom = value;
        }

        public bool CanPan
        {
            get => Graph.Viewport.CanPan;
            set => Graph.Viewport.CanPan = value;
        }

        public VisualisationBlock VisualisationBlockPrefab => visualBlockPrefab;

        public PortDataType VisualisationPortType => visualisationPortType;

        public Vector2 VisualisationBlockOffset => visualBlockOffset;

        public float ScaleFactor => Graph.Viewport.ScaleFactor;

        /// <summary>
        /// Stays null until the first SetPipeline, and BlocksList, CanCreateBlock,
        /// RecalculateBlocksCount and Load all depend on it.
        /// </summary>
        public Pipeline CurrentPipeline { get; private set; }

        public AnalyserBlocksList BlocksList => CurrentPipeline?.Config.BlocksList;

        private void Start()
        {
            // A connection drag released over empty viewport space reaches HandleViewportDropped.
            Graph.OnViewportDropped += HandleViewportDropped;
        }
        
        #region Blocks

        public void SetPipeline(Pipeline pipeline)
        {
            // Passing the same reference changes nothing: the graph, its history and the counts
            // are kept, and PipelineChanged is not raised.
            if (CurrentPipeline == pipeline)
                return;

            CurrentPipeline = pipeline;

            // Building the graph below must not reach HandleHistoryChanged, which would rebuild
            // counts and raise OnHistoryChanged once per step. The handler is detached here and
            // reattached once the pipeline is in place.
            Graph.OnHistoryChanged -= HandleHistoryChanged;
            
            Graph.ClearHistory();
            Graph.Clear();

            // Saved data takes priority over pre-placed blocks, and with neither the graph stays
            // empty. A null pipeline that differs from the current one fails at this point.
            if (pipeline.Data != null)
            {
                Load(pipeline.Data);
            }
            else if (pipeline.Config.PrePlacedBlocks.Length > 0)
            {
                foreach (PrePlacedBlockInfo block in pipeline.Config.PrePlacedBlocks)
                {
                    // Config positions are in unscaled units: (100, 50) at ScaleFactor 2 becomes
                    // (200, 50 × 2 = 100). noRecalculate defers the count to the single rebuild at
                    // the end.
                    AnalyserBlock node = CreateBlock(block.Block, block.Position * ScaleFactor, noRecalculate: true);

                    node.CanDuplicate = block.CanDuplicate;
                    node.CanRemove = block.CanRemove;
                }

                RecenterViewport();
            }

            Graph.OnHistoryChanged += HandleHistoryChanged;
            // This second clear makes the freshly built graph the baseline, so undo cannot step
            // back into an empty graph.
            Graph.ClearHistory();

            PipelineChanged?.Invoke();
            // PipelineChanged listeners run before this line, while BlocksCountMap still holds the
            // previous pipeline's counts.
            RecalculateBlocksCount();
        }

        /// <summary>
        /// Each PossibleResult whose criteria group is met saves the result once, so two matches
        /// store it twice and no match stores nothing. A read-only editor saves nothing.
        /// </summary>
        public void ProcessAndTrySaveResult(IPipelineResult result, HashSet<AResultCriteriaModel> criteria)
        {
            if (IsReadonly)
                return;

            foreach (PossibleResult possibleResult in CurrentPipeline.Config.PossibleResults)
            {
                if (possibleResult.CriteriaGroup.IsMet(criteria))
                    _resultsRepository.SaveResult(possibleResult, result);
            }
        }

        /// <summary>
        /// The cast requires the prefab to produce an AnalyserBlock node. Callers that create
        /// blocks in a batch pass noRecalculate and rebuild the counts once afterwards.
        /// </summary>
        public AnalyserBlock CreateBlock(AnalyserBlock blockPrefab, Vector2 position, bool noRecalculate = false)
        {
            var block = (AnalyserBlock)Graph.CreateNode(blockPrefab, position);

            if (!noRecalculate)
                RecalculateBlocksCount();

            return block;
        }

        /// <summary>
        /// Returns false for blocks that have no max-count entry; a max of 0 means no limit.
        /// RecalculateBlocksCount gives every mapped block a count, so those always have a current
        /// count.
        /// </summary>
        public bool CanCreateBlock(AnalyserBlock block)
        {
            Dictionary<string, int> maxCountOnPipeline = BlocksList.GetMaxCountOnPipeline();

            string blockId = block.Info.UniqueId;

            bool hasMaxCount = maxCountOnPipeline.TryGetValue(blockId, out int maxCount);
            bool hasCurentCount = BlocksCountMap.TryGetValue(blockId, out int currentCount);

            // With a max of 3: a current count of 2 allows creation and 3 refuses it. A max of 0
            // allows any count.
            return hasMaxCount && hasCurentCount && (maxCount == 0 || currentCount < maxCount);
        }

        public void DuplicateSelectedBlocks(Vector2 duplicateOffset)
        {
            Graph.DuplicateSelectedNodes(duplicateOffset);
            RecalculateBlocksCount();
        }

        public void RemoveSelectedBlocks()
        {
            Graph.RemoveSelectedNodes();
            RecalculateBlocksCount();
        }

        /// <summary>
        /// Each recalculation replaces this dictionary with a new one rather than editing it, so a
        /// reference a caller keeps goes stale after the next change.
        /// </summary>
        public Dictionary<string, int> BlocksCountMap = new();

        public void RecalculateBlocksCount()
        {
            BlocksCountMap = new Dictionary<string, int>();

            // Nodes with IsActive false and nodes that are not AnalyserBlocks are not counted.
            // ToArray takes a snapshot before the loop.
            foreach (AnalyserBlock block in Graph.GetAllNodes()
                     .Where(n => n.IsActive)
                     .OfType<AnalyserBlock>()
                     .ToArray())
            {
                string blockId = block.GetComponent<BlockInfo>().UniqueId;

                // The first node with an id is inserted as 1 and each later one increments it, so
                // three nodes with the same id end at 3.
                if (!BlocksCountMap.TryAdd(blockId, 1))
                    BlocksCountMap[blockId]++;
            }

            // Mapped ids with no node in the graph get 0, so CanCreateBlock finds a current count
            // for them. Ids present in the graph but not mapped keep their counts yet have no max
            // entry.
            foreach (string blockId in BlocksList.GetMappedBlocks().Keys)
            {
                BlocksCountMap.TryAdd(blockId, 0);
            }

            BlocksCountChanged?.Invoke();
        }

        public void RecenterViewport()
        {
            Vector2 localCenter = Graph.GetBoundsCenter();
            Graph.Viewport.MoveTo(localCenter);
        }

        #endregion

        #region Node Events

        public void ExecuteCommand(IGraphCommand command)
        {
            Graph.ExecuteCommand(command);
        }

        public event Action<AnalyserBlock> OnBlockDisabled;
        public event Action<AnalyserBlock> OnBlockRemoved;
        public event Action<AnalyserBlock> OnOptionsClicked;

        /// <summary>
        /// Ignored in read-only mode and when the drag began from an existing connection. Only
        /// ports on a VisualizableBlock try to add a visualisation block, placed at the pointer's
        /// position.
        /// </summary>
        private void HandleViewportDropped(PointerEventData data, Port port)
        {
            if (IsReadonly)
                return;

            if (Graph.IsNewConnectionFromExisting)
                return;

            if (port.Node is VisualizableBlock visualizableBlock)
                visualizableBlock.TryCreateVisualisationBlockFromPort(port, data.position);
        }

        internal void HandleBlockDisabled(AnalyserBlock block)
        {
            OnBlockDisabled?.Invoke(block);
        }

        internal void HandleBlockRemoved(AnalyserBlock block)
        {
            OnBlockRemoved?.Invoke(block);
        }

        /// <summary>
        /// Of the three relays from blocks, only this one is suppressed in read-only mode.
        /// </summary>
        internal void HandleOptionsClicked(AnalyserBlock block)
        {
            if (IsReadonly)
                return;

            OnOptionsClicked?.Invoke(block);
        }

        #endregion

        #region History

        /// <summary>
        /// Gates only Undo and Redo. CanUndo and CanRedo report the graph's state regardless of
        /// this flag.
        /// </summary>
        public bool CanUndoRedo { get; set; } = true;

        public bool CanUndo => Graph.CanUndo;

        public bool CanRedo => Graph.CanRedo;

        public event Action OnHistoryChanged;

        public void Undo()
        {
            if (!CanUndoRedo) return;
            Graph.Undo();
        }

        public void Redo()
        {
            if (!CanUndoRedo) return;
            Graph.Redo();
        }

        /// <summary>
        /// Rebuilding counts on every history change keeps BlocksCountMap correct after an undo or
        /// redo of a creation or removal.
        /// </summary>
        private void HandleHistoryChanged()
        {
            OnHistoryChanged?.Invoke();
            RecalculateBlocksCount();
        }

        #endregion
        
        #region Save & Load

        [Inject] private ISerializer _serializer;

        [System.Serializable]
        public class EditorInfo
        {
            public List<SaveBlockInfo> Blocks;
            public List<ConnectionInfo> Connections;

            public EditorInfo() { }

            public EditorInfo(List<SaveBlockInfo> blocks, List<ConnectionInfo> connections)
            {
                Blocks = blocks;
                Connections = connections;
            }
        }

        [System.Serializable]
        public class SaveBlockInfo
        {
            /// <summary>
            /// The graph's NodeId. Load recreates the node under this id so that saved connections,
            /// which refer to nodes by id, still match.
            /// </summary>
            public uint Id;
            public string UniqueId;
            public Vector2 LocalPosition;
            /// <summary>
            /// Sibling index. Save sorts by it, so Load recreates blocks in the same sibling order.
            /// </summary>
            public int Order;
            /// <summary>
            /// Stays null for blocks that are not ISaveableBlock. Load hands it back only to
            /// ISaveableBlock nodes.
            /// </summary>
            public IBlockData ParameterValues;

            public SaveBlockInfo() { }

            public SaveBlockInfo(AnalyserBlock block)
            {
                Id = block.NodeId;
                UniqueId = block.Info.UniqueId;
                LocalPosition = block.LocalPosition;
                Order = block.GetSiblingIndex();

                if (block is ISaveableBlock saveableBlock)
                    ParameterValues = saveableBlock.GetSaveData();
            }

            public static SaveBlockInfo FromBlock(AnalyserBlock block)
            {
                return new SaveBlockInfo(block);
            }
        }

        [System.Serializable]
        public class ConnectionInfo
        {
            /// <summary>
            /// A connection is stored as two (node id, port name) pairs, which Load turns back into
            /// PortIds.
            /// </summary>
            public uint NodeOut;
            public string PortOut;
            public uint NodeIn;
            public string PortIn;

            public ConnectionInfo() { }

            public ConnectionInfo(Connection connection)
            {
                NodeOut = connection.OutPort.Node.NodeId;
                PortOut = connection.OutPort.PortName;
                NodeIn = connection.InPort.Node.NodeId;
                PortIn = connection.InPort.PortName;
            }

            public static ConnectionInfo FromConnection(Connection connection)
            {
                return new ConnectionInfo(connection);
            }
        }

        public byte[] Save()
        {
            // Only active AnalyserBlocks are saved, ordered by sibling index. Connections are
            // taken from the graph without filtering.
            List<SaveBlockInfo> savedBlocks = Graph.GetAllNodes()
                .Where(n => n.IsActive)
                .OfType<AnalyserBlock>()
                .Select(SaveBlockInfo.FromBlock)
                .OrderBy(block => block.Order).ToList();

            List<ConnectionInfo> savedConnections = Graph.GetAllConnections()
                .Select(ConnectionInfo.FromConnection).ToList();

            var editorInfo = new EditorInfo(savedBlocks, savedConnections);

            return _serializer.Serialize(editorInfo);
        }

        public void SaveCurrentPipeline()
        {
            Logger.Info("Save pipeline editor data...");
            // SetPipeline prefers this Data over the pre-placed blocks the next time the pipeline
            // is opened.
            CurrentPipeline.Data = Save();
        }

        /// <summary>
        /// Does not clear the graph itself; SetPipeline clears it first. If deserialization yields
        /// null, the graph is left as it was and only the history is cleared.
        /// </summary>
        public void Load(byte[] data)
        {
            var editorInfo = _serializer.Deserialize<EditorInfo>(data);

            if (editorInfo is not null)
            {
                // The visualisation prefab is added so that saved visualisation blocks can be
                // rebuilt. A saved UniqueId that is in neither source makes the indexer below
                // throw KeyNotFoundException.
                Dictionary<string, AnalyserBlock> blocksCollector = BlocksList.GetMappedBlocks();
                blocksCollector.Add(visualBlockPrefab.GetComponent<BlockInfo>().UniqueId, visualBlockPrefab);

                foreach (SaveBlockInfo savedBlock in editorInfo.Blocks)
                {
                    Node block = Graph.CreateNode(blocksCollector[savedBlock.UniqueId], savedBlock.LocalPosition,
                        savedBlock.Id);

                    block.LocalPosition = savedBlock.LocalPosition;

                    if (block is ISaveableBlock saveableBlock)
                        saveableBlock.LoadFromData(savedBlock.ParameterValues);
                }

                // Connections are created only after every block exists, because PortId refers to
                // nodes by id. A connection that TryCreateConnection rejects is dropped without
                // notice.
                foreach (ConnectionInfo savedConnection in editorInfo.Connections)
                {
                    var portOut = new PortId(savedConnection.NodeOut, savedConnection.PortOut);
                    var portIn = new PortId(savedConnection.NodeIn, savedConnection.PortIn);

                    Graph.TryCreateConnection(portOut, portIn);
                }
            }

            // Keeps the load itself out of the undo history.
            Graph.ClearHistory();
        }
        #endregion

        #region Workflow

        public class WorkflowRunner
        {
            private readonly Graph _graph;
            private readonly IAnalyserEditorLogger _logger;
            private readonly StartBlock _startBlock;
            /// <summary>
            /// Each RunWorkflow builds a new runner, so every run has its own token source.
            /// </summary>
            private readonly System.Threading.CancellationTokenSource _workflowTokenSource;

            private AnalyserBlock[] _allBlocks;
            private AnalyserBlock[] _executionOrder;

            public WorkflowRunner(Graph graph, IAnalyserEditorLogger logger, StartBlock startBlock)
            {
                _graph = graph;
                _logger = logger;
                _startBlock = startBlock;
                _workflowTokenSource = new System.Threading.CancellationTokenSource();
            }

            private void InitializeBlocks()
            {
                // Only nodes reachable from the start block are reset to Idle. The start block is
                // then marked Calculating.
                _allBlocks = _graph.GetAllReachableNodes(_startBlock)
                    .OfType<AnalyserBlock>()
                    .ToArray();

                foreach (AnalyserBlock block in _allBlocks)
                    block.SetExecutionStatus(ExecutionStatus.Idle);

                _startBlock.StartCalculation();
                _startBlock.SetExecutionStatus(ExecutionStatus.Calculating);
            }

            /// <summary>
            /// Every reachable LoadBlock needs an incoming connection directly from the start
            /// block. Each offender is logged and marked Error, not just the first one found.
            /// </summary>
            private bool IsAnyLoadBlockNotConnected()
            {
                LoadBlock[] loadBlocks = _allBlocks.OfType<LoadBlock>()
                    .ToArray();

                var isAnyNotConnected = false;
                foreach (LoadBlock loadBlock in loadBlocks)
                {
                    bool isThisLoadNotConnected = !_graph.GetIncomingConnections(loadBlock)
                        .Any(incomingConnection => incomingConnection.OutPort.Node == _startBlock);

                    if (isThisLoadNotConnected)
                    {
                        isAnyNotConnected = true;

                        _logger.NotifyError("Блок " + loadBlock.Info.Title + " не подключен к началу рабочего процесса.");
                        loadBlock.SetExecutionStatus(ExecutionStatus.Error);
                    }
                }

                return isAnyNotConnected;
            }

            public void Run()
            {
                InitializeBlocks();

                // If any LoadBlock is unconnected, no block executes; Error cleans up through
                // Complete and then marks the start block Error.
                if (IsAnyLoadBlockNotConnected())
                {
                    Error();
                    return;
                }

                // Forget starts the run without awaiting it, so Run returns at once and exceptions
                // thrown during execution are not passed back to its caller.
                RunExecution(_workflowTokenSource.Token).Forget();
            }

            /// <summary>
            /// Cancels the running execution. RunExecution then reaches Complete or Error, which
            /// dispose the token source again. Once the run has ended (Complete clears the blocks)
            /// the source is already disposed and is not cancelled.
            /// </summary>
            public void Stop()
            {
                _startBlock.StopCalculation();
                _startBlock.SetExecutionStatus(ExecutionStatus.Idle);

                // _allBlocks is non-null only between InitializeBlocks and Complete, so
                // cancellation is requested only while a run is in progress.
                if (_allBlocks != null)
                    _workflowTokenSource?.Cancel();
                _workflowTokenSource?.Dispose();

                _logger.NotifyInfo("Рабочий процесс остановлен.");
            }

            private void Error()
            {
                // Reuses Complete's cleanup, then overwrites its Completed status with Error.
                Complete();

                _startBlock.SetExecutionStatus(ExecutionStatus.Error);
            }

            private void Complete()
            {
                _startBlock.StopCalculation();
                _startBlock.SetExecutionStatus(ExecutionStatus.Completed);

                _workflowTokenSource?.Dispose();

                // Clearing these marks the run as finished, which Stop checks before cancelling.
                _allBlocks = null;
                _executionOrder = null;
            }

            private async UniTaskVoid RunExecution(System.Threading.CancellationToken cancellationToken)
            {
                // Skip(1) leaves out the first node of the order, the start block, which
                // InitializeBlocks has already started.
                _executionOrder = _graph.GetNodesByTopologicalOrder(_startBlock).Skip(1)
                    .OfType<AnalyserBlock>()
                    .ToArray();

                // Each block is awaited before the next begins. A block that ends with Error
                // status stops all the blocks after it.
                foreach (AnalyserBlock block in _executionOrder)
                {
                    try
                    {
                        await block.ExecuteAsync(cancellationToken);
                    }
                    catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
                    {
                        // A stopped run is not a failure: Stop has already reset the start block.
                        return;
                    }
                    catch (Exception e)
                    {
                        // Any other exception ends the run as Error and is rethrown, wrapped with
                        // the failing block's title.
                        Error();
                        throw new Exception("Error while executing block " + block.Info.Title, e);
                    }

                    if (block.Status == ExecutionStatus.Error)
                    {
                        Error();
                        return;
                    }
                }

                Complete();
            }
        }

        private WorkflowRunner _workflowRunner;

        public void RunWorkflow(StartBlock startBlock)
        {
            // Replaces any earlier runner without stopping it.
            _workflowRunner = new WorkflowRunner(Graph, Logger, startBlock);
            _workflowRunner.Run();
        }

        public void StopWorkflow()
        {
            // Needs a preceding RunWorkflow; otherwise _workflowRunner is null here.
            _workflowRunner.Stop();
            _workflowRunner = null;
        }

        #endregion
    }
}
