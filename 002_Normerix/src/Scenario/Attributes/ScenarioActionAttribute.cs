/*
 * Marks a concrete action class with a slash-separated menu path such as "Misc/Log Action".
 * Subclasses do not inherit it.
 */
using System;

namespace Scenario.Attributes
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ScenarioActionAttribute : Attribute
    {
        public readonly string Path;

        public ScenarioActionAttribute(string path)
        {
            Path = path;
        }
    }
}
