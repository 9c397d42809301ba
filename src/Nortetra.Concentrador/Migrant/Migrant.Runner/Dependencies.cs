/*
 * Loads assemblies the runtime cannot find on its own from resources embedded in the executing
 * assembly. Initialize registers an AssemblyResolve handler that checks for a matching resource
 * with Exists, then reads its bytes with RetrieveBinary and loads them. It has to be registered
 * before any embedded assembly is first needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Migrant.Runner
{
    public static class Dependencies
    {
        public static void Initialize()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (o, a) =>
            {
                var name = a.Name.Split(',').First();

                var filename = $"{name}.dll";
                if (Exists(filename))
                {
                    return System.Reflection.Assembly.Load(RetrieveBinary(filename));
                }

                // Returning null lets the runtime fail the load as it normally would.
                return null;
            };
        }

        public static bool Exists(string filename)
        {
            foreach (var a in new[] {System.Reflection.Assembly.GetExecutingAssembly()})
            {
                var manifestResourceNames = a.GetManifestResourceNames();
                
                // A suffix match ignores the namespace prefix that embedding puts on resource
                // names.
                if (manifestResourceNames.Any(m => m.EndsWith(filename))) return true;
            }

            return false;
        }

        public static byte[] RetrieveBinary(string filename)
        {
            foreach (var a in new[] { System.Reflection.Assembly.GetExecutingAssembly() })
            {
                var resourceNames = a.GetManifestResourceNames();

                // When several resources end with the name, the first one listed is used.
                var fullFilename = resourceNames.FirstOrDefault(m => m.EndsWith(filename));
                if (fullFilename == null) continue;

                using (var st = a.GetManifestResourceStream(fullFilename))
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        st.CopyTo(ms);
                        return ms.ToArray();
                    }
                }
            }

            // Null when no resource matches, so callers check Exists first.
            return null;
        }
    }
}
