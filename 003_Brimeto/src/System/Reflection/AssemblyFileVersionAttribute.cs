/*
 * Assembly-level attribute, allowed once per assembly, that stores a file version string; a null
 * version throws ArgumentNullException, and any other string is kept unchanged.
 */
using System.Runtime.CompilerServices;
namespace System.Reflection
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    internal class AssemblyFileVersionAttribute : Attribute
    {

        public AssemblyFileVersionAttribute(string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            Version = version;

        }

        public string Version { get; private set; }
    }
}
