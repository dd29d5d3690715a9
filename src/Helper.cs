/*
 * Null-safe delegate calls: InvokeAction runs the action only when it is non-null, and InvokeFunc
 * does the same but returns default(Result) (null, 0 or false) when it is null. The overloads
 * cover zero to four arguments. Since the delegate arrives as a parameter, the null check and the
 * call see the same reference even if the field it came from changes. Exceptions thrown by the
 * delegate still propagate to the caller.
 */
using System;

internal static class Helper
{
    public static void InvokeAction(Action act)
    {
        if (act != null)
        {
            act();
        }
    }

    public static void InvokeAction<T>(Action<T> act, T param)
    {
        if (act != null)
        {
            act(param);
        }
    }

    public static void InvokeAction<T1, T2>(Action<T1, T2> act, T1 param1, T2 param2)
    {
        if (act != null)
        {
            act(param1, param2);
        }
    }

    public static void InvokeAction<T1, T2, T3>(Action<T1, T2, T3> act, T1 param1, T2 param2, T3 param3)
    {
        if (act != null)
        {
            act(param1, param2, param3);
        }
    }

    public static void InvokeAction<T1, T2, T3, T4>(Action<T1, T2, T3, T4> act, T1 param1, T2 param2, T3 param3, T4 param4)
    {
        if (act != null)
        {
            act(param1, param2, param3, param4);
        }
    }

    /// <summary>
    /// Example: InvokeFunc&lt;int&gt;(null) returns 0 and InvokeFunc&lt;string&gt;(null) returns
    /// null, so callers cannot tell a null delegate from a delegate that returned the default.
    /// </summary>
    public static Result InvokeFunc<Result>(Func<Result> act)
    {
        if (act != null)
        {
            return act();
        }
        return default(Result);
    }

    public static Result InvokeFunc<Result, T>(Func<T, Result> act, T param)
    {
        if (act != null)
        {
            return act(param);
        }
        return default(Result);
    }

    public static Result InvokeFunc<Result, T1, T2>(Func<T1, T2, Result> act, T1 param1, T2 param2)
    {
        if (act != null)
        {
            return act(param1, param2);
        }
        return default(Result);
    }

    public static Result InvokeFunc<Result, T1, T2, T3>(Func<T1, T2, T3, Result> act, T1 param1, T2 param2, T3 param3)
    {
        if (act != null)
        {
            return act(param1, param2, param3);
        }
        return default(Result);
    }

    public static Result InvokeFunc<Result, T1, T2, T3, T4>(Func<T1, T2, T3, T4, Result> act, T1 param1, T2 param2, T3 param3, T4 param4)
    {
        if (act != null)
        {
            return act(param1, param2, param3, param4);
        }
        return default(Result);
    }
}
