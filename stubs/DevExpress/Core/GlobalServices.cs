// Part of the replacement for the grid library's core: the container of platform services that
// the platform layer (005) fills and the grid asks.
using System;
using System.Collections.Concurrent;
using DevExpress.Mobile.Core.Native;

namespace DevExpress.Mobile.Core {
	public interface IServiceContainer {
		void AddService<T>(T service) where T : class;
		/// <summary>
		/// Null when no service of that type was added.
		/// </summary>
		T GetService<T>() where T : class;
	}
	public static class GlobalServices {
		public static IServiceContainer Instance { get; } = new ServiceContainer();
	}
}
namespace DevExpress.Mobile.Core.Native {
	/// <summary>
	/// One service per type; adding another of the same type replaces it.
	/// </summary>
	class ServiceContainer : IServiceContainer {
		readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();
		public void AddService<T>(T service) where T : class {
			services[typeof(T)] = service;
		}
		public T GetService<T>() where T : class {
			object service;
			return services.TryGetValue(typeof(T), out service) ? (T)service : null;
		}
	}
}
