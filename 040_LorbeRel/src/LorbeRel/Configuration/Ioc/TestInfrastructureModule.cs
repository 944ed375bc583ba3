/*
 * Registers test-only components based on the process command line. When --ui-test or --test-name
 * is present, the last argument is taken as a test name. The MEF parts from LorbeRel.UI.Test.dll
 * whose exports carry matching TestName metadata are then registered. A pair of catalog classes
 * does the filtering and keeps a part only when the part and one of its exports both pass their
 * checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Linq.Expressions;
using Autofac;
using Autofac.Integration.Mef;

namespace LorbeRel.Configuration.Ioc
{
    public class TestInfrastructureModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            var args = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path first; this check looks only for the
            // presence of each flag, not for its position.
            if (args.Contains("--ui-test") || args.Contains("--test-name"))
            {
                RegisterUITestInfrastructure(builder);
                // For "app.exe --test-name LoginTest" the test name is "LoginTest", while "app.exe
                // --ui-test" alone yields "--ui-test" itself.
                RegisterTestSpecificInfrastructure(builder, args.Last());
            }

            if (args.Contains("--e2etests"))
            {
                RegisterE2ETestInfrastructure(builder);
            }
        }

        public void RegisterE2ETestInfrastructure(ContainerBuilder builder)
        {

        }

        public  void RegisterUITestInfrastructure(ContainerBuilder builder)
        {

        }

        private static void RegisterTestSpecificInfrastructure(ContainerBuilder builder, string testName)
        {
            // Loads LorbeRel.UI.Test.dll from the application folder and keeps only parts whose
            // exports carry TestName metadata equal to the given test name.
            var mef = new ExportMetadataFilteredCatalog(
                new AssemblyCatalog(AppDomain.CurrentDomain.BaseDirectory + $"\\LorbeRel.UI.Test.dll"),
                "TestName",
                testName);
            // Autofac's MEF integration makes the parts kept by the filter resolvable from the
            // container.
            builder.RegisterComposablePartCatalog(mef);
        }

        /// <summary>
        /// Wraps another catalog and applies two overridable checks, one per part and one per
        /// export; both checks accept everything by default.
        /// </summary>
        abstract class FilteredCatalog : ComposablePartCatalog
        {
            readonly ComposablePartCatalog _catalogToFilter;

            protected FilteredCatalog(ComposablePartCatalog catalogToFilter)
            {
                this._catalogToFilter = catalogToFilter;
            }

            /// <summary>
            /// Pairs each part with each of its exports and yields the part once for every pair
            /// where both checks pass. A part with two matching exports therefore appears twice,
            /// and a part with no exports never appears.
            /// </summary>
            public override IQueryable<ComposablePartDefinition> Parts =>
                this._catalogToFilter.Parts
                    .SelectMany(part
                        => part.ExportDefinitions, (part, exportDefinition)
                            => new { part, exportDefinition })
                    .Where(predicate: h => IsMatch(h.part) && IsMatch(h.exportDefinition))
                    .Select(selector: h => h.part);

            public override IEnumerable<Tuple<ComposablePartDefinition, ExportDefinition>> GetExports(ImportDefinition definition)
            {
                // Applies the same two checks to the part-and-export pairs that the base
                // implementation returns for this import.
                return base.GetExports(definition)
                    .Where(export => IsMatch(export.Item1) && IsMatch(export.Item2));
            }

            protected virtual bool IsMatch(ComposablePartDefinition composablePartDefinition)
            {
                return true;
            }

            protected virtual bool IsMatch(ExportDefinition exportDefinition)
            {
                return true;
            }
        }

        private sealed class ExportMetadataFilteredCatalog : FilteredCatalog
        {
            private readonly string _metadataKey;
            private readonly string _metadataValue;

            public ExportMetadataFilteredCatalog(
                ComposablePartCatalog catalogToFilter,
                string metadataKey,
                string metadataValue)
                : base(catalogToFilter)
            {
                _metadataKey = metadataKey;
                _metadataValue = metadataValue;
            }

            /// <summary>
            /// Only the export check is overridden, so the part check stays true. A match needs the
            /// key to be present and its value to equal the expected text under ordinal,
            /// case-sensitive comparison. A metadata value that is not a string makes the cast
            /// throw.
            /// </summary>
            protected override bool IsMatch(ExportDefinition exportDefinition)
            {
                return exportDefinition.Metadata.TryGetValue(_metadataKey, out var value) &&
                       (string)value == _metadataValue;
            }
        }
    }
}
