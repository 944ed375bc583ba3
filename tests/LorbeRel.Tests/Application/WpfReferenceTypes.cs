using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Mono.Cecil;

namespace LorbeRel.Tests.Application;

/// <summary>
/// WPF's assemblies don't load on Linux, so the client's classes that name WPF types (and the
/// modules that register them) can't load here. The Windows targeting pack's reference assemblies
/// are served instead, with their reference-only marker removed, in a load context of their own
/// (the runtime's own WindowsBase facade holds that name in the default one): WPF's types then
/// load, so the client's real container can be built, and any call into WPF throws, but for
/// Application.Current (null: no WPF application runs here), the weak event managers, Windows'
/// system events and the dispatcher timers (inert).
/// </summary>
internal sealed class WpfReferenceTypes(string folder) : AssemblyLoadContext("wpf-reference")
{
    [ModuleInitializer]
    internal static void Serve()
    {
        var packs = Path.Combine(Environment.GetEnvironmentVariable("NUGET_PACKAGES") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages"), "microsoft.windowsdesktop.app.ref");
        if (!Directory.Exists(packs))
            return;
        var wpf = new WpfReferenceTypes(Path.Combine(Directory.GetDirectories(packs).Max()!, "ref", "net10.0"));
        Default.Resolving += (_, name) => wpf.Find(name.Name!) == null ? null : wpf.LoadFromAssemblyName(name);
    }

    private string? Find(string name)
    {
        // Windows' system events (the theme manager follows the OS theme through them): the package's
        // own build for other systems, made inert below (the pack's reference copy doesn't load).
        if (name == "Microsoft.Win32.SystemEvents")
            return Path.Combine(folder, "..", "..", "..", "..", "microsoft.win32.systemevents", "11.0.0", "lib", "net10.0", name + ".dll");
        var file = Path.Combine(folder, name + ".dll");
        return File.Exists(file) && !File.Exists(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location)!, name + ".dll")) || name == "WindowsBase" ? file : null;
    }

    protected override Assembly? Load(AssemblyName name)
    {
        var file = Find(name.Name!);
        if (file == null)
            return null;
        using var assembly = AssemblyDefinition.ReadAssembly(file);
        var marker = assembly.CustomAttributes.FirstOrDefault(a => a.AttributeType.Name == nameof(ReferenceAssemblyAttribute));
        if (marker != null)
            assembly.CustomAttributes.Remove(marker);
        // No WPF application runs in the tests: Application.Current answers null, as WPF's does before
        // one starts. WPF's weak events (the translation provider listens through them) and Windows'
        // system events register nothing, and WPF's dispatcher timers (the pause countdown) never tick.
        foreach (var method in assembly.MainModule.Types.Where(t => t.FullName is "System.Windows.WeakEventManager" or "System.Windows.WeakEventManager`2" or "Microsoft.Win32.SystemEvents" or "System.Windows.Threading.DispatcherTimer").SelectMany(t => t.Methods)
            .Concat(assembly.MainModule.GetType("System.Windows.Application")?.Methods.Where(m => m.Name == "get_Current") ?? []).Where(m => m.HasBody))
            ReturnDefault(method);
        var image = new MemoryStream();
        assembly.Write(image);
        image.Position = 0;
        return LoadFromStream(image);
    }

    private static void ReturnDefault(MethodDefinition method)
    {
        method.Body.Instructions.Clear();
        method.Body.ExceptionHandlers.Clear();
        var il = method.Body.GetILProcessor();
        if (method.ReturnType.MetadataType != MetadataType.Void)
        {
            var result = new Mono.Cecil.Cil.VariableDefinition(method.ReturnType);
            method.Body.Variables.Add(result);
            il.Emit(Mono.Cecil.Cil.OpCodes.Ldloca, result);
            il.Emit(Mono.Cecil.Cil.OpCodes.Initobj, method.ReturnType);
            il.Emit(Mono.Cecil.Cil.OpCodes.Ldloc, result);
        }
        il.Emit(Mono.Cecil.Cil.OpCodes.Ret);
    }
}
