/*
 * Guards arguments with null and range checks, inspects the call stack to tell who invoked the
 * current method, and verifies an assembly file's strong-name signature through mscoree. The
 * caller checks feed a StackTrace into GetFirstNonOverloadedFrame, which returns the method that
 * asked and the method that called it. Each check then compares the types or assemblies of those
 * two methods.
 */
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Web;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
namespace ZaltaVex.Licensing.v3
{
internal class Check
{
		/// <summary>
		/// Binds to the StrongNameSignatureVerification export of mscoree; only Crc calls it.
		/// </summary>
		[DllImport("mscoree",EntryPoint="StrongNameSignatureVerification", CharSet=CharSet.Unicode)]
		extern static int _Crc(string path, [In]int inFlags, out int outFlags);

/// <summary>
/// Private so the class cannot be instantiated; every member is static.
/// </summary>
private Check() {}

// for null exceptions
public static void NotNull( Object value, string name, string details)
{
if (value == null)
	throw new ArgumentNullException(name, details);
}
public static void NotNull( Object value, string name)
{
NotNull(value, name, null);
}

// for range exceptions
public static void GreaterThan( int value, int minValue, string name)
{
// Strict bound: a value equal to minValue also throws, so GreaterThan(0, 0, "n") throws.
if (value <= minValue)
	throw new ArgumentOutOfRangeException(name, (object)value, null);
return;
}
public static void GreaterThanEqual( int value, int minValue, string name)
{
if (value < minValue)
	throw new ArgumentOutOfRangeException(name, (object)value, null);
return;
}
public static void LessThan( int value, int maxValue, string name)
{
if (value >= maxValue)
	throw new ArgumentOutOfRangeException(name, (object)value, null);
return;
}
public static void LessThanEqual( int value, int maxValue, string name)
{
if (value > maxValue)
	throw new ArgumentOutOfRangeException(name, (object)value, null);
return;
}

// for Caller checking
public static bool CalledByType(Type type)
{
// Skipping one frame drops this method itself, so the walk starts at whoever called it.
StackTrace trace = new StackTrace(1);
MethodBase mbCaller;
MethodBase mbCalled = GetFirstNonOverloadedFrame(trace,out mbCaller);

if (mbCaller==null || mbCaller.DeclaringType==null || mbCalled==null || mbCalled.DeclaringType==null) return false;
// True when the method that called the asking method is declared in type or in a type derived from
// it.
return type.IsAssignableFrom(mbCalled.DeclaringType);

}
public static bool CalledByThisType()
{
StackTrace trace = new StackTrace(1);
MethodBase mbCaller;
MethodBase mbCalled = GetFirstNonOverloadedFrame(trace,out mbCaller);

if (mbCaller==null || mbCaller.DeclaringType==null || mbCalled==null || mbCalled.DeclaringType==null) return false;

return mbCaller.DeclaringType.IsAssignableFrom(mbCalled.DeclaringType);
}


public static bool CalledByAssembly(Assembly asm)
{
StackTrace trace = new StackTrace(1);
MethodBase mbCaller;
MethodBase mbCalled = GetFirstNonOverloadedFrame(trace,out mbCaller);

if (mbCaller==null || mbCaller.DeclaringType==null || mbCalled==null || mbCalled.DeclaringType==null) return false;
// Compares by reference against the assembly of the calling frame's ReflectedType;
// CheckCalledByThisAssembly passes the assembly that called it.
if ((object)asm != (object)mbCalled.ReflectedType.Assembly) return false;
return true;
}
public static bool CheckCalledByThisAssembly()
{
return Check.CalledByAssembly(Assembly.GetCallingAssembly());
}

static MethodBase GetFirstNonOverloadedFrame(StackTrace trace, out MethodBase root)
{
	// The first pass skips frames declared in Check, so a nested call such as
	// CheckCalledByThisAssembly into CalledByAssembly does not count; root becomes the first
	// method outside Check.
	int i = 0;
	root = null;

//find the caller
for (; i < trace.FrameCount; i++)
{
	StackFrame sfCaller = trace.GetFrame(i);
	if (sfCaller==null) return null;

	root = sfCaller.GetMethod();
	if (root==null || root.DeclaringType==null) return null;
	if ((object)root.DeclaringType != (object)typeof(Check)) break;
	else root = null;
}
if (root==null) return null;

//find the first caller

for (i++ ; i < trace.FrameCount; i++)
{
	StackFrame sfCaller = trace.GetFrame(i);
	if (sfCaller==null) return null;

	MethodBase caller = sfCaller.GetMethod();
	if (caller==null || caller.DeclaringType==null) return null;

	// A frame with a different type or name ends the search. Same-named frames are skipped as
	// overload chaining unless one is a constructor and the other is not, or, when root has at
	// least as many parameters, a caller parameter type differs from root's at the same position.
	if ((object)root.DeclaringType != (object)caller.DeclaringType || root.Name != caller.Name) return caller;
	else if (root.IsConstructor)
	{
		if (!caller.IsConstructor)
			return caller;
	}
	else
	{
		if (caller.IsConstructor)
			return caller;

		MethodInfo miRoot = root as MethodInfo;
		MethodInfo miCaller = caller as MethodInfo;
		ParameterInfo[] piRoots = miRoot.GetParameters();
		ParameterInfo[] piCallers = miCaller.GetParameters();
		if (piRoots == null && piCallers == null)
			return caller;
		if (piCallers != null)
		{
			if (piRoots == null)
				return caller;
			else if (piRoots.Length >= piCallers.Length)
			{
				for (int pi = 0; pi < piCallers.Length; pi++)
				{
					if ((object)piRoots[pi].ParameterType != (object)piCallers[pi].ParameterType) return caller;
				}
			}
		}
	}
}
return null;
}

public static bool Crc(string path)
{
int flags;
// Passes 1 as the input flags and ignores the integer return value; the result depends only on the
// output flags equalling 1.
_Crc(path,1,out flags);
return (flags == 1);
}

}

} //end of root namespace
