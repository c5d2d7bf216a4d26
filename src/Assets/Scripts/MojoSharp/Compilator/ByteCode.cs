/*
 * Holds a private copy of a compiled instruction list and exposes its count, indexed reads, the
 * live list for logging, and a Destroy that empties it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MojoSharp.Compilator
{
    public class ByteCode
    {
        private List<object> byteCode;

        public ByteCode(List<object> byteCode)
        {
            this.byteCode = new List<object>(byteCode);
        }

        public ByteCode(ByteCode byteCode) : this(byteCode.byteCode)
        {
            
        }

        public int Count => byteCode.Count;

        public object GetElement(int index)
        {
            return byteCode[index];
        }

        public List<object> Log()
        {
            return byteCode;
        }

        public void Destroy()
        {
            // After this, Count and GetElement throw, and any list already returned by Log is left
            // empty.
            byteCode?.Clear();
            byteCode = null;
        }
    }
}
