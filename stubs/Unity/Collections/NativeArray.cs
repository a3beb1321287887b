// Stand-in for Unity.Collections' NativeArray<T> and its unsafe pointer access, written from the
// callers in src/ (a texture's raw data). The array views managed memory (the owner's T[]), which
// the owner allocates pinned (GC.AllocateArray(n, pinned: true)) so that a pointer to it stays valid.
using System.Runtime.InteropServices;

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        internal readonly T[] array;

        internal NativeArray(T[] array) => this.array = array;

        public int Length => array?.Length ?? 0;
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    public static class NativeArrayUnsafeUtility
    {
        public static unsafe void* GetUnsafePtr<T>(this NativeArray<T> nativeArray) where T : struct
            => nativeArray.array == null || nativeArray.array.Length == 0 ? null
                : System.Runtime.CompilerServices.Unsafe.AsPointer(ref MemoryMarshal.GetArrayDataReference(nativeArray.array));
    }
}
