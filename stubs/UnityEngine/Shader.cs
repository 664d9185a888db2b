// Stand-in for Unity's Shader (UnityEngine): no shaders are built in; one the host makes by name is then
// found by Find, which returns null for any other name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        public Shader(string name)
        {
            this.name = name;
            known[name] = this;
        }

        public static Shader Find(string name)
        {
            return known.TryGetValue(name, out Shader shader) && shader ? shader : null;
        }
    }
}
