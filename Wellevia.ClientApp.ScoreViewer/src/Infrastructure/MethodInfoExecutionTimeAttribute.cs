using System;

namespace Wellevia.ClientApp.ScoreViewer.Infrastructure
{
    /// <summary>
    /// Marks a method whose execution time is of interest when profiling the rendering.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MethodInfoExecutionTimeAttribute : Attribute
    {
    }
}
