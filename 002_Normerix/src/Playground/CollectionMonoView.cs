using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using ObservableCollections;
using R3;
using UnityEngine;
using UnityEngine.Pool;

namespace Playground
{
    /// <summary>
    /// A synchronized view for MonoBehaviour views.
    /// </summary>
    public sealed class CollectionMonoView<TModel, TView> : ISynchronizedView<TModel, TView>,
        IReadOnlyDictionary<TModel, TView> where TView : MonoBehaviour, IView<TModel>
    {
        private readonly ISynchronizedView<TModel, TView> _view;
        private readonly IObjectPool<TView> _pool;
        private readonly Dictionary<TModel, TView> _dictionary;

        public CollectionMonoView(IObservableCollection<TModel> model, IObjectPool<TView> pool)
        {
            _pool = pool;
            // Sized to the current entry count, because each initial entry adds one dictionary
            // slot.
            _dictionary = new Dictionary<TModel, TView>(model.Count);
            // Add runs for every entry already in the model, filling the dictionary before
            // OnViewChanged is attached, so those first views get no SetPosition call.
            _view = model.CreateView<TView>(Add);
            _view.ViewChanged += OnViewChanged;
        }

        /// <summary>
        /// Update the hierarchy of the views based on the changes of the model.
        /// </summary>
        private void OnViewChanged(in SynchronizedViewChangedEventArgs<TModel, TView> e)
        {
            switch (e.Action)
            {
                // An item is added to the collection but it may not be the last item of the collection.
                // The view's index need to be updated and not be appended at the end.
                case NotifyCollectionChangedAction.Add:
                    if (e.IsSingleItem)
                    {
                        // The collection index is used directly as the sibling index, which relies
                        // on the container's children following collection order.
                        SetPosition(e.NewItem.Item2, e.NewStartingIndex);
                    }
                    else
                    {
                        for (var i = 0; i < e.NewViews.Length; i++)
                        {
                            // Consecutive views take consecutive slots; for example, a start of 3
                            // with three views gives 3, 4 and 5.
                            var index = e.NewStartingIndex + i;
                            SetPosition(e.NewViews[i], index);
                        }
                    }

                    break;

                // An item is replaced with a new item: the old item's view goes back to the pool.
                case NotifyCollectionChangedAction.Replace:
                    Remove(e.OldItem.Item1);
                    // The replacing entry's view is placed at the replaced index.
                    SetPosition(e.NewItem.Item2, e.NewStartingIndex);
                    break;

                // Remove the view from the container and return it to the pool for reuse.
                case NotifyCollectionChangedAction.Remove:
                    if (e.IsSingleItem)
                    {
                        Remove(e.OldItem.Item1);
                    }
                    else
                    {
                        foreach (var model in e.OldValues)
                        {
                            Remove(model);
                        }
                    }

                    break;

                // A clear comes as a Reset: every view goes back to the pool.
                case NotifyCollectionChangedAction.Reset:
                    Clear();
                    break;

                // Sort actions are not easy to adapt to a hierarchy change, but we can handle some common cases.
                case NotifyCollectionChangedAction.Move:
                    if (e.SortOperation.IsClear)
                    {
                        Clear();
                    }
                    else if (e.SortOperation.IsReverse)
                    {
                        // Reverse will swap the order of the items in the collection.
                        // The common UI use case is we want to represent the reversed order in the hierarchy.
                        var start = e.SortOperation.Index;
                        var length = e.SortOperation.Count - 1;
                        var orderedViews = new TView[length];

                        foreach (var view in _dictionary.Values)
                        {
                            // Mirrors the view's sibling index inside the reversed range; views
                            // whose result falls outside 0..length-1 are left where they are. For
                            // example, with start 0 and Count 4, length is 3, and a view at
                            // sibling 1 gets index 3 + 0 - 1 = 2.
                            var index = length + start - GetPosition(view);

                            if (index >= 0 && index < length)
                            {
                                orderedViews[index] = view;
                            }
                        }

                        for (var i = 0; i < length; i++)
                        {
                            SetPosition(orderedViews[i], start + i);
                        }
                    }
                    else
                    {
                        // A single moved item: its view follows it to the new index.
                        SetPosition(e.NewItem.Item2, e.NewStartingIndex);
                    }

                    break;
                default:
                    // Any action not listed above ends in an exception instead of being silently
                    // skipped.
                    throw new ArgumentOutOfRangeException();
            }
        }

        private TView Add(TModel model)
        {
            var view = _pool.Get();
            view.Bind(model);
            // Dictionary.Add throws on a key that is already present, so a model that appears
            // twice fails here after a view has been taken from the pool.
            _dictionary.Add(model, view);
            return view;
        }

        private void Remove(TModel model)
        {
            // A model that is not tracked is ignored, so repeated or unknown removals do nothing.
            if (!_dictionary.Remove(model, out var view)) return;
            view.Unbind(model);
            // Sending the released view to the end means it no longer sits between the remaining
            // views, where it would shift their sibling indices.
            view.transform.SetAsLastSibling();
            _pool.Release(view);
        }

        private static int GetPosition(TView view)
        {
            return view.transform.GetSiblingIndex();
        }

        private static void SetPosition(TView view, int index)
        {
            view.transform.SetSiblingIndex(index);
        }

        private void Clear()
        {
            // The dictionary is emptied only after the loop, because changing it while enumerating
            // would throw.
            foreach (var (model, view) in _dictionary)
            {
                view.Unbind(model);
                _pool.Release(view);
            }

            _dictionary.Clear();
        }

        /// <summary>
        /// Support Linq to SyncedCollection
        /// </summary>
        public IEnumerator<TView> GetEnumerator() => _view.GetEnumerator();

        /// <summary>
        /// Support Linq to SyncedCollection
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => _view.GetEnumerator();

        public int Count => _view.Count;

        public void Dispose()
        {
            // Unsubscribing first keeps the handler from running on changes raised while the inner
            // view is disposed.
            _view.ViewChanged -= OnViewChanged;
            _view.Dispose();
        }

        public void AttachFilter(ISynchronizedViewFilter<TModel, TView> filter) => _view.AttachFilter(filter);
        public void ResetFilter() => _view.ResetFilter();

        public ISynchronizedViewList<TView> ToViewList() => _view.ToViewList();

        public NotifyCollectionChangedSynchronizedViewList<TView> ToNotifyCollectionChanged() =>
            _view.ToNotifyCollectionChanged();

        public NotifyCollectionChangedSynchronizedViewList<TView> ToNotifyCollectionChanged(
            ICollectionEventDispatcher collectionEventDispatcher) =>
            _view.ToNotifyCollectionChanged(collectionEventDispatcher);

        public object SyncRoot => _view.SyncRoot;
        public ISynchronizedViewFilter<TModel, TView> Filter => _view.Filter;
        public IEnumerable<(TModel, TView)> Filtered => _view.Filtered;
        public IEnumerable<(TModel, TView)> Unfiltered => _view.Unfiltered;
        public int UnfilteredCount => _view.UnfilteredCount;

        public event NotifyViewChangedEventHandler<TModel, TView> ViewChanged
        {
            add => _view.ViewChanged += value;
            remove => _view.ViewChanged -= value;
        }

        public event Action<RejectedViewChangedAction, int, int> RejectedViewChanged
        {
            add => _view.RejectedViewChanged += value;
            remove => _view.RejectedViewChanged -= value;
        }

        public event Action<NotifyCollectionChangedAction> CollectionStateChanged
        {
            add => _view.CollectionStateChanged += value;
            remove => _view.CollectionStateChanged -= value;
        }

        public bool ContainsKey(TModel key) => _dictionary.ContainsKey(key);
        public bool TryGetValue(TModel key, out TView value) => _dictionary.TryGetValue(key, out value);
        public TView this[TModel key] => _dictionary[key];
        public IEnumerable<TModel> Keys => _dictionary.Keys;
        public IEnumerable<TView> Values => _dictionary.Values;

        IEnumerator<KeyValuePair<TModel, TView>> IEnumerable<KeyValuePair<TModel, TView>>.GetEnumerator() =>
            _dictionary.GetEnumerator();
    }
}
