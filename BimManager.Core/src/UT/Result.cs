namespace BimManager.Core.UT
{
    /// <summary>Basic result for operations you don’t need a value for.</summary>
    public sealed record Result(RStatus Status, string? Message = null)
    {
        /// <summary>True when operation completed successfully.</summary>
        public bool Ok => Status == RStatus.Success;

        /// <summary>Shortcut for success.</summary>
        public static Result Success() => new(RStatus.Success);

        /// <summary>Success with a returned value.</summary>
        public static Result<T> Success<T>(T value) => new(value);

        /// <summary>Failure with explicit status.</summary>
        public static Result Fail(RStatus st, string msg) => new(st, msg);

        /// <summary>Failure with explicit status and typed Result,</summary>
        public static Result<T> Fail<T>(RStatus st, string msg) => new(st, msg);
    }

    /// <summary>Generic outcome that either holds a <typeparamref name="T"/> value (when success) or carries failure details.</summary>
    public sealed record Result<T>
    {
        /// <summary>True when operation completed successfully.</summary>
        public bool Ok { get; init; }

        /// <summary>Value returned by the operation (meaningful only when <see cref="Ok"/> is true).</summary>
        public T? Value { get; init; }

        /// <summary>Fine-grained status code.</summary>
        public RStatus Status { get; init; }

        /// <summary>Human-readable message (often <c>ex.Message</c>).</summary>
        public string? Message { get; init; }

        #region factory helpers  (keep the type immutable & self-validating)

        /// <summary>
        /// The only constructor that sets Ok, so Ok and Status == Success always agree for results
        /// built here.
        /// </summary>
        internal Result(T value)
        {
            Ok = true;
            Value = value;
            Status = RStatus.Success;
        }
        internal Result(RStatus st, string? msg = null)
        {
            Ok = false;
            Status = st;
            Message = msg;
        }

        public static Result<T> Success(T v) => new(v);
        public static Result<T> Fail(RStatus st, string msg) => new(st, msg);

        /// <summary>For operations that stop in a non-error way (e.g., 
        /// user cancel): returns a non-successful result with the given
        /// status and message.</summary>
        public static Result<T> Cancel(T v, RStatus st, string msg)
            => new(st, msg);

        /// <summary>
        /// Allows returning a bare T where a Result&lt;T&gt; is expected, giving success; a null T
        /// also becomes a successful result.
        /// </summary>
        public static implicit operator Result<T>(T v) => Success(v);
        #endregion factory helpers
    }
}
