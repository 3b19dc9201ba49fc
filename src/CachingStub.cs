/*
 * Supplies a prebuilt description of composition parts for System.ComponentModel.Composition, so a
 * caller can look up parts by contract name without reflecting over their types. Control flows
 * through static entry points. The caller first assigns the three factory fields on CachingStub0,
 * then reads GetCatalogIndex and invokes a part-creator pointer stored there. A PartDefinitions0
 * method builds the part metadata and hands an export-creator pointer to CreatePartDefinition.
 * When PartDefinitionFactory's export producer runs, ExportsDefinitions0 builds the export
 * metadata and passes it to ExportDefinitionFactory. Those factory fields are the only shared
 * state, so they must be set before any part is created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

/// <summary>
/// Builds Dictionary&lt;string, object&gt; metadata from key/value arguments, added in argument
/// order. Each capacity equals the pair count, so no resize happens while filling. Add throws
/// ArgumentException on a repeated key: CreateDictionary2("a", 1, "a", 2) fails on the second Add.
/// It throws ArgumentNullException on a null key. The class is abstract and has only static
/// members, so it is used without an instance.
/// </summary>
internal abstract class StandardDictionaryGeneratorStub
{
    internal static Dictionary<string, object> CreateDictionary0()
    {
        // Returns an empty, writable dictionary; with capacity zero, the first later Add allocates
        // storage.
        return new Dictionary<string, object>(0);
    }
    internal static Dictionary<string, object> CreateDictionary1(string key1, object value1)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(1);
        dictionary.Add(key1, value1);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary2(string key1, object value1, string key2, object value2)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(2);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary3(string key1, object value1, string key2, object value2, string key3, object value3)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(3);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary4(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(4);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        dictionary.Add(key4, value4);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary5(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4, string key5, object value5)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(5);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        dictionary.Add(key4, value4);
        dictionary.Add(key5, value5);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary6(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4, string key5, object value5, string key6, object value6)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(6);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        dictionary.Add(key4, value4);
        dictionary.Add(key5, value5);
        dictionary.Add(key6, value6);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary7(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4, string key5, object value5, string key6, object value6, string key7, object value7)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(7);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        dictionary.Add(key4, value4);
        dictionary.Add(key5, value5);
        dictionary.Add(key6, value6);
        dictionary.Add(key7, value7);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary8(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4, string key5, object value5, string key6, object value6, string key7, object value7, string key8, object value8)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(8);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        dictionary.Add(key4, value4);
        dictionary.Add(key5, value5);
        dictionary.Add(key6, value6);
        dictionary.Add(key7, value7);
        dictionary.Add(key8, value8);
        return dictionary;
    }
    internal static Dictionary<string, object> CreateDictionary9(string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4, string key5, object value5, string key6, object value6, string key7, object value7, string key8, object value8, string key9, object value9)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>(9);
        dictionary.Add(key1, value1);
        dictionary.Add(key2, value2);
        dictionary.Add(key3, value3);
        dictionary.Add(key4, value4);
        dictionary.Add(key5, value5);
        dictionary.Add(key6, value6);
        dictionary.Add(key7, value7);
        dictionary.Add(key8, value8);
        dictionary.Add(key9, value9);
        return dictionary;
    }
}
/// <summary>
/// Holds the caller-supplied factories plus the catalog's metadata, index and identifier; the
/// Create methods only forward to the factory fields.
/// </summary>
public static class CachingStub0
{
    /// <summary>
    /// Null until the caller assigns it; CreateExportDefinition invokes it directly, so a call made
    /// before assignment throws NullReferenceException.
    /// </summary>
    public static Func<ComposablePartDefinition, IDictionary<string, object>, ExportDefinition> ExportDefinitionFactory;
    public static Func<ComposablePartDefinition, IDictionary<string, object>, ImportDefinition> ImportDefinitionFactory;
    /// <summary>
    /// Receives the part metadata and two optional producers, one for imports and one for exports;
    /// a producer is null whenever its pointer was IntPtr.Zero.
    /// </summary>
    public static Func<IDictionary<string, object>, Func<ComposablePartDefinition, IEnumerable<ImportDefinition>>, Func<ComposablePartDefinition, IEnumerable<ExportDefinition>>, ComposablePartDefinition> PartDefinitionFactory;
    internal static ExportDefinition CreateExportDefinition(ComposablePartDefinition part, IDictionary<string, object> metadata)
    {
        return ExportDefinitionFactory(part, metadata);
    }
    internal static ImportDefinition CreateImportDefinition(ComposablePartDefinition part, IDictionary<string, object> metadata)
    {
        return ImportDefinitionFactory(part, metadata);
    }
    /// <summary>
    /// Each nonzero pointer is wrapped in a lambda that captures it and calls it only when the
    /// lambda runs. Import and export definitions are therefore not built when the part is created.
    /// Each pointer must address a static method with exactly the cast signature, since nothing
    /// checks it.
    /// </summary>
    internal static unsafe ComposablePartDefinition CreatePartDefinition(IDictionary<string, object> metadata, IntPtr importsFactory, IntPtr exportsFactory)
    {
        return PartDefinitionFactory(metadata,
            (importsFactory != IntPtr.Zero) ? part => ((delegate*<ComposablePartDefinition, IEnumerable<ImportDefinition>>)importsFactory)(part) : null,
            (exportsFactory != IntPtr.Zero) ? part => ((delegate*<ComposablePartDefinition, IEnumerable<ExportDefinition>>)exportsFactory)(part) : null);
    }
    /// <summary>
    /// Returns a two-entry dictionary. "Assembly" maps to a nested three-entry dictionary: location
    /// string, timestamp as a long, and assembly full name. The catalog-type key carries the
    /// CachedAssemblyCatalog Type object itself rather than its name.
    /// </summary>
    public static IDictionary<string, object> GetCatalogMetadata()
    {
        return StandardDictionaryGeneratorStub.CreateDictionary2("Assembly", StandardDictionaryGeneratorStub.CreateDictionary3("Location", "C:\\agent\\w\\1\\s\\Binaries\\WPF\\Libraries\\!Controls.MocControls\\Distribution\\NationalInstruments.Controls.MocControls.dll", "TimeStamp", 637427855442165620L, "FullName", "NationalInstruments.Controls.MocControls, Version=8.0.0.0, Culture=neutral, PublicKeyToken=null"), "System.ComponentModel.Composition.Caching.CatalogType", typeof(CachedAssemblyCatalog));
    }
    /// <summary>
    /// Maps each contract name to an array of function pointers to parameterless part creators, one
    /// per contract here. Only pointers are stored, so no part definition is built until a consumer
    /// casts a pointer back to delegate*&lt;ComposablePartDefinition&gt; and calls it.
    /// </summary>
    public unsafe static IDictionary<string, IEnumerable<IntPtr>> GetCatalogIndex()
    {
        Dictionary<string, IEnumerable<IntPtr>> dictionary = new Dictionary<string, IEnumerable<IntPtr>>();
        dictionary.Add("NationalInstruments.Controls.IVisualRenderer", new IntPtr[] { (IntPtr)(delegate*<ComposablePartDefinition>)&PartDefinitions0.CreateVisualRendererPart });
        dictionary.Add("NationalInstruments.FeatureToggles.IFeatureTogglesProvider", new IntPtr[] { (IntPtr)(delegate*<ComposablePartDefinition>)&PartDefinitions0.CreateFeatureTogglesPart });
        return dictionary;
    }
    /// <summary>
    /// Returns "0", the same string EntryPoint.GetRootStub returns.
    /// </summary>
    public static string GetCatalogIdentifier()
    {
        return "0";
    }
}
/// <summary>
/// Each method builds one part's metadata and passes IntPtr.Zero for imports, so neither part gets
/// an import producer. Each also supplies a pointer to its matching ExportsDefinitions0 method.
/// </summary>
public static class PartDefinitions0
{
    public unsafe static ComposablePartDefinition CreateVisualRendererPart()
    {
        // The nested "Metadata" entry records CreationPolicy.Shared. The "PartType" number is the
        // same value its export later stores under "Accessors".
        return CachingStub0.CreatePartDefinition(StandardDictionaryGeneratorStub.CreateDictionary2("Metadata", StandardDictionaryGeneratorStub.CreateDictionary1("System.ComponentModel.Composition.CreationPolicy", CreationPolicy.Shared), "PartType", 33554567), IntPtr.Zero, (IntPtr)(delegate*<ComposablePartDefinition, IEnumerable<ExportDefinition>>)&ExportsDefinitions0.CreateVisualRendererExports);
    }
    public unsafe static ComposablePartDefinition CreateFeatureTogglesPart()
    {
        // Unlike the renderer part, this metadata has only "PartType" and no creation-policy
        // entry; its number again matches its export's "Accessors" value.
        return CachingStub0.CreatePartDefinition(StandardDictionaryGeneratorStub.CreateDictionary1("PartType", 33554637), IntPtr.Zero, (IntPtr)(delegate*<ComposablePartDefinition, IEnumerable<ExportDefinition>>)&ExportsDefinitions0.CreateFeatureTogglesExports);
    }
}
/// <summary>
/// Called through the lambdas built in CreatePartDefinition, receiving the part under construction;
/// each call returns a new single-element array.
/// </summary>
internal static class ExportsDefinitions0
{
    internal static IEnumerable<ExportDefinition> CreateVisualRendererExports(ComposablePartDefinition part)
    {
        // "ContractName" and the nested "ExportTypeIdentity" hold the same interface name, and the
        // CreationPolicy entry mirrors the part's own metadata.
        return new ExportDefinition[]
        {
            CachingStub0.CreateExportDefinition(part, StandardDictionaryGeneratorStub.CreateDictionary3("ContractName", "NationalInstruments.Controls.IVisualRenderer", "Metadata", StandardDictionaryGeneratorStub.CreateDictionary2("ExportTypeIdentity", "NationalInstruments.Controls.IVisualRenderer", "System.ComponentModel.Composition.CreationPolicy", CreationPolicy.Shared), "Accessors", 33554567))
        };
    }
    internal static IEnumerable<ExportDefinition> CreateFeatureTogglesExports(ComposablePartDefinition part)
    {
        // Apart from the scalar "Weight" and "ExportTypeIdentity", the metadata is parallel
        // arrays, where index i in every array describes one toggle. All seven arrays hold three
        // entries, so adding a toggle means appending to each. For example, index 1 lists index
        // 0's preference name under RequiredFeatureToggles, while indexes 0 and 2 require nothing.
        return new ExportDefinition[]
        {
            CachingStub0.CreateExportDefinition(part, StandardDictionaryGeneratorStub.CreateDictionary3("ContractName", "NationalInstruments.FeatureToggles.IFeatureTogglesProvider", "Metadata", StandardDictionaryGeneratorStub.CreateDictionary9("Weight", 0.0, "FeatureCategory", new string[]
            {
                "Controls and Control APIs",
                "Controls and Control APIs",
                "Controls and Control APIs"
            }, "FeatureName", new string[]
            {
                "Enable modern tree grid implementation",
                "Enable DisabledItems property support for tree control",
                "Enable Graph Interpolation command and G properties."
            }, "LearnMoreLink", new string[]
            {
                null,
                null,
                null
            }, "FeatureTogglePreferenceName", new string[]
            {
                "Controls.MocControls.FeatureToggle.ModernTreeGridImplementation",
                "Controls.MocControls.FeatureToggle.TreeDisabledItemsProperty",
                "Controls.MocControls.FeatureToggle.GraphInterpolationCommand"
            }, "RequiredFeatureToggles", new IEnumerable<string>[]
            {
                new string[0],
                new string[]
                {
                    "Controls.MocControls.FeatureToggle.ModernTreeGridImplementation"
                },
                new string[0]
            }, "EnabledAtReadiness", new int[]
            {
                0,
                0,
                0
            }, "UserVisibleAtReadiness", new int[]
            {
                2,
                2,
                2
            }, "ExportTypeIdentity", "NationalInstruments.FeatureToggles.IFeatureTogglesProvider"), "Accessors", 33554637))
        };
    }
}
/// <summary>
/// GetRootStub returns "0", the same string as CachingStub0.GetCatalogIdentifier, the only catalog
/// identifier defined here.
/// </summary>
public static class EntryPoint
{
    public static string GetRootStub()
    {
        return "0";
    }
}
