using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

// Reads the cache as a caller would: a catalog, a container on it, and for each contract in the
// index the exports that the container finds. No export is asked for its value.
CachedAssemblyCatalog catalog = new CachedAssemblyCatalog();
CompositionContainer container = new CompositionContainer(catalog);
foreach (string contract in CachingStub0.GetCatalogIndex().Keys)
{
    ImportDefinition import = new ContractBasedImportDefinition(contract, null, null, ImportCardinality.ZeroOrMore, false, false, CreationPolicy.Any);
    foreach (Export export in container.GetExports(import))
    {
        Console.WriteLine(contract);
        IDictionary<string, object> metadata = export.Metadata;
        foreach (KeyValuePair<string, object> entry in metadata)
        {
            if (!(entry.Value is Array))
            {
                Console.WriteLine("  " + entry.Key + ": " + entry.Value);
            }
        }
        if (metadata.ContainsKey("FeatureName"))
        {
            string[] names = (string[])metadata["FeatureName"];
            string[] preferences = (string[])metadata["FeatureTogglePreferenceName"];
            IEnumerable<string>[] required = (IEnumerable<string>[])metadata["RequiredFeatureToggles"];
            for (int i = 0; i < names.Length; i++)
            {
                Console.WriteLine("  feature: " + names[i]);
                Console.WriteLine("    preference: " + preferences[i]);
                Console.WriteLine("    requires: " + string.Join(", ", required[i]));
            }
        }
    }
}
