/*
 * Keeps registered model assets grouped by their exact runtime type. Lookup also uses the exact
 * type, so GetModelsOfType<ClassificationModel>() does not return FallbackClassificationModel
 * instances, which are registered under their own type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Normerix.Analyser.Workflow
{
    public class ModelsRepository
    {
        private Dictionary<Type, List<AModelSo>> _models = new Dictionary<Type, List<AModelSo>>();
        public IReadOnlyDictionary<Type, List<AModelSo>> Models => _models;

        public void RegisterModel(AModelSo model)
        {
            Type type = model.GetType();
            if (_models.TryGetValue(type, out List<AModelSo> modelList))
            {
                // Registering the same instance twice only logs a warning, and the list keeps a
                // single copy.
                if (modelList.Contains(model))
                {
                    Debug.LogWarning($"Model of type {type} is already registered.");
                    return;
                }

                modelList.Add(model);
            }
            else
            {
                _models[type] = new List<AModelSo> { model };
            }
        }

        public IReadOnlyList<T> GetModelsOfType<T>() where T : AModelSo
        {
            if (_models.TryGetValue(typeof(T), out List<AModelSo> modelList))
            {
                // Returns a new list on each call. Each cast succeeds because a list stored under
                // typeof(T) holds only objects of exactly that type.
                return modelList.ConvertAll(model => (T)model);
            }

            return new List<T>();
        }

        public void ClearModels()
        {
            _models.Clear();
        }
    }
}
