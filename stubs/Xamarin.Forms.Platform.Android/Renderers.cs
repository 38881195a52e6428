// Stand-in for the Forms Android platform's making of renderers: an element whose type (or base type) the app exported a renderer for ([assembly: ExportRenderer]) gets it with its native side.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal static class Renderers
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> Made = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static bool _registered;

        internal static void Create(VisualElement element)
        {
            if (!_registered)
            {
                _registered = true;
                Registrar.RegisterRenderers(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes<ExportRendererAttribute>()).ToArray());
            }
            Type type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null || !typeof(IVisualElementRenderer).IsAssignableFrom(type))
                return;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, Forms.Context);
            renderer.SetElement(element);
            Made.Add(element, renderer);
        }

        internal static IVisualElementRenderer Of(Element element) => element is VisualElement visual && Made.TryGetValue(visual, out IVisualElementRenderer renderer) ? renderer : null;
    }
}
