/*
 * Base node for analyser pipeline blocks. After node initialization it binds to the BlockInfo
 * component, forwards removal, disabling and options clicks to the injected AnalyserEditor, and
 * tracks an execution status that is mirrored into the BlockInfo's status setter. SetFieldValue
 * builds setters that send a field change through an editor command instead of writing the field
 * directly. The node overrides are sealed, so subclasses customise behaviour only through the
 * virtual hooks and ExecuteAsync. GetAllIncomingBlocks walks the graph upstream, and Save/Restore
 * hand off to ISaveableBlock when the block implements it.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using NodeGraph;
using UnityEngine;
using Reflex.Attributes;
using Normerix.Analyser.Core;
using Normerix.Analyser.Logging;
using Normerix.Analyser.Workflow;


namespace Normerix.Analyser.Blocks
{
    /// <summary>
    /// The component is required because AfterInitialize looks it up to get titles, the status
    /// indicator and the options button.
    /// </summary>
    [RequireComponent(typeof(BlockInfo))]
    public class AnalyserBlock : Node
    {
        /// <summary>
        /// Filled by Reflex injection; Logger, command execution and every lifecycle notification
        /// go through it, so a block used before injection has no editor to call.
        /// </summary>
        [Inject] public readonly AnalyserEditor Editor;
        
        public BlockInfo Info { get; private set; }
        /// <summary>
        /// Only changed through SetExecutionStatus, which also pushes the value to the visual
        /// status setter.
        /// </summary>
        public ExecutionStatus Status { get; private set; }
        public IAnalyserEditorLogger Logger => Editor.Logger;

        /// <summary>
        /// Returns a reusable callback, for example for a UI control's change event. Each call
        /// creates a fresh SetFieldCommand carrying Link, the new value and the getter/setter pair,
        /// and hands it to the editor, so the change is applied by the command rather than here.
        /// </summary>
        public Action<TValue> SetFieldValue<TBlock, TValue>(Func<TBlock, TValue> getter, Action<TBlock, TValue> setter)
            where TBlock : AnalyserBlock
        {
            return newValue =>
            {
                var command = new SetFieldCommand<TBlock, TValue>(Link, newValue, getter, setter);
                Editor.ExecuteCommand(command);
            };
        }

        /// <summary>
        /// Wraps the plain overload with a conversion step, so a callback that emits one type (such
        /// as a float) can set a field of another type. The inner setter is built once, when this
        /// method runs, and reused on every call.
        /// </summary>
        public Action<TOriginalValue> SetFieldValue<TBlock, TOriginalValue, TValue>(Func<TOriginalValue, TValue> convert,
            Func<TBlock, TValue> getter, Action<TBlock, TValue> setter)
            where TBlock : AnalyserBlock
        {
            var setValue = SetFieldValue(getter, setter);
            
            return originalValue =>
            {
                var newValue = convert(originalValue);
                setValue(newValue);
            };
        }

        /// <summary>
        /// Sealed so the BlockInfo binding always happens; subclasses put their setup in
        /// AfterBlockInitialize instead.
        /// </summary>
        protected sealed override void AfterInitialize()
        {
            if (TryGetComponent(out BlockInfo info))
            {
                this.Info = info;
                // Resetting to Idle here also puts the visual status indicator into its idle state
                // once Info is available.
                SetExecutionStatus(ExecutionStatus.Idle);

                if (Info.OptionsButton != null)
                {
                    Info.OptionsButton.onClick.AddListener(OptionsClicked);
                }
            }
            else
            {
                // Info stays null on this path. SetExecutionStatus tolerates that, but the options
                // button is never wired.
                Logger.Warning("Not found BlockInfo component on the block.");
            }
            
            // Runs whether or not BlockInfo was found, so overrides must not assume Info is set.
            AfterBlockInitialize();
        }

        protected sealed override void BeforeRemove()
        {
            // The subclass hook runs before the editor is told, so it still sees the block in its
            // pre-removal state.
            BeforeBlockRemoved();
            
            Editor.HandleBlockRemoved(this);
        }

        protected sealed override void BeforeDisable()
        {
            // Same ordering as removal: the subclass cleans up first, then the editor reacts.
            BeforeBlockDisabled();
            
            Editor.HandleBlockDisabled(this);
        }

        protected virtual void AfterBlockInitialize()
        {
        }

        protected virtual void BeforeBlockRemoved()
        {
        }

        protected virtual void BeforeBlockDisabled()
        {
        }

        protected virtual void OptionsClicked()
        {
            Editor.HandleOptionsClicked(this);
        }

        /// <summary>
        /// The default does no work and immediately marks the block Completed. Overrides that skip
        /// base must set the status themselves, and the cancellation token is ignored here.
        /// </summary>
        public virtual async UniTask ExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            await UniTask.CompletedTask;
            
            SetExecutionStatus(ExecutionStatus.Completed);
        }

        /// <summary>
        /// Status is stored even when there is no Info or setter, so the logical state stays
        /// correct even without a visual indicator.
        /// </summary>
        public void SetExecutionStatus(ExecutionStatus status)
        {
            Status = status;

            if (Info == null || Info.ExecutionStatusSetter == null)
            {
                return;
            }

            Info.ExecutionStatusSetter.SetExecutionStatus(status);
        }
        
        /// <summary>
        /// Collects the transitive upstream blocks in depth-first order: each direct input is
        /// followed by its own inputs. For a chain A→B→C, C returns [B, A]. The block itself is
        /// never included, even inside a cycle, because it is marked visited first.
        /// </summary>
        public List<AnalyserBlock> GetAllIncomingBlocks()
        {
            var blocks = new List<AnalyserBlock>();
            var visited = new HashSet<AnalyserBlock>();

            GetIncomingBlocksRecursive(blocks, visited);

            return blocks;
        }

        private void GetIncomingBlocksRecursive(List<AnalyserBlock> blocks, HashSet<AnalyserBlock> visited)
        {
            // The visited set stops infinite recursion on cyclic graphs and prevents re-walking
            // shared branches.
            if (visited.Contains(this))
            {
                return;
            }

            visited.Add(this);

            foreach (var connection in Graph.GetIncomingConnections(this))
            {
                // Nodes that are not AnalyserBlocks are skipped and not traversed through, so
                // blocks behind them are not reached along that path.
                if (connection.OutPort.Node is not AnalyserBlock incomingBlock)
                {
                    continue;
                }

                // A block already visited (reached along another path, or this block in a cycle)
                // is not added again.
                if (!visited.Contains(incomingBlock))
                {
                    blocks.Add(incomingBlock);
                }
            
                // Recursive
                incomingBlock.GetIncomingBlocksRecursive(blocks, visited);
            }
        }

        
        /// <summary>
        /// Sealed so the choice between custom block data and the default node memento is made in
        /// one place.
        /// </summary>
        public sealed override INodeMemento Save()
        {
            if (this is ISaveableBlock saveableBlock)
            {
                return saveableBlock.GetSaveData();
            }

            return base.Save();
        }

        public sealed override void Restore(INodeMemento memento)
        {
            if (this is ISaveableBlock saveableBlock)
            {
                // The memento is cast with 'as', so a memento that is not IBlockData reaches
                // LoadFromData as null.
                saveableBlock.LoadFromData(memento as IBlockData);
                return;
            }
            
            base.Restore(memento);
        }
    }
}
