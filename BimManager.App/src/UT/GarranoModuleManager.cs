/*
 * Finds plugin assemblies in one folder, creates every concrete IGarranoModule type in each,
 * initializes it with the host, and records both the live modules and a status entry per module or
 * failed file. Each LoadModules call clears earlier results, so both lists reflect only the latest
 * scan. Failures are collected rather than thrown, and only after every file is tried does a
 * failed essential entry raise InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using BimManager.Core.Interfaces;

namespace BimManager.App.UT;

[SupportedOSPlatform("windows7.0")]
public class GarranoModuleManager
{
    /// <summary>
    /// One shared instance, which App registers as a singleton; the constructor stays public, so
    /// separate instances can still be created.
    /// </summary>
    public static GarranoModuleManager Instance { get; } = new GarranoModuleManager();
    private readonly List<IGarranoModule> _loadedModules = new();
    private readonly List<ModuleInfo> _moduleInfos = new();

    /// <summary>
    /// AsReadOnly wraps the live list rather than copying it, so readers see any later reload.
    /// </summary>
    public IReadOnlyList<IGarranoModule> LoadedModules => _loadedModules.AsReadOnly();
    public IReadOnlyList<ModuleInfo> ModuleInfos => _moduleInfos.AsReadOnly();

    public GarranoModuleManager() { }

    public void LoadModules(string modulesPath, IModuleHost? host = null)
    {
        // Clearing comes before the folder check, so a missing folder leaves both lists empty and
        // throws nothing.
        _loadedModules.Clear();
        _moduleInfos.Clear();
        if (!Directory.Exists(modulesPath))
            return;

        // Only .dll files directly in the folder are scanned; subfolders are not searched.
        foreach (var dll in Directory.GetFiles(modulesPath, "*.dll"))
        {
            // Holds the module while its Initialize runs and is reset after success, so a failure
            // in a later constructor or scan step is never marked essential.
            IGarranoModule? failing = null;
            try
            {
                // Any failure in loading, type scanning, construction or Initialize records the
                // whole file as one failed entry, essential when the module whose Initialize
                // threw is. Modules already added from that file stay in place.
                var asm = Assembly.LoadFrom(dll);
                // GetTypes throws if any type in the assembly cannot be loaded, which turns the
                // whole file into one failed entry.
                var moduleTypes = asm.GetTypes()
                    .Where(t => typeof(IGarranoModule).IsAssignableFrom(t) && !t.IsInterface && !t.IsAbstract);

                foreach (var type in moduleTypes)
                {
                    // Activator.CreateInstance needs a public parameterless constructor; a module
                    // type without one throws and fails its file.
                    if (Activator.CreateInstance(type) is IGarranoModule module)
                    {
                        failing = module;
                        module.Initialize(host);
                        failing = null;
                        _loadedModules.Add(module);
                        // Example: a file with modules A and B where B's Initialize throws gives A
                        // as a loaded entry plus one failed entry named after the file, carrying
                        // B's IsEssential flag.
                        _moduleInfos.Add(new ModuleInfo
                        {
                            Name = module.Name,
                            IsLoaded = true,
                            IsEssential = module.IsEssential,
                            Instance = module
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                _moduleInfos.Add(new ModuleInfo
                {
                    Name = Path.GetFileNameWithoutExtension(dll),
                    IsLoaded = false,
                    ErrorMessage = ex.Message,
                    IsEssential = failing?.IsEssential ?? false
                });
            }
        }

        // Valida módulos essenciais
        if (_moduleInfos.Any(m => !m.IsLoaded && m.IsEssential))
            throw new InvalidOperationException("Falha ao carregar módulo essencial.");
    }
}

/// <summary>
/// Status row per module; failed rows have a null Instance and an ErrorMessage, and are named after
/// the file rather than the module.
/// </summary>
public class ModuleInfo
{
    public string Name { get; set; } = string.Empty;
    public bool IsLoaded { get; set; }
    public bool IsEssential { get; set; }
    public IGarranoModule? Instance { get; set; }
    public string? ErrorMessage { get; set; }
}
