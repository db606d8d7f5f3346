using System;
using Autofac;

namespace DORVIREN.MINDASuite.Core.Infrastructure
{
	/// <summary>
	/// The app's one container, set up once at start.
	/// </summary>
	public static class IoC
	{
		private static IContainer _container;

		/// <summary>
		/// Builds a new container from the given registrations, replacing any earlier one.
		/// </summary>
		public static void Setup(Action<ContainerBuilder> register)
		{
			ContainerBuilder builder = new ContainerBuilder();
			register(builder);
			_container = builder.Build();
		}

		/// <summary>
		/// Fills the instance's public settable properties whose types are registered; the others
		/// are left as they are.
		/// </summary>
		public static void BuildUp(object instance)
		{
			_container.InjectProperties(instance);
		}

		public static T Get<T>()
		{
			return _container.Resolve<T>();
		}
	}
}
