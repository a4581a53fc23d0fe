/*
 * Registers the analyser's services as singletons in the Reflex container. Scene components are
 * bound as the serialized instances, and the other services are bound by type. The Graph goes
 * through a factory that configures the scene's graph before handing it out. Once the container is
 * built, LessonsManager is resolved straight away so it exists and listens to the analyser hub
 * without waiting for something to request it.
 */
using Normerix.Analyser.Charts;
using Normerix.Analyser.Core;
using Normerix.Analyser.Data;
using Normerix.Analyser.Lessons;
using Normerix.Analyser.Logging;
using Normerix.Analyser.Pipelines;
using Normerix.Analyser.UI;
using Normerix.Analyser.Validators;
using Normerix.Analyser.Visualisation;
using Normerix.Analyser.Workflow;
using Normerix.UI.Notifications;
using NodeGraph;
using Reflex.Core;
using UnityEngine;
using ModelsRepository = Normerix.Analyser.Workflow.ModelsRepository;

namespace Normerix.Analyser.Installers
{
    public class AnalyserInstaller : MonoBehaviour, IInstaller
    {
        [SerializeField] private Graph graph;
        [SerializeField] private AnalyserEditor analyserEditor;
        [SerializeField] private AnalyserHub analyserHub;
        [SerializeField] private VisualisationElementPrefabs visualisationElementPrefabs;
        [SerializeField] private ResultPreviewPrefabs resultPreviewPrefabs;
        [Header("Charts")]
        [SerializeField] private SkiaLinearChartParameters linearChartParameters;
        [SerializeField] private SkiaBoxPlotChartParameters boxPlotChartParameters;

        public void InstallBindings(ContainerBuilder containerBuilder)
        {
            // The concrete logger is exposed under IAnalyserEditorLogger, the contract that
            // GraphFactory resolves.
            containerBuilder.AddSingleton(typeof(AnalyserEditorLogger), typeof(IAnalyserEditorLogger));
            // Bound as a factory, so the Graph is initialised, given a logger and given its
            // validator before any consumer receives it.
            containerBuilder.AddSingleton(GraphFactory);
            containerBuilder.AddSingleton(typeof(RuntimeDatasetsRepository));
            containerBuilder.AddSingleton(typeof(PipelinesRepository));
            containerBuilder.AddSingleton(typeof(ModelsRepository));
            containerBuilder.AddSingleton(typeof(LessonsManager));
            containerBuilder.AddSingleton(typeof(ResultsRepository));
            containerBuilder.AddSingleton(visualisationElementPrefabs);
            containerBuilder.AddSingleton(typeof(BlockVisualisationSystem));
            containerBuilder.AddSingleton(analyserHub);
            containerBuilder.AddSingleton(analyserEditor);
            containerBuilder.AddSingleton(linearChartParameters);
            containerBuilder.AddSingleton(boxPlotChartParameters);
            // The preview prefabs add their own bindings to the same builder.
            resultPreviewPrefabs.InstallBindings(containerBuilder);
            
            containerBuilder.OnContainerBuilt += container =>
            {
                // The result is discarded. Resolving constructs the singleton, and its constructor
                // subscribes to the hub's analysis state.
                container.Resolve<LessonsManager>();
            };
        }
        
        private Graph GraphFactory(Container container)
        {
            // Initialize runs first, and the logger and connection validator are attached after it
            // to the same scene graph that is returned.
            graph.Initialize();
            graph.SetLogger(container.Resolve<IAnalyserEditorLogger>());
            graph.RegisterConnectionValidator<ConnectionTypedValidator>();
            return graph;
        }

    }
}
