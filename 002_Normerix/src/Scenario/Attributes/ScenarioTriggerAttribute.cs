/*
 * Marks a trigger class with a slash-separated menu path such as "Analyser/Active Lesson". It is
 * allowed once per class and is not inherited.
 */
using System;

namespace Scenario.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ScenarioTriggerAttribute : Attribute
    {
        public readonly string Path;

        public ScenarioTriggerAttribute(string path)
        {
            Path = path;
        }
    }
}
