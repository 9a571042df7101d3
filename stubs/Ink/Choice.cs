// Replacement of ink's runtime (Ink.Runtime): reads a small part of ink's own script language; no registry serves ink for .NET.
namespace Ink.Runtime
{
    // One option of the current choice set
    public class Choice : Object
    {
        public string text;
        public int index;
    }
}
