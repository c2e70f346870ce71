using System;
using System.Collections.Generic;

/// <summary>
/// Keeps the handlers RegisterModuleUninitializer adds and calls them, last added first, when the
/// app domain unloads or the process exits, whichever comes first; each runs once.
/// </summary>
internal sealed class ModuleUninitializer
{
	internal static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();

	private readonly List<EventHandler> handlers = new List<EventHandler>();

	private ModuleUninitializer()
	{
		AppDomain.CurrentDomain.DomainUnload += RunHandlers;
		AppDomain.CurrentDomain.ProcessExit += RunHandlers;
	}

	internal void AddHandler(EventHandler handler)
	{
		lock (handlers)
		{
			handlers.Add(handler);
		}
	}

	private void RunHandlers(object sender, EventArgs e)
	{
		EventHandler[] toRun;
		lock (handlers)
		{
			toRun = handlers.ToArray();
			handlers.Clear();
		}
		for (int i = toRun.Length - 1; i >= 0; i--)
		{
			toRun[i](sender, e);
		}
	}
}
