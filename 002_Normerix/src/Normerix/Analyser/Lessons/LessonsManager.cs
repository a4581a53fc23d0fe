/*
 * Walks the level's lessons in order. For each lesson it resets the results, dataset and model
 * repositories, then loads that lesson's pipelines, proposed models and datasets. The hub's
 * analysis state and the auto-advance flag are both observed, and a Successful analysis moves to
 * the next lesson while auto-advance is on. NextLesson raises LessonChanged after the new lesson
 * is loaded. The injected repositories and level data are used only from NextLesson onward, so
 * they must be injected before the first lesson loads.
 */
using System.Collections.Generic;
using System.Linq;
using Normerix.Analyser.Data;
using Normerix.Analyser.Pipelines;
using Normerix.Analyser.UI;
using Normerix.Gameplay;
using R3;
using Reflex.Attributes;

namespace Normerix.Analyser.Lessons
{
    public class LessonsManager : System.IDisposable
    {
        [Inject] private readonly LevelData _levelData;
        [Inject] private ResultsRepository _resultsRepository;
        [Inject] private readonly RuntimeDatasetsRepository _runtimeDatasetsRepository;
        [Inject] private readonly PipelinesRepository _pipelinesRepository;
        [Inject] private readonly Workflow.ModelsRepository _modelsRepository;
        
        private Lesson[] Lessons => _levelData.Lessons;
        
        private readonly AnalyserHub _analyserHub;
        private readonly System.IDisposable _analyserStateSubscription;
        private readonly System.IDisposable _autoGoSubscription;
        
        public Lesson CurrentLesson { get; private set; }
        public delegate void LessonChangedEventHandler(Lesson oldLesson, Lesson newLesson);
        public event LessonChangedEventHandler LessonChanged;
        
        public Observable<bool> AllCaptured { get; private set; }
        
        public ReactiveProperty<bool> AutoGoToNextLesson { get; }
        
        /// <summary>
        /// -1 means no lesson is loaded yet, so the first NextLesson loads index 0. Until then
        /// CurrentLesson is null.
        /// </summary>
        public int CurrentLessonIdx { get; private set; } = -1;
        
        public LessonsManager(AnalyserHub analyserHub)
        {
            _analyserHub = analyserHub;
            _analyserStateSubscription = _analyserHub.CurrentAnalysisState.Subscribe(OnAnalyserStateChanged);
            AutoGoToNextLesson = new ReactiveProperty<bool>(true);
            // ReactiveProperty sends its current value on subscribe, so
            // OnAutoGoToNextLessonChanged runs once here with true.
            _autoGoSubscription = AutoGoToNextLesson.Subscribe(OnAutoGoToNextLessonChanged);
        }
        
        public void Dispose()
        {
            _analyserStateSubscription?.Dispose();
            _autoGoSubscription?.Dispose();
        }
        
        private void OnAnalyserStateChanged(AnalysisState state)
        {
            // Both handlers test the same pair of conditions. Turning auto-advance on while the
            // last analysis stands as Successful advances at once.
            if (state == AnalysisState.Successful && AutoGoToNextLesson.Value)
            {
                NextLesson();
            }
        }
        
        private void OnAutoGoToNextLessonChanged(bool autoGo)
        {
            if (autoGo && _analyserHub.CurrentAnalysisState.Value == AnalysisState.Successful)
            {
                NextLesson();
            }
        }

        private void LoadLesson(Lesson lesson)
        {
            // Clearing comes first so the previous lesson's results, datasets, models and
            // photoable mappings cannot leak in. It also lets the new configs map the same
            // photoables again.
            _resultsRepository.ClearResults();
            _runtimeDatasetsRepository.ClearAll();
            _modelsRepository.ClearModels();
            PipelineConfig[] pipelineConfigs = lesson.Pipelines
                .Select(lp => lp.Pipeline)
                .ToArray();
            // Pipelines are added or updated, not cleared, unlike the other repositories.
            _pipelinesRepository.AddOrUpdatesPipelines(pipelineConfigs);
            List<Observable<bool>> allCapturedObservables = new List<Observable<bool>>();
            foreach (LessonData lessonPipeline in lesson.Pipelines)
            {
                foreach (var dataset in lessonPipeline.Datasets)
                {
                    if (dataset.ProposedModel != null)
                    {
                        _modelsRepository.RegisterModel(dataset.ProposedModel);
                    }
                    // Table configs are checked first. A TableDatasetConfig is also passed where a
                    // DatasetConfig is expected, so testing it after the photo branch would make
                    // it a photo dataset.
                    if (dataset is Datasets.TableDatasetConfig tableDatasetConfig)
                    {
                        // A duplicate id makes the create method return false, so the repeated
                        // dataset adds nothing to the combined stream.
                        if (_runtimeDatasetsRepository.TryCreateTableDataset(tableDatasetConfig, out Data.TableDataset tableDataset))
                        {
                            allCapturedObservables.Add(tableDataset.AllCaptured);
                        }
                    }
                    else if (_runtimeDatasetsRepository.TryCreatePhotoDataset(dataset, out Data.PhotoDataset photoDataset))
                    {
                        allCapturedObservables.Add(photoDataset.AllCaptured);
                    }
                    
                }
            }
            // This is true only when every dataset reports all captured; a lesson with no datasets
            // has nothing to capture. AllCaptured is a new observable for each lesson, so
            // subscribers must subscribe again on LessonChanged.
            AllCaptured = allCapturedObservables.Count == 0
                ? Observable.Return(true)
                : Observable.CombineLatest(allCapturedObservables).Select(values => values.All(v => v));
            
            // Set last, so CurrentLesson still holds the previous lesson while loading runs.
            CurrentLesson = lesson;
        }

        public void SkipToLesson(int lessonIdx)
        {
            // Example: at index -1 with a target of 2, this calls NextLesson three times and
            // raises LessonChanged three times. It stops early at the last lesson, and a target at
            // or below the current index does nothing.
            while (CurrentLessonIdx < lessonIdx)
            {
                if (!NextLesson()) break;
            }
        }

        public bool NextLesson()
        {
            // With three lessons and the index at 2, 3 >= 3 returns false, and no load or event
            // happens.
            if (CurrentLessonIdx + 1 >= Lessons.Length) return false;

            CurrentLessonIdx++;
            Lesson oldLesson = CurrentLesson;
            LoadLesson(Lessons[CurrentLessonIdx]);
            // Raised after loading, so handlers already see the new CurrentLesson and AllCaptured.
            LessonChanged?.Invoke(oldLesson, CurrentLesson);
            return true;
        }
    }
}
