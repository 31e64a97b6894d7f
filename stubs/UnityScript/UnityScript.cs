// Stand-in for Unity's script runtime (headless engine stand-in): Boo.Lang Hash and
// List<T>, Boo.Lang.Runtime.RuntimeServices, UnityScript.Lang Array, UnityRuntimeServices, UnityBuiltins.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Boo.Lang
{
	public class Hash : Hashtable { }

	public class List<T> : System.Collections.Generic.List<T>
	{
		public List() { }
		public List(IEnumerable items) { foreach (object o in items) Add((T)o); }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		internal const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static bool ToBool(object v)
		{
			if (v == null) return false;
			if (v is bool b) return b;
			if (v is UnityEngine.Object o) return o;
			if (v is string s) return s.Length > 0;
			if (v is IConvertible c && !(v is char)) return c.ToDouble(CultureInfo.InvariantCulture) != 0;
			return true;
		}

		internal static object Coerce(object v, Type t)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t)) return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot convert " + v.GetType() + " to " + t);
		}

		public static object SetProperty(object target, string name, object value)
		{
			Type t = target.GetType();
			PropertyInfo p = t.GetProperty(name, All);
			if (p != null) p.SetValue(target, Coerce(value, p.PropertyType));
			else
			{
				FieldInfo f = t.GetField(name, All) ?? throw new MissingMemberException(t.FullName, name);
				f.SetValue(target, Coerce(value, f.FieldType));
			}
			return value;
		}

		internal static object GetProperty(object target, string name)
		{
			Type t = target.GetType();
			PropertyInfo p = t.GetProperty(name, All);
			if (p != null) return p.GetValue(target);
			FieldInfo f = t.GetField(name, All) ?? throw new MissingMemberException(t.FullName, name);
			return f.GetValue(target);
		}
	}
}

namespace UnityScript.Lang
{
	public class Array : ArrayList
	{
		public Array() { }
		public Array(params object[] items) : base(items) { }
		/// <summary>
		/// The length is read-only here, whereas UnityScript's Array also lets length be set to
		/// resize the array.
		/// </summary>
		public int length => Count;
		public int Push(object value) { Add(value); return Count; }
		public System.Array ToBuiltin(Type type) => ToArray(type);
	}

	public static class UnityRuntimeServices
	{
		public static object Invoke(object target, string name, object[] args, Type scriptBaseType)
		{
			Type t = target.GetType();
			args = args ?? new object[0];
			foreach (MethodInfo m in t.GetMethods(Boo.Lang.Runtime.RuntimeServices.All | BindingFlags.FlattenHierarchy).Where(m => m.Name == name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				object[] a = new object[args.Length];
				try { for (int i = 0; i < a.Length; i++) a[i] = Boo.Lang.Runtime.RuntimeServices.Coerce(args[i], ps[i].ParameterType); }
				catch (Exception) { continue; }
				object r;
				try { r = m.Invoke(target, a); }
				catch (TargetInvocationException e) { throw e.InnerException; }
				if (r is IEnumerator e2 && scriptBaseType.IsInstanceOfType(target) && target is UnityEngine.MonoBehaviour mb) return mb.StartCoroutine(e2);
				return r;
			}
			throw new MissingMethodException(t.FullName, name);
		}

		public static object GetProperty(object target, string name)
		{
			return target == null || target is UnityEngine.Object o && !o ? null : Boo.Lang.Runtime.RuntimeServices.GetProperty(target, name);
		}
	}

	public static class UnityBuiltins
	{
		public static float parseFloat(string value) => float.Parse(value, CultureInfo.InvariantCulture);
	}
}
