/*
 * Builds text descriptions of methods and stack frames for log entries, using stack frames and
 * reflection. The "current method" helpers skip a fixed number of frames, so their result depends
 * on how deep the call to them sits. SetStackFrameDep fills a GarranoLog's file, line and method
 * fields from an exception's trace.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Linq.Expressions;

namespace Garrano.Log.UT
{
    public static class StackTraceHelper
    {
        /// <summary>
        /// Frame 0 is this method and frame 1 its caller, so frame 2 is the caller's caller. Called
        /// from ViLog.AddMethodInfo, it therefore describes the method that called AddMethodInfo.
        /// Each expression is compiled and run to read its current value: () =&gt; count, with
        /// count at 5, gives "    count = 5".
        /// </summary>
        public static string GetCurrentMethodDetailsWithValues(params Expression<Func<object>>[] paramExpressions)
        {
            var skipFrames = 2;
            var frame = new StackFrame(skipFrames, true);
            var methodBase = frame.GetMethod();

            string className = methodBase?.DeclaringType?.FullName ?? "UnknownClass";
            string methodName = methodBase?.Name ?? "UnknownMethod";

            // Constructors are not MethodInfo, so they are shown with return type "void".
            string returnType = (methodBase as MethodInfo)?.ReturnType?.Name ?? "void";

            // File and line come from debug symbols. Without symbols, the file is "UnknownFile"
            // and the line is 0.
            string fileName = frame.GetFileName() ?? "UnknownFile";
            int lineNumber = frame.GetFileLineNumber();

            // Evaluate parameter names + values
            var paramValues = paramExpressions
                .Select(expr =>
                {
                    string name = GetName(expr);
                    object value = expr.Compile().Invoke();
                    return $"    {name} = {value ?? "null"}";
                });

            return
                $"\n" +
                $"\nMethod:     {className}.{methodName}" +
                $"\nFile:       {fileName}" +
                $"\nLine:       {lineNumber}" +
                $"\nParameters:" + string.Join("\n", paramValues) +
                $"\nReturnType: {returnType}";
        }
        private static string GetName(Expression<Func<object>> expr)
        {
            var body = expr.Body;

            // A captured local or a field read directly is a member access. A value type boxed to
            // object is wrapped in a conversion, which the next check handles. Any other
            // expression, such as a method call, is named "UnknownParam".
            if (body is MemberExpression me)
                return me.Member.Name;

            if (body is UnaryExpression ue && ue.Operand is MemberExpression unaryMe)
                return unaryMe.Member.Name;

            return "UnknownParam";
        }

        public static string GetCurrentMethodName()
        {
            // Frame 1 is the caller of this method, which gives text such as "OrderService.Save".
            var method = new StackFrame(1).GetMethod();

            return method == null ? "UnknownMethod" : (method.DeclaringType?.Name ?? "UnknownClass") + "." + method.Name;
        }
        public static string GetCurrentMethodDetails()
        {
            // Uses the same frame choice as GetCurrentMethodDetailsWithValues. The parameters
            // listed are the declared ones with their declared default values, not the arguments
            // of the current call.
            var skipFrames = 2;
            var frame = new StackFrame(skipFrames, true);
            var methodBase = frame.GetMethod();

            string className = methodBase?.DeclaringType?.FullName ?? "UnknownClass";
            string methodName = methodBase?.Name ?? "UnknownMethod";
            string returnType = (methodBase as MethodInfo)?.ReturnType?.Name ?? "void";

            var parameters = methodBase?.GetParameters() ?? Array.Empty<ParameterInfo>();
            string paramsDisplay = string.Join(", ", parameters.Select(p => $"{p.ParameterType.Name} {p.Name} = {p.DefaultValue}"));
            string paramsOnly = string.Join(", ", parameters.Select(p => p.ParameterType.Name + " " + p.Name));

            string fileName = frame.GetFileName() ?? "UnknownFile";
            int lineNumber = frame.GetFileLineNumber();

            return @$"
        Method:			{className}.{methodName}
        File:       {fileName}
        Line:       {lineNumber}
		Parameters:
		{paramsDisplay}
        ReturnType: {returnType}
        ";
        }

        public static void SetStackFrameDep(GarranoLog log, Exception ex)
        {
            try
            {
                if (ex == null) return;

                // Passing true reads file and line info for the exception's own frames, not for
                // the current thread's.
                var stackTrace = new StackTrace(ex, true);
                var fileBuilder = new StringBuilder();
                var lineBuilder = new StringBuilder();
                var methodBuilder = new StringBuilder();

                for (var i = 0; i < stackTrace.FrameCount; i++)
                {
                    var frame = stackTrace.GetFrame(i);
                    if (frame != null)
                    {
                        var filename = frame.GetFileName();
                        if (!string.IsNullOrEmpty(filename))
                            fileBuilder.AppendLine($"Fr {i}: {filename}");
                        var linenum = frame.GetFileLineNumber();
                        // Frames without symbols are left out of the file and line lists. They
                        // still appear in the method list, with "Ln 0".
                        if (linenum > 0)
                            lineBuilder.AppendLine($"Fr {i}: {linenum}");
                        var method = frame.GetMethod();
                        if (method?.DeclaringType != null)
                            methodBuilder.AppendLine($"Fr {i}/Ln {linenum}: {method.DeclaringType.FullName}.{method.Name}");
                    }
                }

                // The three fields are set only after the whole walk succeeds, so a failure part
                // way through leaves the entry unchanged.
                log.FileName = fileBuilder.ToString();
                log.FileLineNumber = lineBuilder.ToString();
                log.MethodName = methodBuilder.ToString();
            }
            catch { }
        }

        public static string GetStackTraceWithILOffset()
        {
            var sb = new StringBuilder();
            // Frame 0 is this method itself, so the list starts with GetStackTraceWithILOffset and
            // continues with its callers.
            var st = new StackTrace(true);

            for (var i = 0; i < st.FrameCount; i++)
            {
                var frame = st.GetFrame(i);
                if (frame != null)
                {
                    var method = frame.GetMethod();
                    var ilOffset = frame.GetILOffset();
                    sb.AppendLine($"Method: {method?.Name ?? "UnknownMethod"}, IL Offset={ilOffset}");
                }
            }

            return sb.ToString();
        }
    }
}
