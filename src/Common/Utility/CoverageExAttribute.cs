using System;

namespace Mivolin.Common.Utility
{
    /// <summary>
    /// Marks a class that coverage tools leave out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class CoverageExAttribute : Attribute
    {
    }
}
