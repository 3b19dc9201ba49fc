/*
 * Checks the cached catalog through a MEF container and through the part definitions directly.
 * xUnit makes a new instance per test, so the constructor builds a fresh catalog from the type
 * named in the catalog metadata, which reinstalls CachingStub0's factories before each test.
 * Contract names are taken from the parts' single exports instead of being written out. The last
 * test expects creating an export's object to fail because the cached library cannot be loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.IO;
using System.Linq;
using Xunit;

// One class, so that no two tests change CachingStub0's static factories at once.
public class CatalogTests
{
    private readonly CachedAssemblyCatalog catalog;
    private readonly CompositionContainer container;
    private readonly string rendererContract;
    private readonly string featureTogglesContract;

    public CatalogTests()
    {
        Type catalogType = (Type)CachingStub0.GetCatalogMetadata()["System.ComponentModel.Composition.Caching.CatalogType"];
        catalog = (CachedAssemblyCatalog)Activator.CreateInstance(catalogType);
        container = new CompositionContainer(catalog);
        rendererContract = PartDefinitions0.CreateVisualRendererPart().ExportDefinitions.Single().ContractName;
        featureTogglesContract = PartDefinitions0.CreateFeatureTogglesPart().ExportDefinitions.Single().ContractName;
    }

    private IEnumerable<Export> Find(string contract, CreationPolicy policy)
    {
        // ZeroOrMore lets a missing contract give an empty result instead of throwing. The policy
        // is the only constraint the tests vary.
        return container.GetExports(new ContractBasedImportDefinition(contract, null, null, ImportCardinality.ZeroOrMore, false, false, policy));
    }

    [Fact]
    public void CatalogBuildsEachPartOnceWhenFirstAskedFor()
    {
        // This is the factory installed by this test's catalog, wrapped so that each part built
        // through it is counted.
        Func<IDictionary<string, object>, Func<ComposablePartDefinition, IEnumerable<ImportDefinition>>, Func<ComposablePartDefinition, IEnumerable<ExportDefinition>>, ComposablePartDefinition> factory = CachingStub0.PartDefinitionFactory;
        int built = 0;
        CachingStub0.PartDefinitionFactory = (metadata, importer, exporter) =>
        {
            built++;
            return factory(metadata, importer, exporter);
        };
        // Only the renderer's builder runs, so one part is built and the other stays unbuilt.
        Find(rendererContract, CreationPolicy.Any).ToArray();
        Assert.Equal(1, built);
        ComposablePartDefinition[] first = catalog.Parts.ToArray();
        ComposablePartDefinition[] second = catalog.Parts.ToArray();
        Assert.Equal(2, first.Length);
        // Enumerating Parts built the one remaining part. The second enumeration built none and
        // returned the same instances.
        Assert.Equal(2, built);
        Assert.Equal(first, second);
        Assert.NotNull(CachingStub0.ExportDefinitionFactory);
        Assert.NotNull(CachingStub0.ImportDefinitionFactory);
    }

    [Fact]
    public void ContainerAnswersByContractAndCreationPolicy()
    {
        Assert.Single(Find(rendererContract, CreationPolicy.Any));
        Assert.Single(Find(rendererContract, CreationPolicy.Shared));
        // The renderer's export is marked Shared, so it satisfies Any and Shared but not
        // NonShared.
        Assert.Empty(Find(rendererContract, CreationPolicy.NonShared));
        Assert.Single(Find(featureTogglesContract, CreationPolicy.Any));
        Assert.Empty(Find("NoSuchContract", CreationPolicy.Any));
    }

    [Fact]
    public void FeatureTogglesMetadataListsThreeFeatures()
    {
        IDictionary<string, object> metadata = Find(featureTogglesContract, CreationPolicy.Any).Single().Metadata;
        Assert.Equal(0.0, metadata["Weight"]);
        string[] preferences = (string[])metadata["FeatureTogglePreferenceName"];
        IEnumerable<string>[] required = (IEnumerable<string>[])metadata["RequiredFeatureToggles"];
        foreach (string key in new string[] { "FeatureCategory", "FeatureName", "LearnMoreLink", "FeatureTogglePreferenceName", "RequiredFeatureToggles", "EnabledAtReadiness", "UserVisibleAtReadiness" })
        {
            // Each of these metadata values is an array with one element per feature, three in
            // all.
            Assert.Equal(3, ((Array)metadata[key]).Length);
        }
        Assert.Empty(required[0]);
        // The first feature needs no other toggle, and the second needs the first feature's
        // preference.
        Assert.Equal(new string[] { preferences[0] }, required[1]);
    }

    [Fact]
    public void CatalogMetadataNamesLibraryAndReader()
    {
        IDictionary<string, object> metadata = CachingStub0.GetCatalogMetadata();
        IDictionary<string, object> assembly = (IDictionary<string, object>)metadata["Assembly"];
        // Compares the keys in order, so the cache must store them in this order.
        Assert.Equal(new string[] { "Location", "TimeStamp", "FullName" }, assembly.Keys);
        Assert.Equal(typeof(CachedAssemblyCatalog), metadata["System.ComponentModel.Composition.Caching.CatalogType"]);
        Assert.Equal(CachingStub0.GetCatalogIdentifier(), EntryPoint.GetRootStub());
    }

    [Fact]
    public void PartDefinitionsCarryMetadataAndNoImports()
    {
        ComposablePartDefinition renderer = PartDefinitions0.CreateVisualRendererPart();
        ComposablePartDefinition featureToggles = PartDefinitions0.CreateFeatureTogglesPart();
        Assert.Equal(CreationPolicy.Shared, renderer.Metadata["System.ComponentModel.Composition.CreationPolicy"]);
        Assert.Empty(featureToggles.Metadata);
        Assert.Empty(renderer.ImportDefinitions);
        Assert.Empty(featureToggles.ImportDefinitions);
        ExportDefinition export = renderer.ExportDefinitions.Single();
        // ExportTypeIdentity equals the contract name, so the export's type identity and contract
        // coincide.
        Assert.Equal(export.ContractName, export.Metadata["ExportTypeIdentity"]);
        Assert.Equal(CreationPolicy.Shared, export.Metadata["System.ComponentModel.Composition.CreationPolicy"]);
    }

    [Fact]
    public void ExportValueLoadsTheCachedLibrary()
    {
        IDictionary<string, object> assembly = (IDictionary<string, object>)CachingStub0.GetCatalogMetadata()["Assembly"];
        Export export = Find(rendererContract, CreationPolicy.Any).Single();
        // Reading Value creates the part's object, which resolves its type and calls Assembly.Load
        // with the cached full name. That library is expected not to be found.
        FileNotFoundException error = Assert.Throws<FileNotFoundException>(() => export.Value);
        Assert.Equal((string)assembly["FullName"], error.FileName);
        // The part type from the generated definitions is lazy too, and it fails the same way when
        // forced.
        error = Assert.Throws<FileNotFoundException>(() => ReflectionModelServices.GetPartType(PartDefinitions0.CreateVisualRendererPart()).Value);
        Assert.Equal((string)assembly["FullName"], error.FileName);
    }
}
