/*
 * Attribute whose constructor takes a type and stores nothing, so it only marks members.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
		
}
