using System;
#nullable enable

namespace BimManager.Core.UT
{
    /// <summary>
    /// Convenience pattern-matching helpers for <see cref="Result{T}"/>.
    /// </summary>
    public static class ResultExtensions
    {
        /// <summary>
        /// Executes <paramref name="onOk"/> when the result is successful,
        /// otherwise <paramref name="onFail"/> with the original result.
        /// </summary>
        public static TOut Match<T, TOut>(
            this Result<T> r,
            Func<T, TOut> onOk,
            Func<Result<T>, TOut> onFail)
        {
            // On success Value is passed on without a null check.
            return r.Ok ? onOk(r.Value!) : onFail(r);
        }

        /// <summary>
        /// Throws to ease “happy-path” handling:
        /// <code>
        /// var project = client.LoadProject(guid).EnsureSuccess();
        /// </code>
        /// </summary>
        public static T EnsureSuccess<T>(this Result<T> r)
        {
            // The exception message falls back to the status name when there is no message.
            if (!r.Ok)
                throw new InvalidOperationException(r.Message ?? r.Status.ToString());
            return r.Value!;
        }
    }
}
