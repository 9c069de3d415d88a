// Stand-in for Mono.Android's Java.Lang.Object (the base of every bound Java class) and
// Java.Util.UUID: only the members the Droid code calls.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Java-backed classes; there is no Java peer here, so Dispose only marks it.
    /// </summary>
    public class Object : IDisposable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        private readonly Guid m_Value;

        private UUID(Guid value)
        {
            m_Value = value;
        }

        public static UUID FromString(string name)
        {
            return new UUID(Guid.Parse(name));
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
