/*
 * Serves MEF part and export definitions from a precompiled cache instead of reflecting over a
 * library. The constructor installs three factory delegates on CachingStub0's static properties.
 * It then reads the contract index, which maps each contract name to function pointers that build
 * parts, and gives each distinct pointer one Lazy entry. GetExports and enumeration force those
 * entries, and the built definitions load the library only when MEF needs a type, through
 * ResolveType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Reflection;

/// <summary>
/// Reads the cache in CachingStub0 back as a MEF catalog. Each part is built once, when it is first
/// asked for; the types behind a part are loaded from the cached library only when MEF creates the
/// part's object.
/// </summary>
public class CachedAssemblyCatalog : ComposablePartCatalog
{
    private readonly string assemblyName;
    private readonly IDictionary<string, IEnumerable<IntPtr>> index;
    /// <summary>
    /// One entry per distinct builder pointer. A pointer listed under several contracts shares its
    /// entry, so its part is built once.
    /// </summary>
    private readonly Dictionary<IntPtr, Lazy<ComposablePartDefinition>> parts = new Dictionary<IntPtr, Lazy<ComposablePartDefinition>>();

    public CachedAssemblyCatalog()
    {
        IDictionary<string, object> assembly = (IDictionary<string, object>)CachingStub0.GetCatalogMetadata()["Assembly"];
        assemblyName = (string)assembly["FullName"];
        // The factories are static and are set here, before any Lazy is forced, so parts built
        // later use this instance's ResolveType. A catalog constructed later replaces them.
        CachingStub0.PartDefinitionFactory = CreatePartDefinition;
        CachingStub0.ExportDefinitionFactory = (part, metadata) => ReflectionModelServices.CreateExportDefinition(
            new LazyMemberInfo(MemberTypes.TypeInfo, () => new MemberInfo[] { ResolveType((int)metadata["Accessors"]) }),
            (string)metadata["ContractName"],
            new Lazy<IDictionary<string, object>>(() => (IDictionary<string, object>)metadata["Metadata"]),
            null);
        // Every cached import becomes an ExactlyOne import matched by contract name alone, with no
        // required type identity or metadata.
        CachingStub0.ImportDefinitionFactory = (part, metadata) => new ContractBasedImportDefinition(
            (string)metadata["ContractName"], null, null, ImportCardinality.ExactlyOne, false, false, CreationPolicy.Any);
        index = CachingStub0.GetCatalogIndex();
        foreach (IEnumerable<IntPtr> builders in index.Values)
        {
            foreach (IntPtr builder in builders)
            {
                if (!parts.ContainsKey(builder))
                {
                    parts.Add(builder, new Lazy<ComposablePartDefinition>(() => BuildPart(builder)));
                }
            }
        }
    }

    public override IEnumerator<ComposablePartDefinition> GetEnumerator()
    {
        foreach (Lazy<ComposablePartDefinition> part in parts.Values)
        {
            // Forcing each Value builds every part not built yet. Lazy's default thread-safe mode
            // keeps each build to one run.
            yield return part.Value;
        }
    }

    public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
    {
        List<Tuple<ComposablePartDefinition, ExportDefinition>> exports = new List<Tuple<ComposablePartDefinition, ExportDefinition>>();
        IEnumerable<IntPtr> builders;
        // A contract not in the index gives an empty list. Every listed pointer has an entry,
        // since the constructor filled parts from this same index.
        if (index.TryGetValue(definition.ContractName, out builders))
        {
            foreach (IntPtr builder in builders)
            {
                ComposablePartDefinition part = parts[builder].Value;
                foreach (ExportDefinition export in part.ExportDefinitions)
                {
                    // Checks the import's constraints, creation policy among them, against the
                    // export's metadata, so a Shared export fails a NonShared import.
                    if (definition.IsConstraintSatisfiedBy(export))
                    {
                        exports.Add(Tuple.Create(part, export));
                    }
                }
            }
        }
        return exports;
    }

    private static unsafe ComposablePartDefinition BuildPart(IntPtr builder)
    {
        // The pointer must address a parameterless static method returning a
        // ComposablePartDefinition.
        return ((delegate*<ComposablePartDefinition>)builder)();
    }

    private ComposablePartDefinition CreatePartDefinition(IDictionary<string, object> metadata, Func<ComposablePartDefinition, IEnumerable<ImportDefinition>> importer, Func<ComposablePartDefinition, IEnumerable<ExportDefinition>> exporter)
    {
        object partMetadata;
        metadata.TryGetValue("Metadata", out partMetadata);
        // Declared before the call so the importer and exporter lambdas capture it. They run only
        // when MEF reads the imports or exports, after the assignment, so they receive the
        // finished part.
        ComposablePartDefinition part = null;
        // The cache does not record whether the part's type is IDisposable; true lets MEF dispose
        // an instance that is.
        part = ReflectionModelServices.CreatePartDefinition(
            new Lazy<Type>(() => ResolveType((int)metadata["PartType"])),
            true,
            (importer != null) ? new Lazy<IEnumerable<ImportDefinition>>(() => importer(part)) : null,
            (exporter != null) ? new Lazy<IEnumerable<ExportDefinition>>(() => exporter(part)) : null,
            new Lazy<IDictionary<string, object>>(() => (IDictionary<string, object>)partMetadata ?? new Dictionary<string, object>()),
            null);
        return part;
    }

    private Type ResolveType(int token)
    {
        // After the first call, Assembly.Load returns the already loaded library. The token is a
        // metadata token in its manifest module, and a library that cannot be found throws
        // FileNotFoundException.
        return Assembly.Load(assemblyName).ManifestModule.ResolveType(token);
    }
}
