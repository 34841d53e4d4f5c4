// Part of the stand-ins for the console services in stubs/: an operation that has finished by the
// time it is begun, so its callback has run and its wait handle is signalled.
using System;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework
{
    static class Completed
    {
        public static IAsyncResult Result<T>(T value, AsyncCallback callback, object state)
        {
            var source = new TaskCompletionSource<T>(state);
            source.SetResult(value);
            if (callback != null)
            {
                callback(source.Task);
            }
            return source.Task;
        }

        public static T End<T>(IAsyncResult result)
        {
            return ((Task<T>)result).Result;
        }
    }
}
