// Replacement of ink's runtime (Ink.Runtime): reads a small part of ink's own script language; no registry serves ink for .NET.
namespace Ink.Runtime
{
    // Base of ink's runtime objects; usable in conditions like "if (story)"
    public class Object
    {
        public static implicit operator bool(Object obj)
        {
            return !object.ReferenceEquals(obj, null);
        }
    }
}
