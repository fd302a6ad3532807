// Stand-in for the Unity engine's bridge to the device's Java side (AndroidJavaClass, AndroidJavaObject,
// AndroidJNI). There is no Java VM here: a Java class name is looked up as the C# class of the same full
// name in stubs/Android, which does the plug-in's work, and calls go to its static methods by name.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly Type m_Class;

		public AndroidJavaObject(string className, params object[] args)
		{
			m_Class = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (m_Class == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
		}

		public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }

		public T CallStatic<T>(string methodName, params object[] args) { return (T)Convert.ChangeType(Call(methodName, args), typeof(T)); }

		object Call(string methodName, object[] args)
		{
			foreach (MethodInfo m in m_Class.GetMethods(BindingFlags.Public | BindingFlags.Static))
				if (m.Name == methodName && m.GetParameters().Length == args.Length)
				{
					ParameterInfo[] ps = m.GetParameters();
					object[] converted = new object[args.Length];
					for (int i = 0; i < args.Length; i++) converted[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
					try { return m.Invoke(null, converted); }
					catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.ToString()); }
				}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + methodName + " in " + m_Class.FullName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}
}
