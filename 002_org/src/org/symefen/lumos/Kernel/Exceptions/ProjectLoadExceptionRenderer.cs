/*
 * Renders a ProjectLoadException for log4net by first writing each of its IO errors, along with
 * their nested child errors, and then handing the exception itself to the renderer registered for
 * Exception.
 */
using System;
using System.IO;
using log4net.ObjectRenderer;
using org.symefen.lumos.Kernel.Resource;

namespace org.symefen.lumos.Kernel.Exceptions
{
	/// <summary>
	///     Used by log4net. Renders <see cref="ProjectLoadException" />.
	/// </summary>
	public class ProjectLoadExceptionRenderer : IObjectRenderer
	{
		public void RenderObject(RendererMap rendererMap, object obj, TextWriter writer)
		{
			// Without a renderer for Exception nothing is written, not even the IO errors.
			IObjectRenderer renderer = rendererMap.Get(typeof (Exception));
			if (renderer == null)
				return;

			ProjectLoadException exception = obj as ProjectLoadException;
			if (exception != null && exception.IOErrors != null)
			{
				foreach (IOError error in exception.IOErrors)
					Log(error, renderer, rendererMap, writer);
			}

			renderer.RenderObject(rendererMap, obj, writer);
		}

		private static void Log(IOError e, IObjectRenderer renderer, RendererMap rendererMap, TextWriter writer)
		{
			writer.Write("ProjectLoad: " + e.Error + ": " + e.Message + " in " + e.Source);
			renderer.RenderObject(rendererMap, e.Exception, writer);

			// An IOError enumerates its child errors, so each child is written after its parent,
			// depth first.
			foreach (IOError child in e)
				Log(child, renderer, rendererMap, writer);
		}
	}
}
