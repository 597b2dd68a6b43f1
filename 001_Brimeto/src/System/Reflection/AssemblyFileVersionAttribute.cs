/*
 * Declares an assembly-level attribute that stores a file version string and rejects null in its
 * constructor.
 */
using System;

namespace System.Reflection
{
    [AttributeUsage(AttributeTargets.Assembly)]
    class AssemblyFileVersionAttribute : Attribute
    {
        public AssemblyFileVersionAttribute(string version)
        {
            if (version == null)
                throw new ArgumentNullException("version");
            Version = version;
        }
        /// <summary>
        /// Set only by the constructor, so it is never null.
        /// </summary>
        public string Version { get; private set; }
    }
}
