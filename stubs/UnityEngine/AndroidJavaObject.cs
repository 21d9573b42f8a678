// Stand-in for Unity's Android bridge: AndroidJavaObject/AndroidJavaClass reach the Java-side stand-ins (stubs/Android) by Java class name.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly Type m_Class;
        private readonly object m_Instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = FindClass(className);
            m_Instance = Activator.CreateInstance(m_Class, args);
        }

        // A class reference with no instance: static members only.
        internal AndroidJavaObject(Type javaClass, object instance)
        {
            m_Class = javaClass;
            m_Instance = instance;
        }

        // The Java side's classes are C# types whose full name is the Java class name.
        internal static Type FindClass(string className)
        {
            Type type = typeof(AndroidJavaObject).Assembly.GetType(className);
            if (type == null)
            {
                // Unity reports an unknown class as an AndroidJavaException; this stub throws a
                // plain Exception carrying the Java error name.
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }

        public T GetStatic<T>(string fieldName)
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public;
            FieldInfo field = m_Class.GetField(fieldName, flags);
            object value = field != null ? field.GetValue(null) : m_Class.GetProperty(fieldName, flags).GetValue(null);
            return Wrap<T>(value);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        // Releases the Java reference; the stand-in holds none.
        public void Dispose()
        {
        }

        private object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            BindingFlags flags = BindingFlags.Public | (m_Instance == null ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo method in m_Class.GetMethods(flags))
            {
                // Overloads match by name and argument count only, and the first one found wins,
                // where Unity picks one by the JNI signature of the argument types.
                if (method.Name == methodName && method.GetParameters().Length == args.Length)
                {
                    try
                    {
                        return method.Invoke(m_Instance, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException ?? e;
                    }
                }
            }
            throw new Exception("java.lang.NoSuchMethodError: " + m_Class.FullName + "." + methodName);
        }

        private static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && value != null && !(value is AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
