// Stand-in for Yarn Spinner's Yarn.Unity.YarnProject (package not served): an asset holding .yarn
// source text, parsed into a Program when first needed.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>
    /// Host: give the project its .yarn text through <see cref="sources"/> (one string per .yarn
    /// file), <see cref="FromSource"/>, or <see cref="FromFiles"/>. The text is parsed again
    /// whenever the sources change.
    /// </summary>
    public class YarnProject : ScriptableObject
    {
        /// <summary>The text of each .yarn file in the project.</summary>
        public List<string> sources = new();

        private Program _program;
        private string _parsedFrom;

        public static YarnProject FromSource(params string[] yarnSources)
        {
            var project = CreateInstance<YarnProject>();
            project.name = "YarnProject";
            project.sources.AddRange(yarnSources);
            return project;
        }

        public static YarnProject FromFiles(params string[] paths) => FromSource(paths.Select(File.ReadAllText).ToArray());

        /// <summary>The parsed program; a parse error is thrown as <see cref="YarnParseException"/>.</summary>
        public Program Program
        {
            get
            {
                var joined = string.Join("\n\u0000\n", sources);
                if (_program == null || _parsedFrom != joined)
                {
                    _program = Program.Parse(sources.Select((s, i) => ($"{name}[{i}]", s)));
                    _parsedFrom = joined;
                }
                return _program;
            }
        }
    }
}
