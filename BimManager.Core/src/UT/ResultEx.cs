/*
 * Turns an exception into a failed Result or Result<T> that carries RStatus.UnexpectedError and
 * the exception's message.
 */
using System;
using Garrano.Common.UI;
using Garrano.Log.UT;

namespace BimManager.Core.UT
{
    public static class ResultEx
    {
        /// <summary>Wraps an unexpected exception into a failure result.</summary>
        public static Result<T> FromException<T>(Exception ex) => Result<T>
            .Fail(RStatus.UnexpectedError, ex.Message);
        public static Result FromException(Exception ex) => Result
            .Fail(RStatus.UnexpectedError, ex.Message);
    }
}
