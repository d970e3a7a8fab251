/*
 * Builds and combines parameterless boolean delegates. TRUE and FALSE wrap the constant methods.
 * All, Any and Not return new lambdas that call the given delegates only when the lambda itself is
 * invoked, so the result reflects state at evaluation time rather than at construction. The
 * variadic True, by contrast, evaluates its delegates immediately and returns a plain bool.
 */
using System;
using System.Linq;

/// <summary>
/// 快速构造bool类型的func
/// </summary>
public class BoolFunc
{
    public static Func<bool> TRUE = True;
    public static Func<bool> FALSE = False;
    
    public static bool True()
    {
        return true;
    }
    
    public static bool True(params Func<bool>[] funcs)
    {
        // Stops at the first delegate returning false; an empty array yields true.
        return !funcs.Any(f => !f());
    }
    
    public static bool False()
    {
        return false;
    }
    
    /// <summary>
    /// 判断所有的参数列表，参数值和value相同
    /// </summary>
    public static Func<bool> All(params Func<bool>[] funcs)
    {
        return All(true, funcs);
    }

    /// <summary>
    /// 判断所有的参数列表，参数值和value相同
    /// </summary>
    /// <param name="value">True or False</param>
    public static Func<bool> All(bool value, params Func<bool>[] funcs)
    {
        // Short-circuits at the first delegate whose result differs from value; with no delegates
        // the lambda returns true.
        return () => { return !funcs.Any(f => f() != value); };
    }

    /// <summary>
    /// 判断任意的参数列表，参数值和value相同
    /// </summary>
    public static Func<bool> Any(params Func<bool>[] funcs)
    {
        return Any(true, funcs);
    }

    /// <summary>
    /// 判断任意的参数列表，参数值和value相同
    /// </summary>
    /// <param name="value">ture or false</param>
    public static Func<bool> Any(bool value, params Func<bool>[] funcs)
    {
        // With no delegates the lambda returns false; otherwise it stops at the first match.
        return () => { return funcs.Any(f => f() == value); };
    }

    /// <summary>
    /// 返回参数取反值
    /// </summary>
    public static Func<bool> Not(Func<bool> func)
    {
        return () => { return !func(); };
    }
     
    /// <summary>
    /// 参数比较
    /// </summary>
    public static Func<bool> Not(Func<bool> func, params Func<bool>[] funcs)
    {
        // True only when func and every extra delegate return false; with no extras it behaves
        // like the single-argument Not.
        return () => { return (!func() && !funcs.Any(f => f())); };
    }
}
