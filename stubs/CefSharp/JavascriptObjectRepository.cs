// Stand-in for CefSharp's JavascriptObjectRepository: keeps the host objects registered for page
// script, and lets a script call (object name, method name as the page writes it) reach them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CefSharp
{
    public class JavascriptObjectRepository
    {
        private readonly Dictionary<string, object> _objects = new Dictionary<string, object>();

        public JavascriptBindingSettings Settings { get; } = new JavascriptBindingSettings();

        public void Register(string name, object objectToBind, bool isAsync)
        {
            _objects.Add(name, objectToBind);
        }

        /// <summary>
        /// A page script's call such as cefCustomObject.clicked('HS 1', '7'): the method name is
        /// matched without regard to case, as the page writes it in camel case.
        /// </summary>
        public object Invoke(string objectName, string methodName, params object[] arguments)
        {
            var target = _objects[objectName];
            var method = target.GetType().GetMethods()
                .First(m => string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase)
                            && m.GetParameters().Length == arguments.Length);
            return method.Invoke(target, arguments);
        }
    }

    public class JavascriptBindingSettings
    {
        public bool LegacyBindingEnabled { get; set; }
    }
}
