// Stand-in for Eflatun.SceneReference's SceneReference (package not served): a serializable scene
// reference by asset GUID, resolved to the path, name and build index of a scene registered with the
// SceneManager stand-in.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Eflatun.SceneReference
{
    /// <summary>
    /// A scene's GUID here is derived from its path (32 hex digits), so references made with
    /// <see cref="FromScenePath"/> and with <c>new SceneReference(guid)</c> agree. Like the package, the
    /// class does not override equality.
    /// </summary>
    [Serializable]
    public class SceneReference
    {
        private const string EmptyGuid = "00000000000000000000000000000000";
        private static readonly Dictionary<string, string> _guidToPath = new(StringComparer.OrdinalIgnoreCase);

        [SerializeField] private string guid = EmptyGuid;

        /// <summary>An empty reference.</summary>
        public SceneReference() { }

        public SceneReference(string guid)
        {
            if (string.IsNullOrWhiteSpace(guid) || guid.Length != 32)
                throw new ArgumentException($"'{guid}' is not a scene GUID", nameof(guid));
            this.guid = guid.ToLowerInvariant();
        }

        /// <summary>Makes a reference to the scene at a path such as "Assets/Scenes/Level.unity".</summary>
        public static SceneReference FromScenePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentException("Scene path is empty", nameof(path));
            return new SceneReference(GuidOf(path));
        }

        public string Guid => string.IsNullOrEmpty(guid) ? EmptyGuid : guid;

        public string Path
        {
            get
            {
                if (Guid == EmptyGuid)
                    throw new InvalidOperationException("The SceneReference is empty: it does not reference any scene");
                return PathOf(Guid) ?? throw new InvalidOperationException($"No scene with GUID {Guid} is known");
            }
        }

        public override string ToString() => Guid == EmptyGuid ? "SceneReference(empty)" : $"SceneReference({PathOf(Guid) ?? Guid})";

        private static string GuidOf(string path)
        {
            var sceneGuid = Hash(path);
            _guidToPath[sceneGuid] = path;
            return sceneGuid;
        }

        /// <summary>Known from FromScenePath, else looked up among the scenes registered in the build.</summary>
        private static string PathOf(string sceneGuid)
        {
            if (_guidToPath.TryGetValue(sceneGuid, out var known))
                return known;
            for (var i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
            {
                var path = SceneUtility.GetScenePathByBuildIndex(i);
                if (path != null && Hash(path) == sceneGuid)
                    return _guidToPath[sceneGuid] = path;
            }
            return null;
        }

        private static string Hash(string path) =>
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(path))).ToLowerInvariant();
    }
}
