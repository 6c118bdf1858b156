/*
 * Attribute that takes a type and discards it, storing nothing.
 */
using System;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{		
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
