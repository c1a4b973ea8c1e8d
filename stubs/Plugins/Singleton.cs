// Stand-in for the Android plugin's singleton pattern: one shared instance per service type.
using System;
using System.Collections.Generic;

namespace SA.Pattern {
	public static class Singleton<T> where T : class, new() {
		public static T Instance {
			get {
				if (!Instances.all.TryGetValue(typeof(T), out object instance)) {
					instance = new T();
					Instances.all[typeof(T)] = instance;
				}
				return (T)instance;
			}
		}
	}

	static class Instances {
		internal static Dictionary<Type, object> all = new Dictionary<Type, object>();
	}
}
